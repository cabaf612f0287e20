/*
 * Shows a changing tip text in a popup, driven by coroutines registered with CoroutineTaskManager.
 * TipSetup shows the tip area only when a first term, a repeat term or a first text is given, and
 * starts the coroutines only while tipCor is null. Loop shows the first text, waits the first
 * term, then calls tipLoop every tipTerm seconds. TimeCheck, started when isTipGive is set, counts
 * firstTipTerm down. Both stop once the shared signal is canceled in OnClose or the popup is
 * destroyed or closed.
 */
using UnityEngine;
using System;
using System.Collections;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.util;

namespace com.quaretra.superstar.app.popup
{
	public class TipPopup : Popup
	{
		// 팁 기능이 포함돼있는 팝업...
		
		#region Public
		public class Params : Popup.Params
		{
			public float firstTipTerm;
			public string firstTipText;
			public bool isTipGive;
			public float tipTerm;
			public Action tipLoop;			// tipTerm이 0보다 클때는 loop 될정도로 길다고 가정하고, Action으로 tip text 업데이트
			// firstTipText -> firstTipTerm -> tipText -> loop
		}
		#endregion

		#region Public - Variables
		// Tip
		public Tip tip;
		#endregion
		
		#region Protected - Variables
		protected Coroutine tipCor;
		protected CancellableSignal tipCs;
		#endregion

		#region Event
		protected override void OnBuild()
		{
			// 팁 셋업...
			Params param = (Params)ParamBuffer;

			TipSetup(param);
		}

		protected void TipSetup(Params tp)
		{
			if (tp.firstTipTerm > 0f || tp.tipTerm > 0f || !string.IsNullOrEmpty(tp.firstTipText))
			{
				tip.TipBase.gameObject.SetActive(true);

				if(tipCor == null)
				{
					// The signal also reports canceled when this component is destroyed or the
					// popup is no longer open, so the coroutines stop without OnClose.
					tipCs = new CancellableSignal(() => this == null || !IsOpened, null);
					tipCor = CoroutineTaskManager.AddTask(Loop(tipCs, tp));

					if (tp.isTipGive)
					{
						CoroutineTaskManager.AddTask(TimeCheck(tipCs, tp));
					}
				}
			}
			else
			{
				tip.TipBase.gameObject.SetActive(false);
			}
		}

		protected IEnumerator Loop(CancellableSignal signal, Params tp)
		{
			// 1. firstTipText 우선 설정.
			if (!string.IsNullOrEmpty(tp.firstTipText))
			{
				tip.SetText(tp.firstTipText);
			}

			// 2. firstTipTerm이 있다면 term이 지난 다음 다음 Step. (짧은 term 처리)
			if (tp.firstTipTerm > 0f)
			{
				yield return new WaitForSeconds(tp.firstTipTerm);
			}

			// 3. tipTerm이 0 보다 크다면 loop 시작.
			if (tp.tipTerm > 0f)
			{
				if (null == tp.tipLoop)
				{
					// The default loop sets a loading tip and writes the text SetText returns back
					// into firstTipText.
					tp.tipLoop = () => { tp.firstTipText = tip.SetText(ViewControl.GetLoadingTip()); };
				}
				
				for (; ; )
				{
					if (CancellableSignal.IsCanceled(signal))
					{
						// Clearing tipLoop on cancel means a reused Params falls back to the
						// default loop next time.
						tp.tipLoop = null;
						yield break;
					}

					tp.tipLoop();

					yield return new WaitForSeconds(tp.tipTerm);
				}
			}
		}

		protected IEnumerator TimeCheck(CancellableSignal signal, Params tp)
		{
			float checkTime = 0.1f;
			var wfs = new WaitForSeconds(checkTime);

			for (; ; )
			{
				if (CancellableSignal.IsCanceled(signal))
					yield break;

				yield return wfs;

				// Example with firstTipTerm 0.25 and tipTerm 5: after three steps it is -0.05,
				// which wraps to 4.95.
				tp.firstTipTerm -= checkTime;
				if (tp.firstTipTerm < 0f)
				{
					tp.firstTipTerm += tp.tipTerm;
				}
			}
		}
		
		protected override void OnClose()
		{
			CancellableSignal.Cancel(tipCs);
			
			// 부모 호출...
			base.OnClose();
		}
		#endregion
	}
}
