/*
 * A view that shows the player's nickname, face, mark, league, emblem and ticket, gold and cash
 * counts, and forwards profile and shop button presses as EVENT values through DoEvent.
 * UpdateProfileAll pushes a whole Param through the individual setters, which can also be called
 * on their own. Awake sets the static Instance, Purge clears it, and Start hides the object.
 * PlayConsumeTicket chains two animation clips through nested Wait callbacks, showing the
 * TicketBomb from LoadTicketBomb if one exists, and then runs the caller's callback.
 */
using UnityEngine;
using System;

namespace com.quaretra.superstar.app.view {
	public class UserInfo : View, IWaitable {
		public class Param {
			public string           nickname;
			public TexturePath      faceTexturePath;
			public bool             isMark;
			public Texture2D        leagueTexture;
			public string           leagueClass;
			public int              rhythmPoint;
			public int              diamond;
			public int              headphone;
			public bool             isRemaining;
			public TexturePath      emblemTexturePath;
		}

		//	EVENT
		public enum EVENT {
			Profile,
			CashShop,
			GoldShop,
			TicketShop,
		}

		//	Component
		public Profile          Profile;
		public UILabel          NickName;
		public UITexture        League;
		public UILabel          LeagueClass;
		public UITexture		Emblem;
		public UICache			RemainingTime;
		public UINumber			TimeMinute;
		public UINumber			TimeSecond;
		public UICache			TicketBase;
		public UICache			TicketMinus;
		public AnimationClip	TickConsumeAnim1;
		public AnimationClip	TickConsumeAnim2;
		public UILabel			Ticket;
		public UILabel          Gold;
		public UILabel          Cash;
		public GameObject		Info;

		//	Resource
		GameObject				TicketBombResource		= null;

		//	Instance
		UICache					TicketBomb				= null;

		//	Singleton
		private static UserInfo	Instance;
		public  static void		Purge()
		{
			// Once cleared, Instance stays null until another UserInfo runs Awake.
			Instance	= null;
		}

		void Awake()
		{
			OnAwake();
		}

		private void OnAwake()
		{
			Instance	= this;

			//	Register View
			AddView("photo", this.Profile);
		}

		void Start()
		{
			// The object starts hidden even though Awake has already set Instance and registered
			// the profile view.
			gameObject.SetActive( false );
		}

		//	param to all
		public void UpdateProfileAll(Param p )
		{
			UpdateName(p.nickname);
			UpdateFace(p.faceTexturePath);
			UpdateMark(p.isMark);
			UpdateLeague(p.leagueTexture, p.leagueClass);
			UpdateEmblem(p.emblemTexturePath);
			UpdateRhythmPoint(p.rhythmPoint);
			UpdateDiamond(p.diamond);
			UpdateHeadphone(p.headphone, p.isRemaining);
		}

		//각각의 객체만 업데이트합니다.

		public void UpdateName(string name)
		{
			// A null or empty name keeps the previous text, while the other setters apply their
			// values unconditionally.
			if(string.IsNullOrEmpty(name) == false)
				NickName.text = name;
		}

		public void UpdateFace(TexturePath path)
		{
			Profile.UpdateFace(path);
		}
		
		public void UpdateMark(bool isMark)
		{
			Profile.UpdateMark(isMark);
		}
		
		public void UpdateLeague(Texture2D texture, string text)
		{
			League.mainTexture	= texture;
			LeagueClass.text	= text;
		}

		public void UpdateEmblem(TexturePath path)
		{
			Emblem.SetTexture( path );
		}

		public void UpdateRhythmPoint(int rhythmPoint)
		{
			// The Gold label shows rhythm points and the Cash label shows diamonds.
			Gold.text	= rhythmPoint.ToCommaSeparatedString ();
		}
		
		public void UpdateDiamond(int diamond)
		{
			Cash.text	= diamond.ToCommaSeparatedString ();
		}
		
		public void UpdateHeadphone(int headphone, bool isRemaining)
		{
			Ticket.text	= headphone.ToCommaSeparatedString ();
			// The remaining-time group is visible only while isRemaining is true, and its digits
			// come from UpdateTicketRemainingTime.
			RemainingTime.gameObject.SetActive( isRemaining );
		}

