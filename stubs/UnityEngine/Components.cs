// Stand-in for the Unity engine (UnityEngine): built-in components (Camera, Renderer, colliders, Animation) and Physics that hits nothing
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
		public static Camera current { get { return main; } }
		public float orthographicSize { get; set; } = 1f;
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float s = orthographicSize;
			var local = new Vector3((p.x / Screen.width * 2f - 1f) * s * aspect, (p.y / Screen.height * 2f - 1f) * s, p.z);
			return transform.TransformPoint(local);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p); float s = orthographicSize;
			return new Vector3((l.x / (s * aspect) + 1f) * 0.5f * Screen.width, (l.y / s + 1f) * 0.5f * Screen.height, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public void Render() { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get; set; } = new Material[0];
		public Bounds bounds { get; set; }
		public int sortingOrder { get; set; }
		public bool isVisible { get { return enabled; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
		public Vector2 center { get { return offset; } set { offset = value; } }
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) { return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1) { return new RaycastHit[0]; }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		bool on;
		public bool enabled { get { return on; } set { if (on != value) { baseTime = time; baseClock = Time.time; on = value; } } }
		float baseTime, baseClock;
		public float time
		{
			get { return enabled ? baseTime + (Time.time - baseClock) * speed : baseTime; }
			set { baseTime = value; baseClock = Time.time; }
		}
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
	}

	// plays by the clock: a state runs for its clip's length while the owner is driven by frames
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;
		AnimationClip defaultClip;
		public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public void AddClip(AnimationClip c, string name) { RemoveClip(name); states.Add(new AnimationState { clip = c, name = name, wrapMode = c.wrapMode }); }
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }

		public bool isPlaying
		{
			get
			{
				if (playing == null) return false;
				var mode = playing.wrapMode != WrapMode.Default ? playing.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
				return playing.speed >= 0f ? playing.time < playing.length : playing.time > 0f;
			}
		}
		public bool IsPlaying(string name) { return isPlaying && playing.name == name; }
		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		public bool Play(string name)
		{
			var s = this[name];
			if (s == null) return false;
			if (playing != null && playing != s) playing.enabled = false;
			playing = s; s.time = s.speed >= 0f ? 0f : s.length; s.enabled = true;
			return true;
		}
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name, PlayMode mode) { return Play(name); }
		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
		public void Stop() { if (playing != null) playing.enabled = false; playing = null; }
		public void Stop(string name) { if (playing != null && playing.name == name) Stop(); }
		public void Rewind() { foreach (var s in states) s.time = 0f; }
		public void Sample() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}
}
