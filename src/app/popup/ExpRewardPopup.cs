/*
 * Shows the experience earned from a game and animates it into the player's level gauge, adding an
 * event bonus when one is active. OnBuild reads the popup parameters and the user's level data,
 * works out the bonus from the event ratio, fills the labels and both gauges, and then queues
 * TotalExpAnimTask. The coroutine waits, counts the bonus up, and then fills the gauge, moving to
 * the next level each time the running total reaches the level's cap and stopping at the user's
 * maximum level. Both methods share currentExp, maxExp, totalGameExp and currentLevel_AccrueExp,
 * and the coroutine changes these as levels roll over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
	public class ExpRewardPopup : Popup
	{
		public UICache	Items;
		public UICache	Exp;
		public UICache	Level;
		public UICache	MaxLevelExp;
		public UICache	ExpValue;

		public UILabel	GameExpText;
		public UILabel	CurretnExpText;
		public UILabel	MaxExpText;
		public UILabel	ExpLevelText;
		public UILabel	ExpBonusEventText;
		public UICache	ExpBonusEventIcon;

		public UIFrameAnimationGauge	ExpGauge;
		public UIFrameAnimationGauge	RiseExpGauge;

		public UICache	Halo;
		public UICache	Particle;

		public float	TotalExpAnimTime	= 1.2f;
		public float	BonusExpAnimTime	= 0.5f;

		int				userMaxLevel;

		/// <summary>
		/// Accrued experience at the start of the current level; adding the in-level experience
		/// gives the absolute total that LevelControl.GetLevel expects.
		/// </summary>
		int				currentLevel_AccrueExp;

		int				gameExp;
		int				bonusExp;
		int				totalGameExp;
		int				maxExp;

		/// <summary>
		/// Experience inside the current level; the coroutine resets it to 0 on each level-up.
		/// </summary>
		float			currentExp;

		bool			isEvent;

		public class Params : Popup.Params
		{
			public ProvideControl.TYPE	reward;
			public int					exp;
			public int					nextLevel;
			public bool					isLevelUp;
		}

		protected override void OnBuild ()
		{
			base.OnBuild ();

			Params	param = (Params) ParamBuffer;

			userMaxLevel = UserControl.MaxLevel;

			// The OK button stays disabled until the last step of TotalExpAnimTask turns it back
			// on.
			BtnOkAsCommon.IsEnable = false;

			Halo.gameObject.SetActive(false);
			Particle.gameObject.SetActive(false);
			Exp.gameObject.SetActive (true);
			MaxLevelExp.gameObject.SetActive (false);

			int	expRatio = GameControl.ExpEventRatio;

			if (expRatio == 1)
			{
				isEvent = false;

				totalGameExp = gameExp = param.exp;
				bonusExp = 0;
			}
			else
			{
				isEvent = true;

				gameExp = param.exp;
				// Example: exp 100 with ratio 2 gives a total of 200 and a bonus of 100, and the
				// icon sprite becomes "bonus_x2".
				totalGameExp = gameExp * expRatio;
				bonusExp	 = totalGameExp - gameExp;

				ExpBonusEventIcon.sprite.spriteName = "bonus_x" + expRatio;

				ExpBonusEventText.text = string.Format("+ {0} EXP", bonusExp.ToCommaSeparatedString());
			}

			ExpBonusEventIcon.gameObject.SetActive(isEvent);
			ExpBonusEventText.enabled = isEvent;

			LevelControl.Data	levelData = UserControl.LevelData;
			currentExp				= UserControl.DeltaExp;
			maxExp					= levelData.Exp;
			currentLevel_AccrueExp	= levelData.AccrueExp;

			ExpLevelText.text = UserControl.Level.ToString();

			GameExpText.text	  = string.Format("{0} EXP", gameExp.ToCommaSeparatedString());
			CurretnExpText.text   = ((int)currentExp).ToCommaSeparatedString();
			MaxExpText.text		  = string.Format("{0} EXP", levelData.Exp.ToCommaSeparatedString());

			// Both gauges start at the old fill; ExpGauge keeps it and RiseExpGauge grows from it.
			float	expGaugeValue  = Mathf.Clamp01(currentExp / maxExp);
			ExpGauge.Value = expGaugeValue;
			RiseExpGauge.Value = expGaugeValue;

			CoroutineTaskManager.AddTask(TotalExpAnimTask());
		
			Halo.animation.ForcePlay(true);
			Particle.animation.ForcePlay(true);
		}

		IEnumerator TotalExpAnimTask()
		{	
			WaitForEndOfFrame	wfef = new WaitForEndOfFrame();

			Params	param = (Params) ParamBuffer;

			if (isEvent)
			{
				// The event path waits 0.8 s, plays the bonus sound and waits 0.5 s more, so it
				// takes the same 1.3 s as the plain path.
				yield return new WaitForSeconds(0.8f);
				SoundFx.Play(AssetControl.SOUND_BOUNS);
			
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				yield return new WaitForSeconds(1.3f);
			}

			if (isEvent)
			{
				float	progress = 0.0f;
				float	expAnimStartTime = Time.time;
				do
				{
					float	delta = Time.time - expAnimStartTime;
					progress = Mathf.Clamp01(delta / BonusExpAnimTime);

					// Counts the label up from the base exp towards the bonus total; with base 100
					// and bonus 100, it shows 150 at progress 0.5.
					int riseGameExp = (int)(gameExp + bonusExp * progress);
					GameExpText.text = string.Format("{0} EXP", riseGameExp.ToCommaSeparatedString());

					yield return wfef;
				}
				while (progress < BonusExpAnimTime);

				// Sets the label to the exact total after the loop, so truncation in the count-up
				// leaves no visible gap.
				GameExpText.text = string.Format("{0} EXP", totalGameExp.ToCommaSeparatedString());
			}
			SoundFx.Play(AssetControl.SOUND_EXP_LOOP);

			float	progress1 = 0.0f;
			int		nextLevel = 0;
			float	expAnimStartTime1 = Time.time;
			float	fixedExpAnimStartTime = expAnimStartTime1;
			// The fixed copies keep the original start time and length for the loop's end test,
			// while TotalExpAnimTime and expAnimStartTime1 are rebased at each level-up.
			float	fixedTotalExpAnimTime = TotalExpAnimTime;
			float	timeProgress = 0.0f;

			// Caps the gain so the animation never goes past the max level's accrued exp: with 900
			// accrued, 50 in-level, a gain of 200 and a cap of 1000, totalGameExp becomes 1000 -
			// 950 = 50.
			int	totalAccrueExp = currentLevel_AccrueExp + (int)currentExp + totalGameExp;
			LevelControl.Data	maxLevelData = LevelControl.Find((short)userMaxLevel);
			if (maxLevelData != null && totalAccrueExp > maxLevelData.AccrueExp)
			{
				totalGameExp = maxLevelData.AccrueExp - (currentLevel_AccrueExp + (int)currentExp);
			}

			do
			{
				float	delta = Time.time - expAnimStartTime1;
				progress1 = Mathf.Clamp01(delta / TotalExpAnimTime);
				timeProgress = Mathf.Clamp01( (Time.time - fixedExpAnimStartTime) / fixedTotalExpAnimTime );

				// Running experience inside the level currently shown.
				float	totalExp = currentExp + (totalGameExp * progress1);
				if (totalExp >= maxExp)
				{
					// Converts the absolute exp back to a level number to show on the label.
					nextLevel = LevelControl.GetLevel((int)totalExp + currentLevel_AccrueExp);

					ExpLevelText.text = nextLevel.ToString();

					if (nextLevel < userMaxLevel)
					{
						MaxLevelExp.gameObject.SetActive (false);
						Level.gameObject.SetActive (true);
						ExpValue.gameObject.SetActive (true);

						LevelControl.Data	nextLevelData = LevelControl.Find((short)nextLevel);
						if (nextLevelData != null)
						{
							// Subtracts the elapsed time from the remaining time and restarts the
							// clock, so the leftover gain fills the new level in the remaining
							// time.
							TotalExpAnimTime -= delta;

							expAnimStartTime1 = Time.time;
							delta = Time.time - expAnimStartTime1;
							progress1 = Mathf.Clamp01(delta / TotalExpAnimTime);

							// Carries the overflow into the new level; with 80 in-level, a cap of
							// 100 and a gain of 50, the next level starts at 0 with 30 left to
							// add.
							totalGameExp	 = (int)(currentExp + totalGameExp - maxExp);
							currentExp		 = 0.0f;						
							maxExp			 = nextLevelData.Exp;
							currentLevel_AccrueExp = nextLevelData.AccrueExp;

							totalExp = currentExp + (totalGameExp * progress1);

							ExpGauge.Value = 0.0f;

							MaxExpText.text = string.Format("{0} EXP", maxExp.ToCommaSeparatedString());
						}
					}
					else
					{
						ExpValue.gameObject.SetActive (false);
						Level.gameObject.SetActive (true);
						MaxLevelExp.gameObject.SetActive (true);

						ExpGauge.Value = 0.0f;

						// At max level, a time progress of 2 ends the loop after this frame and
						// leaves the gauge empty.
						timeProgress = 2.0f;
					}
				}

				CurretnExpText.text  = ((int)totalExp).ToCommaSeparatedString();
				RiseExpGauge.Value = (nextLevel < userMaxLevel) ? (Mathf.Clamp01(totalExp / maxExp)) : 0.0f;

				yield return wfef;
			}
			while (timeProgress < 1.0f);

			// Writes the final values exactly, because the frame-by-frame values are truncated and
			// may stop short.
			CurretnExpText.text  = ((int)(currentExp + totalGameExp)).ToCommaSeparatedString();

			RiseExpGauge.Value = (nextLevel < userMaxLevel) ? (Mathf.Clamp01((currentExp + totalGameExp) / maxExp)) : 0.0f;

			BtnOkAsCommon.IsEnable = true;
			
			yield return wfef;
		}
	}
}
