/*
 * Shows one fandom group's details and member list, and lets the player ask to join it or start
 * the fandom create flow. OnBuild reads the group and members from the params, fills the labels
 * and picks either the join button or the pending-queue indicator. It then builds the first ten
 * member rows, and Update creates more rows as the panel scrolls; both go through CreateItems,
 * which shares lastCreateIndex and MemberObjects. Join requests pass a confirm notice, then the
 * server call, and each failure result opens a one-button notice that either reshows or closes
 * this popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;
using fandom = com.quaretra.superstar.app.control.contents.FandomControl;

namespace com.quaretra.superstar.app.popup
{
	public class FandomJoinPopup : Popup
	{
		/// <summary>
		/// fandomInfo must be set; OnBuild reads its Group and MemberList without null checks.
		/// </summary>
		public new class Params : Popup.Params
		{
			public fandom.FandomInfo fandomInfo;
		}

		/// <summary>
		/// isCreate and isForce are written by the create flow's callback, and isForce also by the
		/// already-joined failure from the join call.
		/// </summary>
		public new class Result : Popup.Result
		{
			public bool isCreate;
			public bool isForce;
		}


		#region Variable

		/// <summary>
		/// Row spacing, used for row placement, the background height and the scroll-to-row
		/// conversion in Update.
		/// </summary>
		public float IntervalPosY = 92f;

		public float StartHeight = 502f;
		public float EndHeight = 60f;

		/// <summary>
		/// Panel local y at which the list counts as unscrolled; Update measures scroll offset from
		/// here.
		/// </summary>
		private float BaseY = 345f;


		public UILabel btnListText;
		public UILabel btnCreateText;
		public UICache btnJoin;
		public UILabel btnJoinText;

		public UICache JoinQueue;
		public UILabel JoinQueueText;

		public UILabel		Level;
		public UITexture	Emblem;
		public UILabel		Name;
		public UILabel		ExpCount;
		public UILabel		ExpMaxCount;
		public UIFrameAnimationGauge ExpGauge;

		public UILabel		Msg;
		public UILabel		MemberCount;

		public Transform ListTrans;
		/// <summary>
		/// One slot per member, filled lazily, so a null slot means that row has not been created
		/// yet.
		/// </summary>
		public FandomMemberObject[] MemberObjects;
		public GameObject ObjectPrefab;

		public FandomMenuCreate Create;

		private fandom.GroupInfo groupInfo;
		private List<fandom.MemberInfo> memberInfoList;
		#endregion

		#region PopupFlow

		protected override void OnBuild()
		{
			base.OnBuild();

			// Restarting at zero so CreateItems begins from the first row when the popup is built
			// again.
			lastCreateIndex = 0;

			fandom.FandomInfo info = ((Params)ParamBuffer).fandomInfo;
			groupInfo = info.Group;
			memberInfoList = info.MemberList;

			DraggablePanel.panel.ResetRectCulling();
			DraggablePanel.panel.rectCulling.Padding = new Vector2(0f, 400f);


			btnListText.text = LocaleControl.GetString(LocaleCodes.FANDOM_JOIN_POP_BTN_LIST);
			btnCreateText.text = LocaleControl.GetString(LocaleCodes.FANDOM_JOIN_POP_BTN_CREATE);
			btnJoinText.text = LocaleControl.GetString(LocaleCodes.FANDOM_JOIN_POP_BTN_JOIN);
			JoinQueueText.text = LocaleControl.GetString(LocaleCodes.FANDOM_JOIN_POP_MSG_JOIN_QUEUE);

			SetGroupInfo (groupInfo);


			// Both start hidden and stay hidden when the group is full or the player already
			// belongs to this group.
			btnJoin.gameObject.SetActive (false);
			JoinQueue.gameObject.SetActive (false);
			if (memberInfoList.Count < groupInfo.MaxMember)
			{
				long? myFandomId = fandom.MyFandomId;
				// True when the player has no fandom or belongs to a different one.
				if(myFandomId != groupInfo.ObjectID || !myFandomId.HasValue)
				{
					fandom.JoinQueueInfo queueInfo;
					// A queue entry for this group with status CONNECTABLE shows the waiting
					// indicator; any other status, or no entry, shows the join button.
					if(fandom.MyJoinQueueMap.TryGetValue(groupInfo.ObjectID, out queueInfo))
					{
						switch(queueInfo.Status)
						{
						case JOIN_QUEUE_STATUS.CONNECTABLE:
							JoinQueue.gameObject.SetActive(true);
							break;
						default:
							btnJoin.gameObject.SetActive(true);
							break;
						}
					}
					else
					{
						btnJoin.gameObject.SetActive(true);
					}
				}
			}

			string count = memberInfoList.Count.ToCommaSeparatedString();
			string maxCount = groupInfo.MaxMember.ToCommaSeparatedString();
			// NGUI colour tags give a yellow count and a grey max, e.g. 12 of 30 becomes
			// "[FFFF00]12 [828282]/ 30".
			MemberCount.text = string.Format ("[FFFF00]{0} [828282]/ {1}", count, maxCount);


			// Sized for every member, but only rows 0 to 9 are created here; Update creates the
			// rest on demand.
			MemberObjects = new FandomMemberObject[memberInfoList.Count];
			CreateItems (0, 10);


			// Example: 3 members give 276, so 502 + 276 + 60 = 838; with no members the 562 result
			// is raised to the 590 minimum.
			float sumHeight = memberInfoList.Count * IntervalPosY;
			float backGroundHeight = StartHeight + sumHeight + EndHeight;

			if(backGroundHeight < 590f)
			{
				backGroundHeight = 590;
			}

			// The background height is applied through the Bg transform's y scale.
			Vector3 lscale = this.Bg.transform.localScale;
			lscale.y = backGroundHeight;

			this.Bg.transform.localScale = lscale;
		}

		void SetGroupInfo(fandom.GroupInfo group)
		{
			Level.text = group.Level.ToString();
			Emblem.SetTexture(group.GroupID.ToEmblemPath ());
			Name.text = group.Name;

			ExpCount.enabled = false;
			ExpMaxCount.enabled = false;
			// Max level shows the localized max text and a full gauge; otherwise the label shows
			// exp over target exp and the gauge shows ExpProgress.
			if (group.IsMaxLevel)
			{
				ExpMaxCount.enabled = true;
				ExpMaxCount.text = LocaleControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MAX);
			}
			else
			{
				ExpCount.enabled = true;
				string exp = group.Exp.ToCommaSeparatedString();
				string targetExp = group.TargetExp.ToCommaSeparatedString();
				ExpCount.text = string.Format ("[00FF00]{0} [828282]/ {1}", exp, targetExp);
			}

			ExpGauge.Value = (group.IsMaxLevel) ? 1 : group.ExpProgress;

			Msg.text = group.Message;
		}

		private int lastCreateIndex = 0;
		/// <summary>
		/// Creates rows from lastCreateIndex up to min(index + range, member count) - 1. For
		/// example, (0, 10) makes rows 0 to 9 and sets lastCreateIndex to 10, and a later (13, 1)
		/// makes rows 10 to 13. lastCreateIndex can move back when a smaller index comes in, and
		/// the null check then keeps existing rows from being made twice.
		/// </summary>
		void CreateItems(int index, int range = 1)
		{
			int max = Mathf.Min (index + range, memberInfoList.Count);

			for (int i = lastCreateIndex; i < max; ++i)
			{
				//일단 아이템이 있는지 확인하고
				if (MemberObjects [i] == null)
				{
					//아이템 생성
					GameObject go = GameObject.Instantiate (ObjectPrefab) as GameObject;
					// The row stays inactive until it is parented, placed and registered for panel
					// culling.
					go.SetActive (false);

					go.name = i.ToString ();
					go.transform.parent = ListTrans;
					go.transform.localScale = Vector3.one;
					// Row i sits at y = -i * IntervalPosY, so row 2 is at -184.
					go.transform.localPosition = new Vector3 (0f, (i) * -IntervalPosY, 0f);
					go.transform.localRotation = Quaternion.identity;

					DraggablePanel.panel.AddCullingObject (go);
					go.SetActive (true);

					MemberObjects [i] = go.GetComponent<FandomMemberObject> ();

					FandomMemberObject.Params data;

					data = GetMemberViewData (i, memberInfoList [i]);
					MemberObjects [i].Refresh (data);
				}
			}

			lastCreateIndex = max;
		}

		/// <summary>
		/// A null or invalid member yields default params; for valid members every appoint,
		/// dismissal, ban and leave flag and isMe are left false.
		/// </summary>
		FandomMemberObject.Params GetMemberViewData(int index, fandom.MemberInfo memberInfo)
		{
			FandomMemberObject.Params param = new FandomMemberObject.Params ();

			if (memberInfo != null && memberInfo.IsValid)
			{
				param.isMe 			= false;
				param.role 			= memberInfo.RoleValue;
				param.numberCount 	= memberInfo.NumberCount;
				param.profilePath 	= memberInfo.ProfileArtistCode.ToProfilePath();
				param.isMark 		= memberInfo.IsSuper;
				param.roleText 		= memberInfo.RoleText;
				param.nickname 		= memberInfo.Name;
				param.score 		= memberInfo.Point;
				param.isAppoint 	= false;
				param.isDismissal 	= false;
				param.isBan 		= false;
				param.isLeave 		= false;
			}

			return param;
		}

		/// <summary>
		/// Below BaseY nothing is created. Otherwise the top visible row index is offset /
		/// IntervalPosY, and rows up to ten past it are ensured. Example: local y 575 gives offset
		/// 230, CIndex 2 and CreateItems(12, 1).
		/// </summary>
		void Update()
		{
			Vector3 ListPos = DraggablePanel.gameObject.transform.localPosition;


			float pos2y = ListPos.y - BaseY;
			if (0f <= pos2y)
			{
				int CIndex = (int)(pos2y / IntervalPosY);
				CreateItems (CIndex+10, 1);
			}
		}

		#endregion


		#region Event
		void OnList(GameObject go)
		{
			SoundFx.Play (AssetControl.SOUND_SELECT);

			// Closes without setting any result fields.
			this.Close();
		}

		/// <summary>
		/// The create flow runs only when the player has no valid fandom membership; otherwise the
		/// already-joined notice is shown.
		/// </summary>
		void OnCreate(GameObject go)
		{
			SoundFx.Play (AssetControl.SOUND_SELECT);

			fandom.MemberInfo myFandom = fandom.MyFandom;

			//유효하지 않는 Fandom 멤버일 경우.
			if(myFandom==null || myFandom.IsValid == false)
			{
				// Captured so the create callback writes into this popup's RetBuffer.
				Result result = ((Result)RetBuffer);
				Hide();

				this.Create.OnCreate(( bool isCreate, bool isForce ) =>
					{
						result.isCreate = isCreate;
						result.isForce = isForce;

						// A finished create closes this popup with the flags set; a cancelled one
						// brings it back.
						if(isCreate)
						{
							this.Close();
						}
						else
						{
							Show();
						}
					});
			}
			//이미 팬덤에 가입되어 있는 경우.
			else
			{
				this.AlreadyJoinFandom();
			}
		}

		/// <summary>
		/// Notice for a player who already has a fandom; this popup is hidden under it and shown
		/// again after OK.
		/// </summary>
		void AlreadyJoinFandom()
		{
			Hide();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				Show();
			});
		}

		void OnJoin(GameObject go)
		{
			SoundFx.Play (AssetControl.SOUND_SELECT);

			fandom.MemberInfo myFandom = fandom.MyFandom;

			//유효하지 않는 Fandom 멤버일 경우.
			if(myFandom==null || myFandom.IsValid == false)
			{
				Hide ();

				Popup.Params param = new Popup.Params ();
				param.icon = IconName;
				param.title = TitleText;
				// The group name is formatted into the localized confirm message.
				param.message = string.Format (LocaleControl.GetString (LocaleCodes.FANDOM_JOIN_CONFIRM_POP_MSG), groupInfo.Name);
				param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_JOIN_CONFIRM_POP_BTN1);
				param.btnCancelText = LocaleControl.GetString (LocaleCodes.FANDOM_JOIN_CONFIRM_POP_BTN2);

				Popup.Open ("Popup_Notice_2Btn", param,
				           (Popup pop, Popup.Result btn) =>
				{
					// On OK the popup stays hidden through the join call; Join_Step1 shows it
					// again when the server answers.
					if(btn.isOk)
					{

						this.Join_Step1();
					}
					else
					{
						Show ();
					}
				});
			}
			//이미 팬덤에 가입되어 있는 경우.
			else
			{
				this.AlreadyJoinFandom();
			}
		}

		/// <summary>
		/// Wraps the server join in the loading indicator. The popup is shown again before the
		/// result is handled, so each failure handler hides it again for its notice. Ok swaps the
		/// join button for the queue indicator, and results not in the switch leave the popup as it
		/// is.
		/// </summary>
		void Join_Step1()
		{
			LoadingIndicator.Active ();

			fandom.Join (groupInfo.ObjectID, 
			            (fandom.JOIN_RESULT result) =>
			{
				LoadingIndicator.Complete ();

				Show ();

				switch (result)
				{
				case fandom.JOIN_RESULT.Ok:
					btnJoin.gameObject.SetActive(false);
					JoinQueue.gameObject.SetActive(true);
					break;

				case fandom.JOIN_RESULT.AlreadyJoinFandom:
					this.Except_AlreadyJoinFandom();
					break;
				case fandom.JOIN_RESULT.NotExistFandom:
					this.Except_NotExistFandom();
					break;
				case fandom.JOIN_RESULT.ExceedDailyMaxJoinRequest:
					this.Except_ExceedDailyMaxJoin();
					break;
				case fandom.JOIN_RESULT.ReJoinTermLimit:
					this.Except_ReJoinTermLimit();
					break;
				case fandom.JOIN_RESULT.DuplicateJoinRequest:
					this.Except_DuplicateJoin();
					break;
				case fandom.JOIN_RESULT.JoinWaitExceed:
					this.Except_JoinWaitExceed();
					break;
				}
			});
		}

		//이미 팬덤에 가입되어 있는 유저 예외 처리.
		void Except_AlreadyJoinFandom()
		{
			Result result = ((Result)RetBuffer);
			Hide ();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				// Set before closing so the opener receives isForce through the result.
				result.isForce = true;
				this.Close();
			});
		}
		
		//팬덤이 인게임에서 삭제되었을 경우.
		void Except_NotExistFandom()
		{
			Hide();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				// The group no longer exists, so the popup closes instead of reshowing.
				this.Close();
			});
		}

		//팬 최대 신청 초과
		void Except_ExceedDailyMaxJoin()
		{
			Hide();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_EXCEED_DAILY_MAX_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_EXCEED_DAILY_MAX_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				Show();
			});
		}

		//재가입 제한 기간 만료 전
		void Except_ReJoinTermLimit()
		{
			Hide();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_REJOIN_TERM_LIMIT_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_REJOIN_TERM_LIMIT_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				Show();
			});
		}

		//중복 신청일 경우
		void Except_DuplicateJoin()
		{
			Hide();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_DUPLICATE_JOIN_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_DUPLICATE_JOIN_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				// A duplicate request means one is already pending, so the view switches to the
				// queue indicator as if the join had succeeded.
				btnJoin.gameObject.SetActive(false);
				this.JoinQueue.gameObject.SetActive(true);
				Show();
			});
		}

		//가입 신청 인원이 초과하였을경우
		void Except_JoinWaitExceed()
		{
			Hide();
			Popup.Params param = new Popup.Params ();
			param.icon = IconName;
			param.title = TitleText;
			param.message = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_JOIN_WAIT_EXCEED_POP_MSG);
			param.btnOkText = LocaleControl.GetString (LocaleCodes.FANDOM_EXCEPT_JOIN_WAIT_EXCEED_POP_BTN1);
			
			Popup.Open("Popup_Notice_1Btn", param,
			           (Popup pop, Popup.Result btn)=>
			           {
				this.Show();
			});
		}

		#endregion

		/// <summary>
		/// Supplies this class's Result so that RetBuffer can be cast to Result in OnCreate and
		/// Except_AlreadyJoinFandom.
		/// </summary>
		protected override Popup.Result AllocResultType()
		{
			return new Result();
		}
	}
}
