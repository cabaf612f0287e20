/*
 * Runs a two-step coupon popup: Step1 shows several input fields that together hold one coupon
 * code, and Step2 shows a single message for the server's answer. Each label update in any field
 * runs OnUpdateValidation. That first spreads the typed text across the fields in chunks of four,
 * then enables OK only when every field passes the length check. OK joins the fields in array
 * order and sends the code through ContentsControl.UseCoupon, and the result picks the Step2
 * state. State records which step is showing, and OnBack uses it to close the popup or return to a
 * fresh Step1.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	using ContentsControl = com.quaretra.superstar.app.control.contents.PromotionControl;
	using AssetControl = control.AssetControl;
	using ViewControl = control.ViewControl;
	using LocaleControl = control.LocaleControl;
	using CommonButton = view.CommonButton;
	using LoadingIndicator = view.LoadingIndicator;

	public class CouponPopup : Popup
	{

		/// <summary>
		/// Input is the Step1 entry state; every other value is a Step2 message state chosen from a
		/// UseCoupon result.
		/// </summary>
		public enum STATE
		{
			Input,
			Comfirm,
			AlreadyUsedCoupon,
			NotExistCoupon,
			ExpiredCoupon,
			AlreadyUsedSameCoupon,
		}

		public UICache Step1;
		public UILabel[] Step1_Msg;
		public UIInput[] Step1_Input;
		public UILabel[] Step1_InputDummy;
		public CommonButton Step1_BtnOk;
		public CommonButton Step1_BtnCancel;
		public UICache Step2;
		public UILabel Step2_Msg;
		public CommonButton Step2_BtnOk;

		public STATE State { get; private set; }
		
		protected override void OnAwake()
		{
			// Hooking every field's label update makes auto-layout and the OK button state follow
			// each edit; OnDestroy removes the same handlers.
			foreach (var input in this.Step1_Input) {
				input.onUpdateLabel += this.OnUpdateValidation;
			}
		}
		
		private void OnDestroy()
		{
			foreach (var input in this.Step1_Input) {
				input.onUpdateLabel -= this.OnUpdateValidation;
			}
		}

		protected override void OnBuild()
		{
			this.ShowStep1();
		}
		
		private void ShowStep1()
		{
			// Resets the whole first step each time it is shown, including on return from Step2,
			// so a retry starts with empty fields and OK disabled.
			this.State = STATE.Input;
			this.Step1.gameObject.SetActive(true);
			this.Step2.gameObject.SetActive(false);
			
			var texts = new string[] {
				LocaleControl.GetString(LocaleCodes.COUPON_INPUT_POP_MSG1),
				LocaleControl.GetString(LocaleCodes.COUPON_INPUT_POP_MSG2),
				LocaleControl.GetString(LocaleCodes.COUPON_INPUT_POP_MSG3),
			};
			// Step1_Msg must hold at most three labels, since texts has exactly three entries.
			for (int i = 0; i < this.Step1_Msg.Length; i++) {
				this.Step1_Msg[i].text = texts[i];
			}
			foreach (var i in this.Step1_InputDummy) {
				i.text = LocaleControl.GetString(LocaleCodes.COUPON_INPUT_POP_MSG_DUMMY);
			}
			foreach (var i in this.Step1_Input) {
				i.text = string.Empty;
			}
			this.Step1_BtnOk.IsEnable = false;
			this.Step1_BtnOk.Text = LocaleControl.GetString(LocaleCodes.COUPON_INPUT_POP_BTN1);
			this.Step1_BtnCancel.Text = LocaleControl.GetString(LocaleCodes.COUPON_INPUT_POP_BTN2);
		}
		
		private void ShowStep2(STATE state)
		{
			this.State = state;
			this.Step1.gameObject.SetActive(false);
			this.Step2.gameObject.SetActive(true);
			
			// Input has no case here, so its message would keep the previous text; this method is
			// only called with result states.
			switch (state) {
				case STATE.Comfirm:                this.Step2_Msg.text = LocaleControl.GetString(LocaleCodes.COUPON_POP_MSG_COMFIRM); break;
				case STATE.AlreadyUsedCoupon:      this.Step2_Msg.text = LocaleControl.GetString(LocaleCodes.COUPON_POP_MSG_EXCEPTION1); break;
				case STATE.NotExistCoupon:         this.Step2_Msg.text = LocaleControl.GetString(LocaleCodes.COUPON_POP_MSG_EXCEPTION2); break;
				case STATE.ExpiredCoupon:          this.Step2_Msg.text = LocaleControl.GetString(LocaleCodes.COUPON_POP_MSG_EXCEPTION3); break;
				case STATE.AlreadyUsedSameCoupon:  this.Step2_Msg.text = LocaleControl.GetString(LocaleCodes.COUPON_POP_MSG_EXCEPTION4); break;
			}
			this.Step2_BtnOk.Text = LocaleControl.GetString(LocaleCodes.COUPON_POP_BTN1);
		}

		/// <summary>
		/// Returns the position of the first selected field, or 0 when none is selected, so
		/// auto-layout falls back to the first field.
		/// </summary>
		private int GetInputIndex()
		{
			// Get Now Index
			int index = 0;
			foreach (var input in this.Step1_Input) {
				if (input.selected)	break;
				++index;
			}
			return (index < this.Step1_Input.Length) ? index : 0;
		}

		private void SetNextInput(int index)
		{
			for (int i = 0; i < this.Step1_Input.Length; i++) {
				if (index == i) {
					this.Step1_Input[i].selected = true;
				} else {
					this.Step1_Input[i].selected = false;
				}
			}
		}
		
		private void OnAutoLayout()
		{
			// Get Index
			var index = this.GetInputIndex();
			
			// Get In Field
			var input = this.Step1_Input[index];
			
			// Get Formatted Text
			var text = input.text;
			if (text.Length == 0)
				return;
			
			// Formatting
			var formatted = new System.Collections.ArrayList();
			// Splits the text into four-character chunks with a shorter final one: for
			// "ABCDEFGHIJ", i=0 gives ABCD and i=4 gives EFGH. At i=8, since 8 > 6, it takes
			// Substring(8, 10 % 4 = 2) = IJ. A length that is a multiple of four never enters the
			// final branch.
			for (int i = 0; i < text.Length; i += 4) {
				// Lastted
				if (i > (text.Length - 4)) {
					formatted.Add(text.Substring(i, text.Length % 4));
					break;
				} 
				
				// Normal
				formatted.Add(text.Substring(i, 4));
			}

			// Apply Formatted Text To Each Input
			for (int i = index; i < this.Step1_Input.Length && (i - index) < formatted.Count; i++) {
				var field = this.Step1_Input[i];
				var val = formatted[i - index].ToString();
				if (field.text != val)
					field.text = val;
			}
		}
		
		private void OnUpdateValidation(UILabel lb)
		{
			// Auto Layout
			this.OnAutoLayout();
			// Valid 
			int size = ContentsControl.CharLength;
			bool empty = false;
			bool valid = true;
			foreach (var input in this.Step1_Input) {
				if (!empty && string.IsNullOrEmpty(input.text)) empty = true;
				if (valid && !MUtilString.IsValidLengthEx(input.text, size, size)) valid = false;
			}
			if (empty || !valid) {
				Step1_BtnOk.IsEnable = false;
			} else {
				Step1_BtnOk.IsEnable = true;
			}
		}

		private void OnOk_Step1()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			// Build Coupon
			var coupon = new System.Text.StringBuilder();
			foreach (var input in this.Step1_Input) {
				coupon.Append(input.text);
			}
			
			// Send
			LoadingIndicator.Active();
			// A result not listed in the switch only stops the loading indicator and leaves Step1
			// as it was.
			ContentsControl.UseCoupon(coupon.ToString(), (result) =>
			{
				LoadingIndicator.Complete();
				switch (result) {
					case ContentsControl.USE_COUPON_RESULT.Ok:					ShowStep2(STATE.Comfirm); break;
					case ContentsControl.USE_COUPON_RESULT.AlreadyUsedCoupon:	ShowStep2(STATE.AlreadyUsedCoupon); break;
					case ContentsControl.USE_COUPON_RESULT.NotExistCoupon:		ShowStep2(STATE.NotExistCoupon); break;
					case ContentsControl.USE_COUPON_RESULT.ExpiredCoupon:		ShowStep2(STATE.ExpiredCoupon); break;
					case ContentsControl.USE_COUPON_RESULT.AlreadyUsedSameCoupon:	ShowStep2(STATE.AlreadyUsedSameCoupon); break;
				}
			});
		}
		
		private void OnCancel_Step1()
		{
			SoundFx.Play(AssetControl.SOUND_CANCEL);
			Close();
		}
		
		private void OnOk_Step2()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			this.ShowStep1();
		}
		
		/// <summary>
		/// Back in Step1 closes with the cancel sound; back in any Step2 state acts like Step2's OK
		/// and returns to a cleared Step1.
		/// </summary>
		public override void OnBack()
		{
			switch (State) {
				case STATE.Input:
					this.OnCancel_Step1();
					break;

				case STATE.Comfirm:
				case STATE.AlreadyUsedCoupon:
				case STATE.NotExistCoupon:
				case STATE.ExpiredCoupon:
				case STATE.AlreadyUsedSameCoupon:
					this.OnOk_Step2();
					break;
			}
		}
		
	}
}
