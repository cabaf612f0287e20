/*
 * Steps one card through its entrance: ReadyToAppear sets Ready and hides the reflection,
 * StartAppear plays the sound and the animation, Update moves Appear to Stopped once the animation
 * stops, and StartLoop sets Loop and shows the reflection. IsAppearComplete counts Stopped and
 * Loop as finished.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view {
public class CardNewObject : View
{
// Object/Component
	public UICache Base;
	public CardObject Card;

	public STATE State { get; protected set; }
	public bool IsAppearComplete { get { return STATE.Stopped == State || STATE.Loop == State; } }

	public void Refresh(CardObject.Params p)
	{
		Card.Refresh(p);
	}

	public void ReadyToAppear()
	{
		State = STATE.Ready;
		Base.AnimationPlayAndShow(false, true);
		
		Card.HideReflection();
	}

	public void StartAppear()
	{
		SoundFx.Play(AssetControl.SOUND_CARDRECIEVE);

		State = STATE.Appear;
		Base.AnimationPlayAndShow(true, true);
	}

	void Update()
	{
		// Only Appear moves to Stopped here; Ready and Loop never change on their own.
		if(STATE.Appear == State && ! Base.animation.isPlaying)
		{
			State = STATE.Stopped;
		}
	}

	public void StartLoop()
	{
		State = STATE.Loop;
		Card.ShowReflection();
	}

	public enum STATE
	{
		Ready = 0,
		Appear = 1,
		Stopped = 2,
		Loop = 3,
	}
}
}
