// Stand-in for the Unity engine (UnityEngine): built-in components (Camera, colliders, Animation) and Physics that hits nothing
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
		/// <summary>
		/// Unity casts the ray through the camera's projection. Here the ray starts at the screen
		/// point itself and points along world forward.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}

	public static class Physics
	{
		/// <summary>
		/// This never hits anything, unlike Unity's Raycast, which tests the scene's colliders.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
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
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
	}

	// plays by the clock: a state runs for its clip's length while the owner is driven by frames
	public sealed class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;
		AnimationClip defaultClip;
		public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip c, string name) { states.RemoveAll(s => s.name == name); states.Add(new AnimationState { clip = c, name = name, wrapMode = c.wrapMode }); }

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
		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		public bool Play(string name)
		{
			var s = this[name];
			if (s == null) return false;
			if (playing != null && playing != s) playing.enabled = false;
			playing = s; s.time = s.speed >= 0f ? 0f : s.length; s.enabled = true;
			return true;
		}
		public void Stop() { if (playing != null) playing.enabled = false; playing = null; }
		public void Rewind() { foreach (var s in states) s.time = 0f; }
		public void Sample() { }
	}
}
