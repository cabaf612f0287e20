// Stand-in for the Unity engine (UnityEngine): Behaviour, MonoBehaviour, the messages found by name, coroutines
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true, awoken, started, live;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (destroyed || gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
				if (value) SendEnable(); else SendDisable(false);
			}
		}

		internal void Wake() { if (awoken) return; awoken = true; Messages.Send(this, "Awake"); }
		internal void SendEnable() { if (live) return; live = true; Messages.Send(this, "OnEnable"); }
		internal void SendDisable(bool deactivating)
		{
			if (deactivating && this is MonoBehaviour mb) mb.StopAllCoroutines();
			if (!live) return;
			live = false;
			Messages.Send(this, "OnDisable");
		}
		internal void SendDestroy()
		{
			if (!awoken) return;
			SendDisable(true);
			Messages.Send(this, "OnDestroy");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();
		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			routines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0) ?? Messages.Find(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float waitUntil;
		int stepFrame = -1;
		internal bool done, endOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal void Stop() { done = true; stack.Clear(); owner.routines.Remove(this); }

		// true when the yielded condition lets the routine go on (in the frame phase given)
		internal bool Ready(bool endPhase)
		{
			if (done) return false;
			if (endOfFrame) return endPhase;
			if (endPhase || stepFrame == Time.frameCount) return false;
			switch (wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= waitUntil;
				case Coroutine c: return c.done;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				default: return true;
			}
		}

		internal void Step()
		{
			wait = null; endOfFrame = false; stepFrame = Time.frameCount;
			while (!done)
			{
				if (stack.Count == 0) { Stop(); return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				if (y is WaitForSeconds ws) waitUntil = Time.time + ws.seconds;
				else if (y is WaitForEndOfFrame) endOfFrame = true;
				return;
			}
		}
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			lock (cache)
			{
				if (cache.TryGetValue(key, out var m)) return m;
				for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
				cache[key] = m;
				return m;
			}
		}

		internal static bool Send(Behaviour b, string name) { return Send(b, name, null, false); }
		internal static bool Send(Behaviour b, string name, object arg, bool hasArg)
		{
			if (!(b is MonoBehaviour mb)) return false;
			MethodInfo m = null;
			if (hasArg) m = Find(b.GetType(), name, 1);
			if (m == null) m = Find(b.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}
	}
}
