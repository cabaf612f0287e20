/*
 * Drives fandom creation as a chain of popups, each opened from the previous popup's button
 * callback: pick an artist group, enter a name, confirm the price, then ask FandomControl to
 * create it. OnCreate stores the caller's callback, and the paths that end the flow report through
 * Create_Final with two flags. The first flag is true after a successful creation and on the
 * already-joined route; the second is true only on that route. A bad or duplicate name returns to
 * name entry with the same group code, and a diamond shortfall ends in the shop. Each server call
 * is wrapped in a LoadingIndicator Active and Complete pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view
{
	public class FandomMenuCreate : View
	{
		/// <summary>
		/// Set by OnCreate and read only by Create_Final; when it is null, results are dropped.
		/// </summary>
		private Action<bool, bool>			Callback;
		
		//---------------------------------------------------------
		public void OnCreate( Action<bool, bool> callback )
		{
			// Stored before any popup opens, because each exit path reads it later from inside
			// nested callbacks.
			Callback = callback;
			
			FandomArtistPopup.Params param = new FandomArtistPopup.Params();
			param.icon = LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
			param.title = LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
			param.message = LocaleControl.GetString( LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_MSG );
			param.btnOkText = LocaleControl.GetString( LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_OK );
			param.btnCancelText = LocaleControl.GetString( LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_CANCEL );
			// The OK branch below reads the chosen group from the popup's State.selectGroupID.
			param.Ex.type = FandomArtistPopup.TYPE.Select;
			
			Popup.Open( "Popup_Fandom_Artist", param, 
	                    delegate(Popup pop, Popup.Result btn)
	                    {
							if( btn.isOk == true )
							{
								// Kept in the static FandomControl.SelectGroupID and also passed
								// on; the later steps in this class use only the passed groupCode.
								FandomControl.SelectGroupID = (( FandomArtistPopup )pop).State.selectGroupID;
								
								Create_Step1( FandomControl.SelectGroupID );
							}
							else
							{
								// Cancelling the group choice ends the flow with both flags false.
								Create_Final( false, false );
							}
	                    } );
		}
		
		//---------------------------------------------------------
		private void Create_Step1( short groupCode )
		{
			// The instance is fetched before opening so that the label callback and the result
			// callback can reach its input field and OK button through the closure.
			InputPopup input_popup = ( InputPopup )Popup.Get( "Popup_Input_2Btn" );
			
			InputPopup.Params param = new InputPopup.Params();
			param.icon = LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
			param.title = LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
			param.message = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_POP_MSG );
			param.btnOkText = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_POP_BTN1 );
			param.btnCancelText = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_POP_BTN2 );
			param.inputBackground = new string[] { LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_POP_TEXT_DUMMY ) };
			param.isAutoDisableIfEmpty = true;
			// Runs when the input label updates. OK is enabled only when the text is non-empty and
			// passes MUtilString.IsValidLengthEx against FandomControl's current minimum and
			// maximum name lengths, which are reread on every update.
			param.updateLabelCallback = new UIInput.OnUpdateLabel[] { delegate(UILabel label)
			{
				int min = FandomControl.MinFandomName;
				int max = FandomControl.MaxFandomName;
				
				// Empty text is checked on its own, so zero-length input keeps OK disabled
				// whatever the length check would allow.
				if( string.IsNullOrEmpty( input_popup.Input[0].text ) )
				{
					input_popup.BtnOkAsCommon.IsEnable = false;
				}
				else if( MUtilString.IsValidLengthEx( input_popup.Input[0].text, min, max ) == false )
				{
					input_popup.BtnOkAsCommon.IsEnable = false;
				}
				else
				{
					input_popup.BtnOkAsCommon.IsEnable = true;
				}
			} };
			
			input_popup.Open( param, 
	                   	      delegate(Popup pop, Popup.Result btn)
	                    	  {
								if( btn.isOk == true )
								{
									string fandomName = input_popup.Input[0].text;
									// With empty text nothing happens: there is no server call and
									// no Create_Final.
									if( string.IsNullOrEmpty( fandomName ) == false )
									{
										LoadingIndicator.Active();
										// Server name check. Ok moves on to confirmation;
										// BadFandomName and DuplicateFandomName both show the
										// duplicate notice, which leads back to this input step.
										// Any other result only hides the loading indicator.
										FandomControl.IsAvailableName( fandomName, 
											delegate( FandomControl.IS_AVAILABLE_NAME_RESULT result )
											{
												LoadingIndicator.Complete();
												
												switch( result )
												{
												case FandomControl.IS_AVAILABLE_NAME_RESULT.Ok:
													Create_Step2( fandomName, groupCode  );
													break;
													
												case FandomControl.IS_AVAILABLE_NAME_RESULT.BadFandomName:
												case FandomControl.IS_AVAILABLE_NAME_RESULT.DuplicateFandomName:
													Create_Except_Duplicate( groupCode );
													break;
												}
											} );
									}
								}
								else
								{
									Create_Final( false, false );
								}
	                    	  } );
		}
		
		/// <summary>
		/// Shows the name, the group's emblem and FandomControl.CreatePrice for confirmation.
		/// Cancel goes back to name entry instead of ending the flow.
		/// </summary>
		private void Create_Step2( string fandomName, short groupCode )
		{
			FandomCreateConfirmPopup.Params param = new FandomCreateConfirmPopup.Params();
			param.icon = LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
			param.title = LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
			param.message = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_CONFIRM_POP_MSG );
			param.btnOkText = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_CONFIRM_POP_BTN1 );
			param.btnCancelText = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_CONFIRM_POP_BTN2 );
			param.fandomName = fandomName;
			param.emblemPath = ViewControl.ToEmblemPath( groupCode );
			param.price = FandomControl.CreatePrice;
			
			Popup.Open( "Popup_Fandom_Create_Confirm", param, 
	                    delegate(Popup pop, Popup.Result btn)
	                    {
							if( btn.isOk == true )
							{
								// Local balance check before the request. For example, with a
								// price of 300 and 250 diamonds, the not-enough path opens without
								// contacting the server. The server can still answer
								// NotEnoughDiamond, which leads to the same notice.
								if( FandomControl.CreatePrice <= UserControl.Diamond )
								{
									LoadingIndicator.Active();
									// Ok ends the flow with (true, false). A duplicate name goes
									// through the duplicate notice back to name entry.
									// Already-joined goes on to reload the user's own fandom.
									FandomControl.Create( fandomName, groupCode,
										delegate( FandomControl.CREATE_RESULT result )
										{
											LoadingIndicator.Complete();
											switch( result )
											{
											case FandomControl.CREATE_RESULT.Ok:
												Create_Final( true, false );
												break;
												
											case FandomControl.CREATE_RESULT.NotEnoughDiamond:
												Create_Except_NotEnough();
												break;
												
											case FandomControl.CREATE_RESULT.DuplicateFandomName:
												Create_Except_Duplicate( groupCode );
												break;
												
											case FandomControl.CREATE_RESULT.AleadyJoinFandom:
												Create_Except_AleadyJoinFandom();
												break;
											}
										} );
								}
								else
								{
									Create_Except_NotEnough();
								}
							}
							else
							{
								Create_Step1( groupCode );
							}
	                    } );
		}
		
		//-------------------------
		private void Create_Except_NotEnough()
		{
			// Any button on this notice continues to the shop; there is no way back to
			// confirmation from here.
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
			popParam.title = LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
			popParam.message = LocaleControl.GetString( LocaleCodes.FAILED_BUY_POP_MSG_DIAMONDS );
			popParam.btnOkText = LocaleControl.GetString( LocaleCodes.FAILED_BUY_POP_BTN1 );
			
			Popup.Open( "Popup_Notice_1Btn", popParam,
						delegate(Popup pop, Popup.Result btn)
						{
							Create_Except_NotEnough_Final();
						} );
		}
		
		private void Create_Except_NotEnough_Final()
		{
			// Collects the product image paths of the diamond store's displayed items, so that the
			// shop opens only after PreloadTexture's completion callback fires.
			List<WWWFile.DownloadPath> downloadList = new List<WWWFile.DownloadPath>();
			for( int i = 0; i < DiamondStoreControl.DisplayList.Count; ++i )
			{
				DiamondStoreControl.Data productInfo = DiamondStoreControl.DisplayList[ i ];
				AssetControl.AddPathSafe( downloadList, productInfo.ProductImageDownloadPath );
			}
			
			LoadingIndicator.Active();
			AssetControl.PreloadTexture( downloadList, 
				delegate()
				{
					LoadingIndicator.Complete();
					
					ShopPopup.Params popParams = new ShopPopup.Params();
					popParams.icon = LocaleControl.GetString( LocaleCodes.SHOP_POP_ICON );
					popParams.title = LocaleControl.GetString( LocaleCodes.SHOP_POP_TITLE );
					popParams.type = ShopPopup.TYPE.Cash;
					
					// Closing the shop ends the flow with both flags false, whatever happened
					// inside it.
					Popup.OpenByScene( "Popup_Shop", popParams,
								delegate(Popup pop, Popup.Result btn)
								{
									Create_Final( false, false );
								} );
				} );
		}
		
		private void Create_Except_Duplicate( short groupCode )
		{
			// Any button returns to name entry with the same group code.
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
			popParam.title = LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
			popParam.message = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_DUPLICATE_POP_MSG );
			popParam.btnOkText = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_DUPLICATE_POP_BTN1 );
			
			Popup.Open( "Popup_Notice_1Btn", popParam,
						delegate(Popup pop, Popup.Result btn)
						{
							Create_Step1( groupCode );
						} );
		}
		
		private void Create_Except_AleadyJoinFandom()
		{
			Popup.Params popParam = new Popup.Params();
			popParam.icon = LocaleControl.GetString( LocaleCodes.FANDOM_POP_ICON );
			popParam.title = LocaleControl.GetString( LocaleCodes.FANDOM_POP_TITLE );
			popParam.message = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_ALEADY_JOIN_FANDOM_POP_MSG );
			popParam.btnOkText = LocaleControl.GetString( LocaleCodes.FANDOM_CREATE_ALEADY_JOIN_FANDOM_POP_BTN1 );
			
			Popup.Open( "Popup_Notice_1Btn", popParam,
						delegate(Popup pop, Popup.Result btn)
						{
							// After the notice, the user's fandom is fetched again. Ok,
							// EmptyFandom and I_Was_Kicked_Out all go on to inspect
							// FandomControl.MyFandom; other results stop with no Create_Final.
							LoadingIndicator.Active();
							FandomControl.GetMyFandom(
								delegate(FandomControl.GET_MY_FANDOM_RESULT result)
								{
									LoadingIndicator.Complete();
									
									switch( result )
									{
									case FandomControl.GET_MY_FANDOM_RESULT.Ok:
									case FandomControl.GET_MY_FANDOM_RESULT.EmptyFandom:
									case FandomControl.GET_MY_FANDOM_RESULT.I_Was_Kicked_Out:
										FandomControl.MemberInfo myFandom = FandomControl.MyFandom;
										// A null MyFandom leads on to fetching the join queue
										// list; otherwise the flow ends with (true, true).
										if( myFandom == null )
										{
											Create_Excep_AleadyJoinFandom_Final();
										}
										else
										{
											Create_Final( true, true );
										}
										break;
									}
								} );
						} );
		}
		
		private void Create_Excep_AleadyJoinFandom_Final()
		{
			// Only an Ok result calls Create_Final, again with (true, true).
			LoadingIndicator.Active();
			FandomControl.GetMyJoinQueueList(
				delegate(FandomControl.GET_MY_JOIN_QUEUE_LIST_RESULT result)
				{
					LoadingIndicator.Complete();
					
					switch( result )
					{
					case FandomControl.GET_MY_JOIN_QUEUE_LIST_RESULT.Ok:
						Create_Final( true, true );
						break;
					}
				} );
		}
		
		//-------------------------
		private void Create_Final( bool isCreate, bool isForce )
		{
			// The null check lets OnCreate be given a null callback.
			if( Callback != null )
			{
				Callback( isCreate, isForce );
			}
		}
	}
}
