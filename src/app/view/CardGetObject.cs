/*
 * Shows a card in a looping state until it is touched, then plays an opening animation and calls a
 * stored callback once that animation has stopped. Open stores the callback, sets Loop and applies
 * the layout. OnNext turns off touch, sets FireOpen and applies the layout inside the callback
 * passed to Fade.In, which itself runs from the Fade.Out callback. Update polls IsOpenCompleted
 * every frame and fires the callback at most once.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view {
public class CardGetObject : View
{
// Object/Component
	public UICache Base;
	public UICache CardBack;
	public AnimationClip AnimLoop;
	public AnimationClip AnimFireOpen;
	public GameObject[] LoopVisibles;
	public GameObject[] FireOpenVisibles;
	public UIButtonMessage TouchCard;
	public BoxCollider TouchCardCollider;
	public UILabel TouchCardLabel;

	public STATE State { get; set; }
	public OnCompleteCallback Callback { get; protected set; }

	public void Open(OnCompleteCallback callback)
	{
		Callback = callback;

		Base.gameObject.SetActive(true);

		State = STATE.Loop;
		UpdateLayout();

		TouchCardLabel.text = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_TEXT_TOUCHPACK);
	}

	public void Close()
	{
		Callback = null;
		Base.gameObject.SetActive(false);
	}

	public void UpdateLayout()
	{
		for(var i = 0; i < LoopVisibles.Length; ++i)
		{
			// Each group of objects is active only while State matches its own state, so exactly
			// one group shows.
			LoopVisibles[i].SetActive( STATE.Loop == State );
		}
		
		for(var i = 0; i < FireOpenVisibles.Length; ++i)
		{
			FireOpenVisibles[i].SetActive( STATE.FireOpen == State );
		}

		switch(State)
		{
		case STATE.Loop:
			Base.ChangeAnimByClip(AnimLoop);
			Base.animation.ForcePlay(true);

			// Touch is turned back on only in Loop; FireOpen keeps the collider that OnNext
			// disabled.
			TouchCardCollider.enabled = true;
			break;

		case STATE.FireOpen:
			Base.ChangeAnimByClip(AnimFireOpen);
			Base.animation.ForcePlay(true);
			break;
		}
	}

	public bool IsOpenCompleted { get { return ! Base.animation.isPlaying && (STATE.FireOpen == State); } }
	void Update()
	{
		if( IsOpenCompleted )
		{
			// The callback is cleared before it runs, so it fires once even though IsOpenCompleted
			// stays true on later frames.
			var callback = this.Callback;
			this.Callback = null;

			if( null != callback )
			{
				callback();
			}
		}
	}

// UI
	void OnTouch(GameObject go)
	{
		OnNext();
	}

	public void OnNext()
	{
		TouchCardCollider.enabled = false;

		SoundFx.Play(AssetControl.SOUND_OPENNORMAL);

		State = STATE.FireOpen;

		Fade.Out(Color.white, 0.1f, delegate
		{
			Fade.In(Color.white, 0.1f, delegate
			{
				// The layout switch to the opening animation waits until both fade callbacks have
				// run.
				UpdateLayout();
			});
		});
	}

	public delegate void OnCompleteCallback();

	public enum STATE
	{
		Loop = 0,
		FireOpen = 1,
	}
}
}
