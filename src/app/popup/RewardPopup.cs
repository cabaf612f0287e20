/*
 * Shows one reward from ProvideControl (cash, gold or ticket) as a "+amount" label while the halo
 * animation plays. For gold with a positive bonus and a subscribeType other than -1, a coroutine
 * counts the label up from gold to gold plus bonusGold over TotalRhythmPointAnimTime seconds.
 * During that count-up it colours the bonus by subscribeType and keeps the OK button disabled.
 * OnDestroy sets a flag that the coroutine's cancel signal reads, so the count-up stops once the
 * popup is gone.
 */
using System;
using System.Collections;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup {
	public class RewardPopup : Popup {
		public class Params : Popup.Params {
			public ProvideControl.TYPE reward;
			public int subscribeType;
			public string subscribeText;
			public int cash;
			public int gold;
			public int level;
			public int bonusGold;
			public int gem;
			public int ticket;
		}
		
		public UICache Cash;
		public UILabel CashText;
		public UICache Gold;
		public UILabel GoldText;
		public UICache GoldBonus;
		public UILabel GoldBonusHeader;
		public UILabel GoldBonusText;
		public UICache Ticket;
		public UILabel TicketText;
		public UICache Halo;
		public View Particle;
		
		/// <summary>
		/// Length of the gold count-up in seconds; with 0.7 and a bonus of 100, the label shows
		/// gold + 50 after 0.35 s.
		/// </summary>
		public float TotalRhythmPointAnimTime = 0.7f;
		
		bool IsDestroy = false;
		
		protected override void OnBuild() {
			var p = ParamBuffer as Params;
			// All three groups start hidden so only the matching case shows one; a reward type
			// outside the switch shows none.
			Ticket.gameObject.SetActive(false);
			Cash.gameObject.SetActive(false);
			Gold.gameObject.SetActive(false);
			
			switch (p.reward) {
			case ProvideControl.TYPE.Cash:
				Cash.gameObject.SetActive(true);
				CashText.text = string.Format("+{0}", p.cash.ToCommaSeparatedString());
				CashText.color = SSColor.RGB_246_210_141;
				break;

			case ProvideControl.TYPE.Gold:
				Gold.gameObject.SetActive(true);
				
				GoldBonus.gameObject.SetActive(false);
				if (0 < p.bonusGold && p.subscribeType != -1) {
					GoldBonusText.text = string.Format("+{0}", p.bonusGold.ToCommaSeparatedString());
					// Cancellation is signalled when the Unity object compares equal to null or
					// when OnDestroy has set the flag.
					CoroutineTaskManager.AddTask(GoldAnimTask(new CancellableSignal(() => this == null || this.IsDestroy, null, 1)));
				}
				GoldText.text = string.Format("+{0}", p.gold.ToCommaSeparatedString());
				GoldText.color = SSColor.RGB_246_210_141;
				break;
				
			case ProvideControl.TYPE.Ticket:
				Ticket.gameObject.SetActive(true);
				TicketText.text = string.Format("+{0}", p.ticket.ToCommaSeparatedString());
				TicketText.color = SSColor.RGB_246_210_141;
				break;
			}
			
			Halo.animation.ForcePlay(true);
		}
		
		IEnumerator GoldAnimTask(CancellableSignal signal) {
			var wfef = new WaitForEndOfFrame();
			var p = ParamBuffer as Params;
			
			SoundFx.Play(AssetControl.SOUND_BOUNS);
			GoldBonus.AnimationPlayAndShow(true, true);
			GoldBonusHeader.text = p.subscribeText;
			switch (p.subscribeType) {
			// Only types 0 and 1 get their own colour; other values keep the labels' current
			// colours.
			case 0:
				GoldBonusHeader.color = SSColor.Convert(255, 0, 170);
				GoldBonusText.color = SSColor.Convert(255, 0, 170);
				break;
			case 1:
				GoldBonusHeader.color = SSColor.Convert(0, 255, 60);
				GoldBonusText.color = SSColor.Convert(0, 255, 60);
				break;
			}

			BtnOkAsCommon.IsEnable = false;
			float progress = 0f;
			float startTime = UnityEngine.Time.time;
			do {
				var delta = UnityEngine.Time.time - startTime;
				progress = UnityEngine.Mathf.Clamp01(delta / TotalRhythmPointAnimTime);
				// The cast truncates: gold 500, bonus 30 and progress 0.55 give 516.5, shown as
				// 516.
				int totalGold = (int)(p.gold + p.bonusGold * progress);
				GoldText.text = string.Format("+{0}", totalGold.ToCommaSeparatedString());
				yield return wfef;
				// On cancel the coroutine exits before writing the final total and before
				// re-enabling OK.
				if (CancellableSignal.IsCanceled(signal)) yield break;
			} while (progress < 1f) ;
			
			// Writes the exact integer total once the loop has reached full progress.
			GoldText.text = string.Format("+{0}", (p.gold + p.bonusGold).ToCommaSeparatedString());
			BtnOkAsCommon.IsEnable = true;
		}
		
		void OnDestroy() {
			IsDestroy = true;
		}
	}
}
