/*
 * Holds three popups that are each set up in OnBuild from a Params object. UserLevelupPopup locks
 * its button and the back button while the Body animation plays and frees them when it stops. Once
 * that animation passes 90%, it starts a bonus task, and UpdateRiseBonus lays out the score and RP
 * bonus numbers with an optional tenths digit. WeeklyLeagueRankingPopup colours and shows its
 * promote and degrade icons and tags ranking rows by position. GaugePopup polls a progress
 * callback every frame until the value reaches 1, then closes and runs its completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	public class UserLevelupPopup : Popup
	{
		public float BonusAnimDelayTime = 0.5f;
		
		public UICache Body;
		public UICache Level;
		
		public UILabel tf_level;
		public UILabel tf_nextLevel;
		public UILabel tf_scoreBonus;
		public UILabel tf_rpBonus;
		
		public UINumber ScoreBonusNum;
		public UINumber RpBonusNum;
		
		public UICache ScorePoint;
		public UICache ScoreRemain;
		public UICache ScorePercent;
		
		public UICache RpPoint;
		public UICache RpRemain;
		public UICache RpPercent;
		
		private com.quaretra.superstar.app.view.CommonButton Button;
		
		public class Params : Popup.Params
		{
			public int nextLevel;
		}
		
		/// <summary>
		/// IsUpdating stays true from build until the Body animation stops. IsBonusAnimPlay lets
		/// the bonus task start only once per build.
		/// </summary>
		private bool IsUpdating = false;
		private bool IsBonusAnimPlay = false;
		private float BonusAnimStartTime = 0f;
		
		protected override void OnBuild ()
		{
			base.OnBuild ();
			
			Button.IsEnable = false;
			IsUpdating = true;
			IsBonusAnimPlay = false;
			ParamBuffer.backBtnLock = true;
		}
	
		/// <summary>
		/// Splits each value into a whole part and a rounded tenths digit. For example, 3.4 gives 3
		/// and RoundToInt(0.3999…*10) = 4, so sprite lvtxt_4 is shown, and the rounding absorbs the
		/// float error. Marks are placed from the first number sprite's x. With no tenths, the
		/// percent mark sits at x+45. Otherwise the point goes at x+36, the remain 12 after it, and
		/// the percent 21 after that.
		/// </summary>
		private void UpdateRiseBonus(float scoreValue, float rpValue)
		{
			uint scorePointInit	= (uint)scoreValue;
			uint scoreRemainInit = (uint)Mathf.RoundToInt((scoreValue-scorePointInit)*10f);
			
			ScoreBonusNum.Value = scorePointInit;
			Transform t = ScoreBonusNum.NumberSprites[0].transform;
			Vector3 v = this.ScorePercent.transform.localPosition;
			if(scoreRemainInit == 0)
			{
				ScorePoint.gameObject.SetActive(false);;
				ScoreRemain.gameObject.SetActive(false);;
				this.ScorePercent.transform.localPosition = new Vector3(24 + t.localPosition.x + 21, v.y, v.z);
			}
			else
			{
				ScorePoint.gameObject.SetActive(true);;
				ScoreRemain.gameObject.SetActive(true);;
				ScoreRemain.sprite.spriteName = "lvtxt_" + (scoreRemainInit);
				Vector3 vpoint = ScorePoint.transform.localPosition;
				Vector3 vremain = ScoreRemain.transform.localPosition;
				ScorePoint.transform.localPosition = new Vector3(24 + t.localPosition.x + 12, vpoint.y, vpoint.z);
				ScoreRemain.transform.localPosition = new Vector3(ScorePoint.transform.localPosition.x + 12, vremain.y, vremain.z);
				this.ScorePercent.transform.localPosition = new Vector3(ScoreRemain.transform.localPosition.x + 21, v.y, v.z);
				
			}
			
			// Applies the same split and layout to the RP row, reusing t and v.
			uint rpPointInit	= (uint)rpValue;
			uint rpRemainInit = (uint)Mathf.RoundToInt((rpValue-rpPointInit)*10f);
			
			RpBonusNum.Value = rpPointInit;
			t = RpBonusNum.NumberSprites[0].transform;
			v = this.RpPercent.transform.localPosition;
			if(rpRemainInit == 0)
			{
				RpPoint.gameObject.SetActive(false);;
				RpRemain.gameObject.SetActive(false);;
				this.RpPercent.transform.localPosition = new Vector3(24 + t.localPosition.x + 21, v.y, v.z);
			}
			else
			{
				RpPoint.gameObject.SetActive(true);;
				RpRemain.gameObject.SetActive(true);;
				RpRemain.sprite.spriteName = "lvtxt_" + (rpRemainInit);
				Vector3 vpoint = RpPoint.transform.localPosition;
				Vector3 vremain = RpRemain.transform.localPosition;
				RpPoint.transform.localPosition = new Vector3(24 + t.localPosition.x + 12, vpoint.y, vpoint.z);
				RpRemain.transform.localPosition = new Vector3(RpPoint.transform.localPosition.x + 12, vremain.y, vremain.z);
				this.RpPercent.transform.localPosition = new Vector3(RpRemain.transform.localPosition.x + 21, v.y, v.z);
			}
		}

		void Update()
		{
			// Once the animation has finished and the bonus task has started, there is nothing
			// left to do each frame.
			if(IsUpdating == false && IsBonusAnimPlay == true)
			{
				return;
			}
			if(Body.animation.isPlaying == false)
			{
				ParamBuffer.backBtnLock = false;
				IsUpdating = false;
				Button.IsEnable = true;
			}
			if(IsBonusAnimPlay == false)
			{
				// Fires near the end of the default animation, before isPlaying turns false, so
				// the bonus task overlaps the tail of the animation.
				if(Body.defaultAnimState.normalizedTime > 0.9f)
				{
					IsBonusAnimPlay = true;
					CoroutineTaskManager.AddTask(BonusNumAnimTask());
				}
			}
		}
		
		IEnumerator BonusNumAnimTask()
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			float progress = 0;
			
			// Records when the bonus animation began, then yields a single end-of-frame.
			BonusAnimStartTime = Time.time;
			
			yield return wfef;
		}
	}
	
	public class WeeklyLeagueRankingPopup : Popup
	{
		public class Params : Popup.Params
		{
			public Texture2D leagueTrophy;
			public string leagueClass;
			public int promote;
			public int degrade;
			public view.RankingObject.Params[] rankingParams;
		}
		
		public UITexture LeagueTrophy;
		public UILabel LeagueClass;
		public UICache[] PromoteIcon;
		public UICache[] DegradeIcon;
		public int RankingCount = 20;
		public com.quaretra.superstar.app.view.RankingObject[] RankingObjectList;
		
		protected override void OnBuild ()
		{
			Params prm = (Params)ParamBuffer;
			
			if(prm.leagueTrophy != null)
				LeagueTrophy.mainTexture = prm.leagueTrophy;
			if(!string.IsNullOrEmpty(prm.leagueClass))
				LeagueClass.text = prm.leagueClass;
			
			for(int i = 0; i < PromoteIcon.Length; i++)
			{
				PromoteIcon[i].sprite.color = SSColor.RGB_251_199_0;
				PromoteIcon[i].gameObject.SetActive(i < prm.promote);
			}
			
			for(int i = 0; i < DegradeIcon.Length; i++)
			{
				DegradeIcon[i].sprite.color = SSColor.RGB_0_183_238;
				DegradeIcon[i].gameObject.SetActive(i < prm.degrade);
			}
			
			// Rows before promote are Promote, and the last degrade rows are Degrade. With 20
			// rows, promote 3 and degrade 5, rows 0–2 get Promote and rows 15–19 get Degrade.
			// Promote is checked first, so overlapping rows stay Promote. RankingObjectList needs
			// at least as many entries as rankingParams.
			for(int i = 0; i < prm.rankingParams.Length; i++)
			{
				if(i < prm.promote)
					RankingObjectList[i].Refresh(prm.rankingParams[i], view.RankingObject.BOX_TYPE.Promote);
				else if(prm.rankingParams.Length-prm.degrade <= i)
					RankingObjectList[i].Refresh(prm.rankingParams[i], view.RankingObject.BOX_TYPE.Degrade);
				else
					RankingObjectList[i].Refresh(prm.rankingParams[i], view.RankingObject.BOX_TYPE.None);
			}
		}
	}

	public class GaugePopup : TipPopup 
	{
		public class Params : TipPopup.Params
		{
			public GetProgressCallback progressCallback = null;
			
			public OnCompleteCallback completeCallback = null;
		}
		
		public class Result : Popup.Result
		{
			public bool isComplete = false;
			
			public override void Clear ()
			{
				base.Clear ();
				isComplete = false;
			}
		}
		
		public delegate float GetProgressCallback(GaugePopup thiz);
		
		public delegate void OnCompleteCallback();
		
		public UICache GaugeBase;
		public UIFrameAnimationGauge Gauge = null;
		
		/// <summary>
		/// Incremented on every GaugeCallback set. A running OnProgress exits once its captured
		/// value no longer matches, so only the latest callback drives the gauge.
		/// </summary>
		private int Generation = 0;
		
		private WaitForEndOfFrame wfef = new WaitForEndOfFrame();
		
		public float Progress {get{ return null != Gauge ? Gauge.Value : 0; }}
		
		private System.Collections.IEnumerator OnProgress(GetProgressCallback pcallback, int generation)
		{
			do {
				yield return wfef;// 全てのオブジェクトのUpdate処理後まで処理を待つ
				
				// Also stops when the popup is no longer open, so a closed popup does not keep
				// calling the callback.
				if(false == IsOpened || generation != Generation)
					yield break;
				
				// Because the result is clamped, any callback value of 1 or more ends the loop and
				// leads to Complete.
				Gauge.Value = Mathf.Clamp01(pcallback(this));
			} while (Gauge.Value < 1);
			
			Complete();
		}
		
		private void Complete()
		{
			Params prm = (Params) ParamBuffer;
			// The callback runs after Close, so code it triggers sees the popup already closed.
			OnCompleteCallback complete = prm.completeCallback;
	
			Close();
			
			if(complete != null) complete();
		}

		
		protected override void OnBuild ()
		{
			Params prm = (Params) ParamBuffer;
			
			GetProgressCallback pcb = prm.progressCallback;
			
			BtnOkVisible = false;
			BtnCancelVisible = true;
			// Setting GaugeCallback resets the gauge to 0 and starts polling when pcb is non-null.
			// The gauge area is shown only when a callback exists.
			GaugeCallback = pcb;
			GaugeVisible = null != pcb;

			TipSetup(prm);
		}
		
		public GetProgressCallback GaugeCallback{ set {
			
			// Without a Gauge nothing is reset or polled, so completeCallback is never reached
			// through OnProgress.
			if(null != Gauge) 
			{
				Generation++;
				Gauge.Value = 0;
				
				if(null != value)
					CoroutineTaskManager.AddTask(OnProgress(value, Generation));
			}
		}}
		
		public bool GaugeVisible{ 
			get
			{
				// Reads false unless both GaugeBase and the message object exist, and the setter
				// does nothing in that case.
				return (null != GaugeBase) && (null != MessageBase.gameObject) ? GaugeBase.gameObject.activeSelf : false;
			}
			set 
			{
				if(null != GaugeBase && null != MessageBase.gameObject)
					GaugeBase.gameObject.SetActive(value);
			}
		}
		
		protected override void OnClose ()
		{
			base.OnClose ();
		}
	}
}
