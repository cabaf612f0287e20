/*
 * Shows a popup with one or more text inputs, set up on each build from a Params object whose
 * per-field arrays line up with Input by index. OnBuild wires handlers and the first text,
 * OnClickOverride lets a caller keep the popup open, and OnClose undoes that wiring and empties
 * the fields.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	public class InputPopup : Popup 
	{
		public UICache InputBase;
		public UIInput[] Input;
		public UILabel Verify;
		
		
		public class Params : Popup.Params
		{
			public bool useVerify = false;
			
			public bool[] isAutoTextClear = null;
			
			public bool isAutoDisableIfEmpty = false;
			
			public string[] inputDefault = null;
			
			public string[] inputBackground	= null;
			
			public UIInput.OnSubmit[] submitCallback = null;
			
			public UIInput.OnUpdateLabel[] updateLabelCallback = null;
			
			public OnTryConformCallback TryConfirmCallback = null;
		}
		
		public delegate bool OnTryConformCallback(InputPopup pop);
		
		/// <summary>
		/// Enables OK only while every input holds text. The passed text is ignored and all fields
		/// are checked again, so one empty field keeps OK disabled.
		/// </summary>
		private void OnButtonCheckEvent(string text)
		{
			bool valid = true;
				
			for(int i=0; i<Input.Length; i++)
			{
				if(string.IsNullOrEmpty(Input[i].text) == true)
				{
					valid = false;
					break;
				}
			}
			
			BtnOkEnable = valid;
		}
		
		protected override void OnBuild ()
		{
			base.OnBuild ();
			
			Params prm = (Params) ParamBuffer;
			
			Verify.gameObject.SetActive(prm.useVerify);
			
			// When the flag is off, removing the handler drops one left by an earlier build that
			// had it on.
			for(int i=0; i<Input.Length; i++)
			{
				if(prm.isAutoDisableIfEmpty == true)
					Input[i].onUpdateText += OnButtonCheckEvent;
				else
					Input[i].onUpdateText -= OnButtonCheckEvent;
			}
			
			// With a background set, it becomes each field's default text, and any inputDefault is
			// then written over it as real text. Each array used here needs at least Input.Length
			// entries.
			if(prm.inputBackground != null)
			{
				for(int i=0; i<Input.Length; i++)
				{
					Input[i].ForceSetDefaultTextAndClear(prm.inputBackground[i]);
					
					if(null != prm.inputDefault)
						Input[i].text = prm.inputDefault[i];
				}
			}
			else if(prm.inputDefault != null)
			{
				for(int i=0; i<Input.Length; i++)
				{
					if(prm.isAutoTextClear != null && prm.isAutoTextClear[i])
						Input[i].ForceSetDefaultTextAndClear(prm.inputDefault[i]);
					else
						Input[i].text = prm.inputDefault[i];
				}
			}
			
			if(prm.submitCallback != null)
			{
				for(int i=0; i<Input.Length; i++)
					Input[i].onSubmit = prm.submitCallback[i];
			}
			
			if(prm.updateLabelCallback != null)
			{
				for(int i=0; i<Input.Length; i++)
					Input[i].onUpdateLabel += prm.updateLabelCallback[i];
			}
		}
		
		/// <summary>
		/// Returning false keeps the popup open. TryConfirmCallback is consulted only for an OK
		/// result.
		/// </summary>
		protected override bool OnClickOverride (GameObject go)
		{
			if(RetBuffer.isOk == true)
			{
				Params prm = (Params) ParamBuffer;
				
				if(prm.TryConfirmCallback != null)
					return prm.TryConfirmCallback(this);
			}
			
			return true;
		}
		
		protected override void OnClose ()
		{
			base.OnClose ();
			
			for(int i=0; i<Input.Length; i++)
			{
				Input[i].onSubmit = null;
				Input[i].text = string.Empty;
			}
			
			// Removes the same label callbacks that OnBuild added, so ParamBuffer must still hold
			// that build's Params.
			Params prm = (Params) ParamBuffer;
			
			if(prm.updateLabelCallback != null)
			{
				for(int i=0; i<Input.Length; i++)
					Input[i].onUpdateLabel -= prm.updateLabelCallback[i];
			}
		}
	}
}