		public void UpdateTicketRemainingTime(DateTime dateTime)
		{
			// Only the minute and second parts are shown, so 01:05:30 displays 5 and 30.
			TimeMinute.Value	= (uint)dateTime.Minute;
			TimeSecond.Value	= (uint)dateTime.Second;
		}

		void OnProfile(GameObject go)
		{
			DoEvent((int)EVENT.Profile, go);
		}
		
		void OnCashShop(GameObject go)
		{
			DoEvent((int)EVENT.CashShop, go);
		}

		void OnGoldShop(GameObject go)
		{
			DoEvent((int)EVENT.GoldShop, go);
		}

		void OnTicketShop(GameObject go)
		{
			DoEvent((int)EVENT.TicketShop, go);
		}

		public void LoadTicketBomb()
		{
			TicketBombResource = Resources.Load<GameObject>("Prefabs/TicketBomb");
			TicketBomb	= new UICache( GameObject.Instantiate(TicketBombResource) );
			// The local scale is saved before reparenting and restored afterwards, because setting
			// parent keeps world scale and would otherwise change it.
			Vector3 scale = TicketBomb.transform.localScale;
			TicketBomb.transform.parent	= TicketBase.transform;
			TicketBomb.transform.localScale	= scale;
			TicketBomb.transform.localPosition	= Ticket.transform.localPosition;
			TicketBomb.AnimationPlayAndShow( false, true );
		}

		public void UnloadTicketBomb()
		{
			if (TicketBomb.gameObject)
				UnityExtension.Destroy (TicketBomb.gameObject);

			TicketBomb				= null;
			TicketBombResource		= null;
		}
		
		public delegate void ConsumeTicketCallback();

		public void PlayConsumeTicket(int headPhone, ConsumeTicketCallback callback)
		{
			// In stage one, the first clip plays on the ticket base, and the new count is written
			// only after it finishes.
			TicketBase.ChangeAnimByClip( TickConsumeAnim1 );
			TicketBase.animation.ForcePlay();

			// Each tick, the callback checks whether the clip has stopped, then ends its own wait
			// so that stage two starts only once.
			Wait.ActiveWithProgress(1E+08F, true, (Wait.Data h)=>{

				// 1단계 : 숫자 높아 했다가 다시 작아짐
				if(TicketBase.animation.isPlaying == false) {
					Wait.Stop(h);
					Ticket.text	= (headPhone).ToCommaSeparatedString ();


					// 2단계 : 숫자 빨간색으로 지나감.
					TicketBase.ChangeAnimByClip( TickConsumeAnim2 );
					TicketBase.animation.ForcePlay();

					if (TicketBomb && TicketBomb.gameObject)
						TicketBomb.AnimationPlayAndShow( true, true );

					TicketMinus.gameObject.SetActive(true);

					// Stage two waits for the second clip. It then rewinds to the first clip and
					// stops it, hides the minus marker and bomb, and calls the callback, which may
					// be null.
					Wait.ActiveWithProgress(1E+08F, true, (Wait.Data h2)=>{

						if(TicketBase.animation.isPlaying == false) {
							// 3단계 : 원형 빨간색 도형 터짐.
							TicketBase.ChangeAnimByClip( TickConsumeAnim1 );
							TicketBase.animation.ForceStop();

							TicketMinus.gameObject.SetActive(false);

							if (TicketBomb && TicketBomb.gameObject)
								TicketBomb.AnimationPlayAndShow( false, true );

							Wait.Stop(h2);

							if(callback != null) callback();
						}
					
					});
				}
			});
		}

		public void InfoEnable(bool isEnable)
		{
			// Either button component may be absent, and each one is toggled only if it is found.
			UIButtonMessage btn = Info.GetComponent<UIButtonMessage>();
			if (btn != null)
				btn.enabled = isEnable;
			
			UIButton uibtn = Info.GetComponent<UIButton>();
			if (uibtn != null)
				uibtn.enabled = isEnable;
		}

		public bool IsDone
		{
			get
			{
				// The bool casts are Unity's destroyed-object checks. The result is false only
				// while the view is alive, active and its emblem is disabled, so an inactive view
				// always reports done.
				if(((bool)(this) == true)
				&& ((bool)(gameObject) == true)
				&& (gameObject.activeSelf == true)
				&& ((Emblem.enabled == false) )
				) {
					return false;
				}
				return true;
            }
		}
	}
}
