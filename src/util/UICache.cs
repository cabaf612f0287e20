using System;
using UnityEngine;

/// <summary>
/// A widget's GameObject with its components looked up once: transform, widget, label, sprite,
/// texture, animation and the animation's default state.
/// </summary>
[Serializable]
public class UICache
{
	public GameObject gameObject;

	[NonSerialized] Transform transform_;
	[NonSerialized] UIWidget widget_;
	[NonSerialized] UILabel label_;
	[NonSerialized] UISprite sprite_;
	[NonSerialized] UITexture texture_;
	[NonSerialized] Animation animation_;
	[NonSerialized] AnimationState defaultAnimState_;

	public UICache() { }
	public UICache(GameObject go) { Set(go); }
	public UICache(Transform tf) { Set(null != tf ? tf.gameObject : null); }

	public Transform transform { get { return transform_ ?? (transform_ = gameObject ? gameObject.transform : null); } }
	public UIWidget widget { get { return widget_ ?? (widget_ = Find<UIWidget>()); } }
	public UILabel label { get { return label_ ?? (label_ = Find<UILabel>()); } }
	public UISprite sprite { get { return sprite_ ?? (sprite_ = Find<UISprite>()); } }
	public UITexture texture { get { return texture_ ?? (texture_ = Find<UITexture>()); } }
	public Animation animation { get { return animation_ ?? (animation_ = Find<Animation>()); } }
	public AnimationState defaultAnimState
	{
		get { return defaultAnimState_ ?? (defaultAnimState_ = (animation && animation.clip) ? animation[animation.clip.name] : null); }
	}

	T Find<T>() where T : Component { return gameObject ? gameObject.GetComponent<T>() : null; }

	void Set(GameObject go)
	{
		gameObject = go;
		transform_ = null; widget_ = null; label_ = null; sprite_ = null; texture_ = null; animation_ = null; defaultAnimState_ = null;
	}

	/// <summary>Looks the components of go up again and sets it active or not.</summary>
	public void Rebuild(GameObject go, bool isActive = true)
	{
		Set(go);
		if (go) { go.SetActive(isActive); }
	}

	public void Rebuild(bool isActive) { Rebuild(gameObject, isActive); }

	public static bool IsValid(UICache cache) { return null != cache && cache.gameObject; }

	public static implicit operator bool(UICache cache) { return IsValid(cache); }

	/// <summary>Shows the object and plays its animation from the start, or stops it and hides the object.</summary>
	public void AnimationPlayAndShow(bool isPlay, bool isActiveRecursively)
	{
		if (isPlay) { SetActive(gameObject, true, isActiveRecursively); }
		if (animation)
		{
			animation.Stop();
			if (isPlay) { animation.Rewind(); animation.Play(); }
		}
		if (!isPlay) { gameObject.SetActive(false); }
	}

	static void SetActive(GameObject go, bool active, bool isRecursively)
	{
		go.SetActive(active);
		if (!isRecursively) { return; }
		Transform tf = go.transform;
		for (int i = 0; i < tf.childCount; ++i) { SetActive(tf.GetChild(i).gameObject, active, true); }
	}

	/// <summary>Makes clip the animation's default clip.</summary>
	public void ChangeAnimByClip(AnimationClip clip)
	{
		ChangeAnimByClipAndState(clip, null);
	}

	/// <summary>As ChangeAnimByClip, with the clip's state already looked up.</summary>
	public void ChangeAnimByClipAndState(AnimationClip clip, AnimationState state)
	{
		if (null == animation[clip.name]) { animation.AddClip(clip, clip.name); }
		animation.clip = clip;
		defaultAnimState_ = state ?? animation[clip.name];
	}
}
