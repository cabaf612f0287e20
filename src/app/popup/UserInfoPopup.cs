/*
 * Shows a profile popup either for the local player or for another player picked from a league
 * ranking. The weekly and daily ranking entries passed in Params drive the profile, grade, leader
 * card, emblem and top-score slots. OnBuild sets the fixed localized labels once and then calls
 * UpdateLayout, which fills the data-driven parts and then shows either the player's own panel
 * (sync, quality and account buttons) or the other-player panel. Most own-panel handlers hide this
 * popup, open a child popup and show this one again in the child's close callback. The sign-up and
 * credential-change callbacks also rerun UpdateLayout so the account buttons follow the new login
 * state.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using sdkplugin;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	/// <summary>
	/// Each update method casts ParamBuffer to UserInfoPopup.Params, so this popup has to be opened
	/// with that type; any other Params object makes the explicit cast throw.
	/// </summary>
	public class UserInfoPopup : Popup
	{
		/// <summary>
		/// Holds one player's weekly and daily ranking entries. Either one may be null, and isMe
		/// decides whether the popup shows local user data or ranking data.
		/// </summary>
		public class Params : Popup.Params
		{
			/// <summary>
			/// The title is chosen through isMe, which reads the two rankings assigned just above,
			/// so those assignments must stay before the title check. The X button is always
			/// enabled.
			/// </summary>
			public Params(LeagueWeeklyControl.Ranking wk, LeagueDailyControl.Ranking dk)
			{
				this.weeklyRanking = wk;
				this.dailyRanking = dk;
				this.icon = LocaleControl.GetString(LocaleCodes.INFO_POP_ICON);
				if(this.isMe)
				{
					this.title = LocaleControl.GetString(LocaleCodes.INFO_POP_TITLE_MY);
				}
				else
				{
					this.title = LocaleControl.GetString(LocaleCodes.INFO_POP_TITLE_USER);
				}
				
				useBtnX = true;
			}
			/// <summary>
			/// True when either ranking entry reports the local player. When both are null it
			/// returns false, so the popup takes the other-player path and shows a blank profile.
			/// </summary>
			public bool isMe
			{ 
				get
				{
					if(weeklyRanking != null && weeklyRanking.IsMe)
					{
						return true;
					}
					
					if(dailyRanking != null && dailyRanking.IsMe)
					{
						return true;
					}
					
					return false;
				}
			}			
			
			public LeagueWeeklyControl.Ranking weeklyRanking { get; set; }
			public LeagueDailyControl.Ranking dailyRanking { get; set; }
						
			/// <summary>
			/// Returns the score stored at that list position, or -1 when there is no weekly
			/// ranking or the index is at or past the list count. UpdateLayout reads -1 as an empty
			/// slot.
			/// </summary>
			public int WeeklyScore(int index)
			{
				if(weeklyRanking != null &&  index < weeklyRanking.List.Count)
				{
					return weeklyRanking.List[index].Score;
				}
				
				return -1;
			}
			
			/// <summary>
			/// Daily counterpart of WeeklyScore with the same -1 rule: for example, a two-entry
			/// list gives -1 for index 2.
			/// </summary>
			public int DailyScore(int index)
			{
				if(dailyRanking != null && index < dailyRanking.List.Count)
				{
					return dailyRanking.List[index].Score;
				}
				
				return -1;
			}

			/// <summary>
			/// Maps a slot index to its song by passing the entry's MusicID to
			/// MusicControl.GetData. A missing list or an index outside 0 to Count-1 returns null,
			/// which makes UpdateLayout draw a default slot.
			/// </summary>
			public MusicControl.Data DailyMusic(int index)
			{
				if(dailyRanking.List == null)
				{
					return null;
				}

				if(dailyRanking == null || index >= dailyRanking.List.Count || index < 0)
				{
					return null;
				}

				short code = dailyRanking.List[index].MusicID;
				return MusicControl.GetData(code);
			}

			/// <summary>
			/// Weekly counterpart of DailyMusic. It uses the same range rule and the same
			/// MusicControl lookup by MusicID.
			/// </summary>
			public MusicControl.Data WeeklyMusic(int index)
			{
				if(weeklyRanking.List == null)
				{
					return null;
				}

				if(weeklyRanking == null || index >= weeklyRanking.List.Count || index < 0)
				{
					return null;
				}

				short code = weeklyRanking.List[index].MusicID;
				return MusicControl.GetData(code);
			}
		}
 
		/// <summary>
		/// My is the local player's settings and account panel, and Another is the other-player
		/// panel. UpdateLayout turns both off and then turns exactly one of them back on.
		/// </summary>
		public UICache My;
		public UICache MyBG;
		public UICache Another;
		/// <summary>
		/// The y scale of AnotherBG sizes the draggable area when the other-player panel is shown.
		/// </summary>
		public UICache AnotherBG;
		
		// MyPart
		// 싱크
		public UILabel BgmSyncHeader;
		public UILabel BgmSyncTextDefault;
		public UILabel BgmSyncTextSlower;
		/// <summary>
		/// One checkbox per BGM sync option. UpdateMyInfo indexes this array directly with
		/// Setting.NoteSync, and the handlers OnBGMSync0 to OnBGMSync4 write indices 0 to 4.
		/// </summary>
		public UICheckbox[] BgmSync;
		
		public UILabel TouchSyncHeader;
		public CommonButton BtnTouchSync;

		public UILabel PerformanceHeader;
		public UICheckbox PerformanceHigh;
		public UICheckbox PerformanceLow;
		public UILabel PerformanceHighText;
		public UILabel PerformanceLowText;

		public UICache Coupon;
		
		/// <summary>
		/// Five account button groups. HideAuthButtonLayout turns all of them off, then one
		/// ShowAuthButtonLayout method turns a single group on.
		/// </summary>
		public UICache Login;
		public UICache Guest;
		public UICache SupportOnly;
		public UICache SupportAndLogout;
		public UICache SupportInfoLogout;
		
		public UILabel GuestHeader1;
		public UILabel GuestHeader2;
		public CommonButton BtnGuestSupport;
		public CommonButton BtnGuestLogin;
		public CommonButton BtnGuestSignUp;
		
		public UILabel LoginHeader1;
		public UILabel LoginHeader2;
		public CommonButton BtnLoginSupport;
		public CommonButton BtnLoginChangeEmail;
		public CommonButton BtnLoginChangePassword;
		public CommonButton BtnLoginAnotherLogin;


		public UILabel CouponHeader;
		public CommonButton BtnCoupon;
		
		public CommonButton BtnSupportOnly_Support;
		public CommonButton BtnSupportAndLogout_Support;
		public CommonButton BtnSupportAndLogout_Logout;
		public CommonButton BtnSupportInfoLogout_Support;
		public CommonButton BtnSupportInfoLogout_Info;
		public CommonButton BtnSupportInfoLogout_Logout;
		
		//Anotjer, Both
		public Profile Profile;
		public UILabel UserName;
		public UILabel Grade;
		public UITexture Trophy;
		public UILabel Class;
		public UILabel EmblemHeader;
		public UILabel EmblemName;
		public UITexture Emblem;
		public UILabel LeaderCardHeader;
		public UILabel LeaderCardName;
		public UILabel LeaderCardTheme;
		public CardObject LeaderCard;
		public TopRanking TopWeeklyRank;
		public TopRanking TopDailyRank;
		public UICache SyncLayout;
		public float SyncLayoutSize;
		public float InfoLayoutPos;
		/// <summary>
		/// Base y scale for MyBG. UpdateMyBgScale adds its argument to this value, not to the
		/// current scale, so repeated calls do not add up.
		/// </summary>
		public float MyBGSize;
		public UICache InfoLayout;
		
		public UILabel FrameSettingHeader;
		public UICheckbox[] FrameSetting;
		public UILabel[] FrameSettingText;
		
		/// <summary>
		/// Set in OnBuild from TimeControl.RealTimeMs converted to seconds.
		/// </summary>
		private long StartTimeStampSec;
		
		public UserInfoPopup() : base()
		{
		}
		
		/// <summary>
		/// Chooses where the profile data comes from. When isMe it uses the local user's
		/// UserControl values; otherwise it uses the weekly entry if there is one, then the daily
		/// entry, and finally a blank name with the -1 face path and the plain grade. OnModify's
		/// close callback calls it again, so edits to nickname or face show up without rebuilding
		/// the rest.
		/// </summary>
		void UpdateUserProfile()
		{
			UserInfoPopup.Params param = (UserInfoPopup.Params)ParamBuffer;

			if(param.isMe)
			{
				// Uses the -1 face path when no profile artist is set or UserControl.IsOpened is
				// false.
				if(UserControl.ProfileArtist == null || UserControl.IsOpened == false)
				{
					this.Profile.UpdateFace(ViewControl.ToProfilePath(-1));
				}
				else
				{
					this.Profile.UpdateFace(ViewControl.ToProfilePath(UserControl.ProfileArtist.Code));
				}
				
				this.Profile.UpdateMark(UserControl.IsSuper);
				UserName.text = UserControl.Nickname;
				UpdateGrade(UserControl.IsSuper, UserControl.IsSpecial);
			}
			else if(param.weeklyRanking != null || param.dailyRanking != null)
			{
				// When both rankings are present, the weekly entry wins for face, mark, name and
				// grade.
				if(param.weeklyRanking != null)
				{
					this.Profile.UpdateFace(ViewControl.ToProfilePath(param.weeklyRanking.ProfileArtistCode));
					this.Profile.UpdateMark(param.weeklyRanking.IsSuper);
					UserName.text = param.weeklyRanking.Name;
					UpdateGrade(param.weeklyRanking.IsSuper, param.weeklyRanking.IsSpecial);
				}
				else
				{
					this.Profile.UpdateFace(ViewControl.ToProfilePath(param.dailyRanking.ProfileArtistCode));
					this.Profile.UpdateMark(param.dailyRanking.IsSuper);
					UserName.text = param.dailyRanking.Name;
					UpdateGrade(param.dailyRanking.IsSuper, param.dailyRanking.IsSpecial);
				}
			}
			else
			{
				this.Profile.UpdateFace(ViewControl.ToProfilePath(-1));
				UserName.text = string.Empty;
				UpdateGrade();
			}
		}
			
		/// <summary>
		/// Super takes priority over special. A user flagged as both gets the super label in pink
		/// (255, 0, 170), and a user flagged as neither gets the plain member label in white. The
		/// default arguments let the blank-profile path call it with no arguments.
		/// </summary>
		private void UpdateGrade(bool isSuper = false, bool isSpecial = false)
		{
			if(isSuper)
			{
				Grade.text = LocaleControl.GetString(LocaleCodes.USER_GRADE_SUPER_MEMBER);
				Grade.color = SSColor.Convert(255, 0, 170);
				
			}
			else if(isSpecial)
			{
				Grade.text = LocaleControl.GetString(LocaleCodes.USER_GRADE_SPECIAL_MEMBER);
				Grade.color = SSColor.Convert(0, 255, 60);
				
			}
			else
			{
				Grade.text = LocaleControl.GetString(LocaleCodes.USER_GRADE_MEMBER);
				Grade.color = Color.white;
			}
		}
		
		/// <summary>
		/// Starts from level 1 and zero experience and bonus values. Those are replaced only when a
		/// level is found, for another player first from the weekly entry's user and then from the
		/// daily one, and when LevelControl.Find returns data for it.
		/// </summary>
		private void UpdateLevel()
		{
			UserInfoPopup.Params param = (UserInfoPopup.Params)ParamBuffer;
			
			int level = 1; // 1 ~ 
			float deltaExp = 0;
			int currExp = 0;
			float scoreBonusPercent = 0;
			float rpBonusPercent = 0;
			
			if(param.isMe)
			{
				level = UserControl.Level; // 1 ~ 
				deltaExp = UserControl.DeltaExp;
				LevelControl.Data data = LevelControl.Find((short)(level-1));
				
				if(data != null)
				{
					currExp = data.Exp;
					scoreBonusPercent = data.ScoreBonusPercent;
					rpBonusPercent = data.RpBonusPercent;
				}
			}
			else
			{
				if(param.weeklyRanking != null)
						level = param.weeklyRanking.User.level;
				else if(param.dailyRanking != null)
						level = param.dailyRanking.User.level;
				
				LevelControl.Data data = LevelControl.Find((short)(level));
				
				if(data != null)
				{
					currExp = data.Exp;
					scoreBonusPercent = data.ScoreBonusPercent;
					rpBonusPercent = data.RpBonusPercent;
				}
			}
		}
		
		/// <summary>
		/// Keeps the popup's transform hidden when it starts.
		/// </summary>
		protected override void OnStart() 
		{
			this.transform.HideTransform();
		}
		
		/// <summary>
		/// Sets every fixed localized label first and gives both top-rank widgets their headers
		/// through Init. Only then does UpdateLayout fill the slots, totals and panels that depend
		/// on the ranking data.
		/// </summary>
		protected override void OnBuild()
		{
			StartTimeStampSec = TimeControl.RealTimeMs.MsToSec();
			DraggableAreaBottomPadding = 20;
			
			BtnOkVisible = true;
			BtnCoupon.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_COUPON);
			EmblemHeader.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_EMBLEM_HEADER);
			LeaderCardHeader.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_LEADER_HEADER);
			
			string topWeeklyScoreHeader = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_WEEKLY_TOP_HEADER);
			string topWeeklyTotalScoreHeader = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_TOTAL_SCORE_HEADER);
			TopWeeklyRank.Init(topWeeklyScoreHeader, topWeeklyTotalScoreHeader);
			
			string topDailyScoreHeader = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_DAILY_TOP_HEADER);
			string topDailyTotalScoreHeader = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_DAILY_TOTAL_SCORE_HEADER);
			TopDailyRank.Init(topDailyScoreHeader, topDailyTotalScoreHeader);
			
			BgmSyncHeader.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_BGM_SYNC_HEADER);
			BgmSyncTextDefault.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_BGM_SYNC1);
			BgmSyncTextSlower.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_BGM_SYNC2);
			BtnTouchSync.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_TOUCH_SYNC);
			TouchSyncHeader.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_TOUCH_SYNC_HEADER);
			
			PerformanceHeader.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_QUALITY_HEADER);
			PerformanceHighText.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_QUALITY_HIGHQ);
			PerformanceLowText.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_QUALITY_LOWQ);
			CouponHeader.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_COUPON_HEADER);
	

			UpdateLayout();
		}

		/// <summary>
		/// Rebuilds the data-driven parts from ParamBuffer. OnBuild runs it, and so do the sign-up,
		/// email-change and password-change callbacks, so it has to tolerate running more than once
		/// on the same popup.
		/// </summary>
		void UpdateLayout()
		{
			UserInfoPopup.Params param = (UserInfoPopup.Params)ParamBuffer;

			// Trophy and class name come from LeagueWeeklyControl's current values, not from the
			// ranking entry, so they are the same whichever player is shown.
			Trophy.mainTexture = LeagueWeeklyControl.LargeTrophy;
			Trophy.MakePixelPerfect();
			Class.gameObject.SetActive(true);
			Class.text = LeagueWeeklyControl.ClassName;
			
			UpdateUserProfile();
			UpdateLevel();
			
			// The leader card comes only from the weekly entry. With no weekly ranking, cardItem
			// stays null and is passed to GetCardViewData as null.
			InventoryControl.CardItem cardItem = param.weeklyRanking != null ? param.weeklyRanking.CardItem : null;
			CardObject.Params cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Small, cardItem);
			this.LeaderCard.Refresh(cardParam);			
			
			// The emblem follows the card's group. When the group is found, its name and emblem
			// are shown; otherwise the name is hidden and the -1 emblem path is loaded.
			if(cardItem != null && cardItem.Card != null)
			{
				InventoryControl.GroupItem group = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
				this.LeaderCardName.text = cardItem.Card.Artist.Name;
				this.LeaderCardTheme.text = cardItem.Card.Theme.Name;

				if(group != null)
				{
					this.EmblemName.gameObject.SetActive(true);
					this.EmblemName.text = group.Group.Name;
					this.Emblem.SetTexture(ViewControl.ToEmblemPath(group.Group.Code));
				}
				else
				{
					this.EmblemName.gameObject.SetActive(false);
					this.Emblem.SetTexture(ViewControl.ToEmblemPath(-1));
				}
			}
			else
			{
				this.LeaderCardName.gameObject.SetActive(false);
				this.LeaderCardTheme.gameObject.SetActive(false);

				this.EmblemName.gameObject.SetActive(false);
				this.Emblem.SetTexture(ViewControl.ToEmblemPath(-1));
			}

			// A slot shows album image, song name and comma-separated score only when the entry,
			// the song and its name exist and the score is not -1; otherwise it is set to default.
			// For example, a two-entry list with three slots fills slots 0 and 1, and slot 2 gets
			// the default because DailyMusic(2) returns null.
			if(param.dailyRanking != null)
			{
				for(int i=0; i<TopWeeklyRank.Slots.Length; i++)
				{
					MusicControl.Data music = param.DailyMusic(i);
					
					if(music == null)
					{
						this.TopDailyRank.Slots[i].SetSlotDefault();
						continue;
					}
					
					if(string.IsNullOrEmpty(music.MusicName) || param.DailyScore(i) == -1)
					{
						this.TopDailyRank.Slots[i].SetSlotDefault();
					}
					else
					{
						this.TopDailyRank.Slots[i].SetSlotInfo(music.AlbumImageDownloadPath, music.MusicName, param.DailyScore(i).ToCommaSeparatedString());
					}
				}
				// The total is the ranking's own Score, not the sum of the slot scores.
				this.TopDailyRank.SetTotalScore(param.dailyRanking.Score.ToCommaSeparatedString());
			}
			else
			{
				// With no daily entry, every slot is set to default and the total reads "0".
				for(int i=0; i<TopWeeklyRank.Slots.Length; i++)
				{
					this.TopDailyRank.Slots[i].SetSlotDefault();
				}
				this.TopDailyRank.SetTotalScore("0");
			}
	
			// Weekly slots follow the same rules as the daily ones: a missing song, an empty name
			// or a -1 score gives a default slot.
			if(param.weeklyRanking != null)
			{
				for(int i=0; i<TopWeeklyRank.Slots.Length; i++)
				{
					MusicControl.Data music = param.WeeklyMusic(i);
					
					if(music == null)
					{
						this.TopWeeklyRank.Slots[i].SetSlotDefault();
						continue;
					}
					
					if(string.IsNullOrEmpty(music.MusicName) || param.WeeklyScore(i) == -1)
					{
						this.TopWeeklyRank.Slots[i].SetSlotDefault();
					}
					else
					{
						this.TopWeeklyRank.Slots[i].SetSlotInfo(music.AlbumImageDownloadPath, music.MusicName, param.WeeklyScore(i).ToCommaSeparatedString());
					}
				}
				// As with the daily total, this shows the entry's Score rather than a sum over the
				// slots.
				this.TopWeeklyRank.SetTotalScore(param.weeklyRanking.Score.ToCommaSeparatedString());
			}
			else
			{
				for(int i=0; i<TopWeeklyRank.Slots.Length; i++)
				{
					this.TopWeeklyRank.Slots[i].SetSlotDefault();
				}
				this.TopWeeklyRank.SetTotalScore("0");
			}
			
			// Both panels are turned off first, so a rerun that switches between the own and the
			// other-player view leaves only one of them active.
			My.gameObject.SetActive(false);
			Another.gameObject.SetActive(false);
			
			if(param.isMe)
			{
				UpdateMyInfo();
			}
			else
			{
				UpdateGuest();
			}
		}
		
		/// <summary>
		/// Turns on the other-player panel and sets the draggable area's y scale to AnotherBG's y
		/// scale plus 50. For example, a background y scale of 600 gives 650.
		/// </summary>
		void UpdateGuest()
		{
			Another.gameObject.SetActive(true);
			
			Vector3 scale = DraggableArea.transform.localScale;
			scale.y = AnotherBG.transform.localScale.y + 50;
			DraggableArea.transform.localScale = scale;
		}
		
		/// <summary>
		/// Shows the own panel and copies the current settings into the checkboxes. A Quality of 0
		/// checks low and any other value checks high. NoteSync is used directly as the BgmSync
		/// index, so it must lie within that array.
		/// </summary>
		void UpdateMyInfo()
		{
			My.gameObject.SetActive(true);

			if(Setting.Quality == 0)
			{
				PerformanceLow.isChecked = true;
			}
			else
			{
				PerformanceHigh.isChecked = true;
			}
				
			SyncLayout.gameObject.SetActive(true);
			
			int syncIndex = Setting.NoteSync;
			this.BgmSync[syncIndex].isChecked = true;

			// Clears all five account groups before the AnySdk rules pick one, so a group left on
			// by an earlier run does not stay visible.
			HideAuthButtonLayout();
			ShowAuthButtonLayout_AnySdk();
		}
		
		/// <summary>
		/// Regular members get the login group with email and password options; everyone else gets
		/// the guest group with login and sign-up.
		/// </summary>
		void ShowAuthButtonLayout_SSNet()
		{
			if(LoginControl.IsRegularMember == true)
			{
				ShowAuthButtonLayout_SSNetRegular();
			}
			else
			{
				ShowAuthButtonLayout_SSNetGuest();
			}
		}
		
		/// <summary>
		/// The order of checks decides the group. Guest-only mode wins first. With a channel,
		/// support for logout or account switching gives support plus logout, and otherwise support
		/// only. Without a channel it falls back to the SSNet choice between regular and guest.
		/// </summary>
		private void ShowAuthButtonLayout_AnySdk()
		{
			if (AnySdkControl.UseGuestOnly)
			{
				ShowAuthButtonLayout_SupportOnly();
				return;
			}
			
			if (AnySdkControl.UseChannel)
			{
				if(AnySdkControl.IsChannelLogout || AnySdkControl.IsChannelSwitchAccount)
				{
					ShowAuthButtonLayout_SupportAndLogout();
				}
				else
				{
					ShowAuthButtonLayout_SupportOnly();
				}
				
				return;
			}
			else
			{
				ShowAuthButtonLayout_SSNet();
			}
		}
		
		/// <summary>
		/// Deactivates every account group without relabeling any button.
		/// </summary>
		void HideAuthButtonLayout()
		{
			this.Login.gameObject.SetActive(false);
			this.Guest.gameObject.SetActive(false);
			this.SupportOnly.gameObject.SetActive(false);
			this.SupportAndLogout.gameObject.SetActive(false);
			this.SupportInfoLogout.gameObject.SetActive(false);
		}
		
		void ShowAuthButtonLayout_SupportOnly()
		{
			BtnSupportOnly_Support.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_SUPPORT);
			this.SupportOnly.gameObject.SetActive(true);
		}
		
		void ShowAuthButtonLayout_SupportAndLogout()
		{
			BtnSupportAndLogout_Support.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_SUPPORT);
			BtnSupportAndLogout_Logout.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_LOGOUT);
			this.SupportAndLogout.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Labels the support, account info and logout buttons, then shows that group.
		/// </summary>
		void ShowAuthButtonLayout_SupportInfoLogout()
		{
			BtnSupportInfoLogout_Support.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_SUPPORT);
			BtnSupportInfoLogout_Info.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_ACCOUNT_INFO);
			BtnSupportInfoLogout_Logout.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_LOGOUT);
			this.SupportInfoLogout.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// The first header shows LoginControl.AccountCode as raw text, not a localized string.
		/// </summary>
		void ShowAuthButtonLayout_SSNetRegular()
		{
			LoginHeader2.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_LOGIN_HEADER);
			BtnLoginSupport.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_SUPPORT);
			BtnLoginChangeEmail.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_CHANGE_EMAIL);
			BtnLoginChangePassword.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_CHANGE_PASSWORD);
			BtnLoginAnotherLogin.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_ANOTHER_LOGIN);
			
			Login.gameObject.SetActive(true);
			LoginHeader1.text = LoginControl.AccountCode;
		}
		
		/// <summary>
		/// Sets the guest headers and the support, login and sign-up button texts, then shows the
		/// guest group.
		/// </summary>
		void ShowAuthButtonLayout_SSNetGuest()
		{
			GuestHeader1.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_GUEST_HEADER1);
			GuestHeader2.text = LocaleControl.GetString(LocaleCodes.INFO_POP_TEXT_GUEST_HEADER2);
			BtnGuestSupport.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_SUPPORT);
			BtnGuestLogin.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_LOGIN);
			BtnGuestSignUp.Text = LocaleControl.GetString(LocaleCodes.INFO_POP_BTN_SIGN_UP);
			
			Guest.gameObject.SetActive(true);
			
		}
		
		/// <summary>
		/// Sets MyBG's y scale to MyBGSize plus modify and the draggable area to that value plus
		/// 50. For example, MyBGSize 700 and modify -100 give 600 and 650.
		/// </summary>
		void UpdateMyBgScale(float modify)
		{
			Vector3 scale = MyBG.transform.localScale;
			scale.y = MyBGSize + modify;
			MyBG.transform.localScale = scale;

            Vector3 scale2 = DraggableArea.transform.localScale;
            scale2.y = scale.y + 50;
            DraggableArea.transform.localScale = scale2;
		}
		
		//my
		void OnModify(GameObject go)
		{
			// Hides this popup while the edit popup is open. Its close callback shows this popup
			// again and refreshes only the profile part.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Hide();
			
			EditPopup.Params param = new EditPopup.Params();
			
			param.icon = LocaleControl.GetString(LocaleCodes.EDIT_INFO_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.EDIT_INFO_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.EDIT_INFO_POP_MSG);
			param.btnNameText = LocaleControl.GetString(LocaleCodes.EDIT_INFO_POP_BTN_NICKNAME);
			param.btnProfileText = LocaleControl.GetString(LocaleCodes.EDIT_INFO_POP_BTN_PROFILE);
			
			Popup.Open("Popup_Info_Edit", param,
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
				UpdateUserProfile();
			});
		}
		
		//my
		void OnBGMSync0(UICheckbox.FLAG flag)
		{
			OnBGMSync(flag, 0);
		}
		
		//my
		void OnBGMSync1(UICheckbox.FLAG flag)
		{
			OnBGMSync(flag, 1);
		}
		
		//my
		void OnBGMSync2(UICheckbox.FLAG flag)
		{
			OnBGMSync(flag, 2);
		}
		
		//my
		void OnBGMSync3(UICheckbox.FLAG flag)
		{
			OnBGMSync(flag, 3);
		}

		//my
		void OnBGMSync4(UICheckbox.FLAG flag)
		{
			OnBGMSync(flag, 4);
		}
		
		//my
		void OnBGMSync(UICheckbox.FLAG flag, int index)
		{
			if((int)(UICheckbox.FLAG.CHECKED & flag) != 0 && (int)(UICheckbox.FLAG.BUSY & flag) == 0)
			{
				SoundFx.Play(AssetControl.SOUND_SELECT);
				
				Setting.NoteSync = index;
			}
		}
		
		//my
		void OnTouchSync(GameObject go)
		{
			// After a 0.5 second fade to black, it sets up IngameView for a sync run. HUD, card
			// data and bonus, rave, mission and top-score parts are turned off; judgement, note
			// guide and note effects are turned on; the run is invincible and in custom mode. It
			// then sets AutoSync play mode, closes this popup and opens the ingame loading scene,
			// with all these flags set before the scene opens.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Fade.Out(Color.black, 0.5f, () =>
			         {
				IngameView.EnableHud               = false;
				IngameView.EnableMiss              = true;
				IngameView.EnableJudgement         = true;
				IngameView.EnableCoolbomb          = true;
				IngameView.EnableCoolbombLong      = true;
				IngameView.EnableNoteGuide         = true;
				IngameView.EnableCardData          = false;
				IngameView.EnableCardBonus         = false;
				IngameView.EnableCardAction        = true;
				IngameView.EnableCardChange        = false;
				IngameView.EnableTopScore          = false;
				IngameView.EnableMission           = false;
				IngameView.EnableRaveAndGauge      = false;
				IngameView.EnableRaveFx            = false;
				IngameView.EnableRaveParticle      = false;
				IngameView.EnableThemeBonus        = false;
				IngameView.EnableAnalytics         = true;
				IngameView.EnableNetwork           = true;
				IngameView.IsSyncMode              = true;
				IngameView.IsInvincible    = true;
				IngameView.IsTutorialPlay          = false;
				IngameView.IsCustomMode = true;
				
				IngameView.IsLogin                 = LoginControl.IsLogined;
				GameControl.PlayMode               = GameControl.PLAYMODE_TYPE.AutoSync;
				
				Close();
				
				SceneControl.OpenScene(SceneControl.SCENE_TYPE.IngameLoading);
			});
		}
		
		void OnLanguage(GameObject go)
		{
			// Opens the language popup with this popup hidden, and shows this popup again when the
			// language popup closes.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			LanguagePopup.Params popupParam = new LanguagePopup.Params();
			
			popupParam.icon = LocaleControl.GetString(40801001);
			popupParam.title = LocaleControl.GetString(40802001);
			
			Hide();
			
			Popup.Open("Popup_Info_Language", popupParam, 
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		//my
		void OnFacebook()
		{
		}
		
		//my
		void OnHighQ(UICheckbox.FLAG flag)
		{
			// High quality writes -1 and low quality writes 0; UpdateMyInfo treats any non-zero
			// Quality as high.
			OnQuality(flag, -1);
		}
		
		//my
		void OnLowQ(UICheckbox.FLAG flag)
		{
			OnQuality(flag, 0);
		}
		
		//my
		void OnQuality(UICheckbox.FLAG flag, int index)
		{
			// Uses the same CHECKED and not-BUSY test as OnBGMSync before storing the value in
			// Setting.Quality.
			if((int)(UICheckbox.FLAG.CHECKED & flag) != 0 && (int)(UICheckbox.FLAG.BUSY & flag) == 0)
			{
				SoundFx.Play(AssetControl.SOUND_SELECT);
				
				Setting.Quality = index;
			}
		}

		//my
		void OnSupport(GameObject go)
		{
			// Opens a two-button notice. Only the OK result dials the localized support number
			// through PluginBridge.callPhone, and this popup is shown again for either result.
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Popup.Params popupParam = new Popup.Params();
			
			popupParam.icon = LocaleControl.GetString(LocaleCodes.SUPPORT_POP_ICON);
			popupParam.title = LocaleControl.GetString(LocaleCodes.SUPPORT_POP_TITLE);
			popupParam.message = LocaleControl.GetString(LocaleCodes.SUPPORT_POP_MSG_ANDROID);
			
			popupParam.btnOkText = LocaleControl.GetString(LocaleCodes.SUPPORT_POP_BTN1_ANDROID);
			popupParam.btnCancelText = LocaleControl.GetString(LocaleCodes.SUPPORT_POP_BTN2_ANDROID);
		
			Hide();
			
			Popup.Open("Popup_Notice_2Btn", popupParam, 
				(Popup pop, Popup.Result btn) => 
				{
					if(btn.isOk)
					{
						PluginBridge.callPhone(LocaleControl.GetString(LocaleCodes.SUPPORT_POP_CALL_NUM));
					}
					
					Show();
				});
		}
		
		void OnLogin(GameObject go)
		{
			// Opens the login popup with login icon and title, hidden behind it until it closes.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Popup.Params popupParam = new Popup.Params();
			
			popupParam.icon = LocaleControl.GetString(LocaleCodes.LOGIN_POP_ICON);
			popupParam.title = LocaleControl.GetString(LocaleCodes.LOGIN_POP_TITLE);
			
			Hide();
			
			Popup.Open("Popup_Info_Login", popupParam, 
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		void OnSignUp(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			SignUpPopup.Params popupParam = new SignUpPopup.Params();
			
			popupParam.icon = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_ICON);
			popupParam.title = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_TITLE);
			// Reruns UpdateLayout so the account buttons are chosen again from the login state
			// after sign-up.
			popupParam.loginCallback = () =>
			{
				this.UpdateLayout();
			};
			
			Hide();
			
			Popup.Open("Popup_Sign_Up", popupParam, 
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		void OnChangeEmail(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			ChangeEmailPopup.Params popupParam = new ChangeEmailPopup.Params();
			
			popupParam.icon = LocaleControl.GetString(LocaleCodes.CHANGE_EMAIL_POP_ICON);
			popupParam.title = LocaleControl.GetString(LocaleCodes.CHANGE_EMAIL_POP_TITLE);
			popupParam.btnChangeText = LocaleControl.GetString(LocaleCodes.CHANGE_EMAIL_POP_BTN1);
			// Reruns UpdateLayout after an email change so the login header shows the current
			// LoginControl.AccountCode.
			popupParam.changeCallback = () =>
			{
				this.UpdateLayout();
			};
			
			Hide();
			
			Popup.Open("Popup_Info_ChangeEmail", popupParam, 
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		void OnChangePassword(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			ChangePasswordPopup.Params popupParam = new ChangePasswordPopup.Params();
			
			popupParam.icon = LocaleControl.GetString(LocaleCodes.CHANGE_PASSWORD_POP_ICON);
			popupParam.title = LocaleControl.GetString(LocaleCodes.CHANGE_PASSWORD_POP_TITLE);
			popupParam.btnChangeText = LocaleControl.GetString(LocaleCodes.CHANGE_PASSWORD_POP_BTN1);
			// Reruns UpdateLayout after a password change, the same way the email-change callback
			// does.
			popupParam.changeCallback = () =>
			{
				this.UpdateLayout();
			};
			
			Hide();
			
			Popup.Open("Popup_Info_ChangePassword", popupParam, 
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		void OnAnotherLogin(GameObject go)
		{
			// Opens the same login popup as OnLogin, but with its own icon and title.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Popup.Params popupParam = new Popup.Params();
			
			popupParam.icon = LocaleControl.GetString(LocaleCodes.ANOTHER_LOGIN_POP_ICON);
			popupParam.title = LocaleControl.GetString(LocaleCodes.ANOTHER_LOGIN_POP_TITLE);
			
			Hide();
			
			Popup.Open("Popup_Info_Login", popupParam, 
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		void OnAccountInfo(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
		}

		void OnLogout(GameObject go)
		{
			// Shows this popup again before acting on the answer. LoginControl.Logout runs only
			// when the logout popup reports OK.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Hide();

			ViewControl.OpenLogoutPopup
			(
				(bool isOk) => 
				{
					Show();

					if(isOk)
					{
						LoginControl.Logout();
					}
				}
			);
		}
		
		//my
		void OnCoupon(GameObject go)
		{
			// Opens the coupon popup with an X button and shows this popup again when it closes.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Hide();
			Popup.Params param = new Popup.Params();
			
			param.icon = LocaleControl.GetString(LocaleCodes.COUPON_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.COUPON_POP_TITLE);
			param.useBtnX = true;
			
			Popup.Open("Popup_Coupon", param,
			           (Popup pop, Popup.Result btn) =>
			           {
				Show();
			});
		}
		
		void OnRegularLeave(GameObject go)
		{
			// Only plays the select sound; OnAccountInfo and OnMemberLeave do the same.
			SoundFx.Play(AssetControl.SOUND_SELECT);
		}
		
		void OnMemberLeave(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
		}
	}
}
