/*
 * Tracks tutorial progress as a TutorialStep kept on UserControl, mirrors results into
 * PlayerPrefs, and advances the step through server calls. NextState asks the server to complete
 * the step after the current one and advances Step only on success. It then reports a
 * TUTORIAL_RESULT to a callback, and at the two card-pack steps it shows a merged card reward
 * popup. Synchronize sends NextState's result to StoreByResult, which persists it.
 * PlayTutorialAutoSync starts an auto-sync ingame play with a reduced HUD while Step is before the
 * first card-pack step.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.view;
using UnityEngine;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.command;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view.main;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.app.control.contents
{
	public class TutorialControl
	{
		private const string CLASSNAME = "TutorialControl";
		
		/// <summary>
		/// When true, NextState skips the card reward flow, runs an auto login once the tutorial is
		/// complete, and PlayTutorialAutoSync returns false.
		/// </summary>
		public static bool skipTutorial = false;
		
		
		#region open, close and flag
				
		public static bool IsOpened{ get; private set;}
				
		/// <summary>
		/// Calling Close first resets the flag before it is set again; the prefs are seeded only
		/// when complete_flag is absent, so stored progress is never overwritten, and a step_flag
		/// of -1 marks no stored step.
		/// </summary>
		public static void Open()
		{
			Close();
			
			IsOpened = true;
			
			if(false == PlayerPrefs.HasKey(complete_flag))
			{
				PlayerPrefs.SetInt(complete_flag, 0);
				PlayerPrefs.SetInt(step_flag, -1);
			}	
		}
		
		
		public static void Close()
		{
			if(IsOpened){
				IsOpened = false;						
			}
		}
			
		/// <summary>
		/// In skip mode each successful step calls Synchronize again, so steps advance one server
		/// call at a time until IsCompleted holds and AlreadyCompleted is stored.
		/// </summary>
		public static void Synchronize(){
			NextState( StoreByResult );
		}
		
		
		private static string complete_flag = "TUTORIAL_COMPLETE";
		private static string step_flag = "TUTORIAL_STEP";
	
		
		public enum TUTORIAL_RESULT{
			Ok, AlreadyCompleted, Except
		}
		
		/// <summary>
		/// Ok stores the already advanced Step as a short; Except changes no key but PlayerPrefs
		/// are still saved.
		/// </summary>
		public static void StoreByResult(TUTORIAL_RESULT result){
			switch(result){
			case TUTORIAL_RESULT.AlreadyCompleted:
				PlayerPrefs.SetInt(complete_flag, 1);
				break;
			case TUTORIAL_RESULT.Ok:
				PlayerPrefs.SetInt(step_flag, (short)Step);
				break;
			case TUTORIAL_RESULT.Except:
				break;
			}
			
			PlayerPrefs.Save();
		}
		
		public static void MiniStepDone( bool value)
		{
			miniStep = value;
		}
		
		public static bool MiniStepDone()
		{
			return miniStep;
		}

		/// <summary>
		/// Starts true, so IsCompleted depends only on Step until a caller passes false to
		/// MiniStepDone.
		/// </summary>
		private static bool miniStep = true;
		
		public static void NextState(Action<TUTORIAL_RESULT> callback){	
		
			// A completed tutorial makes no step call: the callback gets AlreadyCompleted, and
			// only in skip mode a login follows.
			if(IsCompleted)
			{
				if( null != callback )
					callback(TUTORIAL_RESULT.AlreadyCompleted);	
				
				
				if(skipTutorial)
				{
					LoadingIndicator.Active();
					LoginControl.LoginAuto( (LoginControl.LOGIN_RESULT result, List<ProvideControl.Provide> list ) => 
					{ 
						LoadingIndicator.Complete();
						switch(result)
						{
						case LoginControl.LOGIN_RESULT.Ok:
							// A successful login with a reward list shows it in a generic provide
							// popup; every other result clears both the account and the channel
							// account.
							if (null != list)
							{
								ProvideControl.Clear();
								ProvideControl.AddRewards( list );
								String title = LocaleControl.GetString(LocaleCodes.BUY_SHOP_POP_ICON) ;
								String msg   = LocaleControl.GetString(LocaleCodes.BUY_SHOP_POP_TITLE) ;
								String btn   = LocaleControl.GetString(LocaleCodes.BUY_SHOP_POP_BTN1) ;
								ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, msg, btn) );
								ProvideControl.Open(delegate {
								});
							}
							
							break;
						case LoginControl.LOGIN_RESULT.UserNotFound:
						case LoginControl.LOGIN_RESULT.AuthFailed:
						case LoginControl.LOGIN_RESULT.Except:
						default:
							LoginControl.ClearAccount();
							LoginControl.ClearChannelAccount();
							
							break;
							
						}
					});
				}
				return;
			}
			
			
			
			// The target step is computed before the asynchronous call, so Step moves only when
			// the server confirms; for example, a Step of k sends k+1 and then sets Step to k+1.
			TutorialStep nextStep = Step + 1;
			
			if(skipTutorial)
			{
				// A failed request in skip mode invokes no callback, so a Synchronize chain stops
				// there.
				Game.tutorialStepComplete(delegate(NetworkHandler handle) {
					if(handle.isSucceed){
						Step = nextStep;	
						
						if(null != callback)
							callback(TUTORIAL_RESULT.Ok);	
								
						Synchronize();
					}
					
				}, (short)(nextStep))	;	
			}
			else
			{
				Game.tutorialStepComplete(
					delegate(NetworkHandler handle) { 
						
						if(handle.isSucceed){
						
							Step = nextStep;	
							

        					if(null != callback)
        						callback(TUTORIAL_RESULT.Ok);
						
							// The callback has already received Ok here; only the two card-pack
							// steps get reward handling, and other steps end after the callback.
							switch(Step)
							{
							case TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1:
							case TutorialStep.CARD_NORMAL_PACK_10:
								
								LoadingIndicator.Complete();
								
								if( Step == TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1 )
								{
									// The first pack is charged locally and clamped, so 5000
									// points minus 9000 gives -4000 and then 0.
									UserControl.RhythmPoint -= 9000;
									if( UserControl.RhythmPoint < 0 )
										UserControl.RhythmPoint = 0;
								}
							
								// The server result is expected to be a JSON array of
								// RecentProvide entries.
								List<RecentProvide> list = JsonConvert.DeserializeObject<List<RecentProvide>>( handle.response.result.ToString( ) ) as List<RecentProvide>;
								
								if( 0 < list.Count )
								{
									List<ProvideControl.Provide> provideList = ProvideControl.CreateList( list );
									
									// Every card from every provide is flattened into one list, so
									// two provides of 5 cards each become 10 cards.
									int cardCount = 0;
									var cards = new List<com.quaretra.superstar.client.model.account.Card>();
									foreach(ProvideControl.Provide provide in provideList)
									{
										var cardlist = provide.ToCard();
										foreach( var card in cardlist )
										{
											cardCount++;
											cards.Add(card);
										}
									}
									
									var cardJson = JsonConvert.SerializeObject(cards, Formatting.Indented).ToString();
									
									// The merged entry reuses the first entry's tag and item, uses
									// the flattened card count as quantity, and uses the cards
									// serialized as a JSON array as context, so the popup shows
									// one combined card reward.
									RecentProvide resultProvide = new RecentProvide();
									
									resultProvide.tag = list[0].tag;
									resultProvide.item = list[0].item;
									resultProvide.quantity = cardCount;
									resultProvide.context = JsonConvert.DeserializeObject<JArray>(cardJson);
									
									
									provideList.Clear();
									
									ProvideControl.Provide createList = new ProvideControl.Provide(resultProvide);
									
									provideList.Add(createList);
								
									ProvideControl.Clear();
									ProvideControl.AddRewards( provideList );

									String title = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_ICON) ;
									String msg   = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_TITLE) ;
									String btn   = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_BTN1) ;
									    ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Card, title, msg, btn) );
									
									
									
									// After the reward popup closes, the first pack step shows a
									// purchase notice and then reshows the shop popup if it
									// exists, while the last pack step shows the scene.
									ProvideControl.Open(delegate {

									if(Step == TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1) 
									{
										Popup.Params param = new Popup.Params();
										param.icon = LocaleControl.GetString(LocaleCodes.SUCCEED_BUY_POP_ICON);
										param.title =  LocaleControl.GetString(LocaleCodes.SUCCEED_BUY_POP_TITLE);
										param.message = LocaleControl.GetString(LocaleCodes.SUCCEED_BUY_POP_MSG);
										param.btnOkText = LocaleControl.GetString(LocaleCodes.SUCCEED_BUY_POP_BTN1);
										
										Popup.Open("Popup_Notice_1Btn", param, delegate(Popup pop, Popup.Result pressed) { 
											ShopPopup shop = Popup.Get( "Popup_Shop") as ShopPopup ;
											if( null != shop)
											{
												shop.Show();
												shop.SetCurrentState();
											}
										});
									}
									else if ( Step == TutorialStep.CARD_NORMAL_PACK_10 )
									{
										SceneControl.ShowScene();
									}
									
									
									
								});
							}
							else
							{
								// An empty reward list reports Except even though Step has already
								// advanced.
								if(null != callback)
								{
									callback(TUTORIAL_RESULT.Except);
								}
							}
							
							break;
						}//end of case TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1 or CARD_NORMAL_PACK_10
					}//end of case NetworkHandler.isSucceed
						
						else
						{
							 	if(null != callback)
							 	{
							 		callback(TUTORIAL_RESULT.Except);
							 	}
						}//end of if(denpend handle.isSucceed)
					}, 
					(short)(nextStep)
				);
			}
		}
		
		
						
		
		#endregion
		
		/// <summary>
		/// Backed by UserControl rather than PlayerPrefs; step_flag only records the last value
		/// stored by StoreByResult.
		/// </summary>
		public static TutorialStep Step{
			get{return UserControl.TutorialStepValue;}
			set{UserControl.TutorialStepValue = value;}
		}
		
		
		public static bool IsCompleted{
			get{
				
				bool b = true;
				// Completion needs both the final step reached and no mini step pending; setting
				// miniStep to false keeps the tutorial open even at CARD_NORMAL_PACK_10.
				return TutorialStep.CARD_NORMAL_PACK_10 <= Step && miniStep == b;

			} 
		}
		
		
		
		/// <summary>
		/// Returns true only when a tutorial play was scheduled; a missing scene instance throws
		/// instead of returning false.
		/// </summary>
		public static bool PlayTutorialAutoSync(){
			
			if(skipTutorial)
			{
				return false;
			}
			
			Scene scene = SceneControl.SceneInstance;
			if(null == scene){
				throw new Exception("PlayTutorialAutoSync:BAD_LOGIC");	
			}
			
			if(TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1 > Step){	
				
				GameControl.SelectedDifficult = Difficult.EASY;
				SceneControl.IsEnableBackButton = false;
				
				// The ingame flags are set only after the fade completes, just before the loading
				// scene opens, so the tutorial run gets invincibility, sync mode and a reduced
				// HUD.
				Fade.Out(Color.black, 1, delegate{					
					IngameView.EnableHud 		= false;
					IngameView.EnableMiss		= true;
					IngameView.EnableJudgement	= true;
					IngameView.EnableCoolbomb	= true;
					IngameView.EnableCoolbombLong = true;
					IngameView.EnableNoteGuide	= true;
					IngameView.EnableCardData	= false;
					IngameView.EnableCardBonus	= false;
					IngameView.EnableCardAction	= true;
					IngameView.EnableCardChange = false;
					IngameView.EnableTopScore	= false;
					IngameView.EnableMission	= false;
					IngameView.EnableRaveAndGauge	= false;
					IngameView.EnableRaveFx	= false;
					IngameView.EnableRaveParticle	= false;
					IngameView.EnableThemeBonus	= false;
					IngameView.EnableAnalytics	= true;
					IngameView.EnableNetwork	= true;
					IngameView.IsSyncMode		= true;
					IngameView.IsInvincible		= true;
					IngameView.IsTutorialPlay	= true;
					
					IngameView.IsCustomMode		= true;
					
					IngameView.IsLogin			= LoginControl.IsLogined ;
					
					GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;
					BgmPlayer.StopAll();
					scene.SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
				});
				return true;
			}
			
			
			return false;
		}
		
		public static short TutorialMusicCode{ get;  set;}
	}
}
