// Stand-in for the Unity engine (UnityEngine): the frame driver and scene-like object builder the host calls
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal class Invocation { public object target; public string method; public Action action; public float at, repeat; }
		internal static string dataPath, resourcesPath, streamingAssetsPath;

		public static bool QuitRequested { get; internal set; }

		public static void Configure(string dataPath, string resourcesPath, string streamingAssetsPath)
		{
			EngineHost.dataPath = dataPath; EngineHost.resourcesPath = resourcesPath; EngineHost.streamingAssetsPath = streamingAssetsPath;
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.Directory.CreateDirectory(Application.temporaryCachePath);
		}

		internal static List<GameObject> Live()
		{
			var l = new List<GameObject>(all.Count);
			foreach (var g in all) if (!g.destroyed && !g.isAsset) l.Add(g);
			return l;
		}
		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (var g in Live()) if (g.activeInHierarchy) foreach (var c in g.components) if (c is MonoBehaviour m && !m.destroyed) l.Add(m);
			return l;
		}
		static bool Runs(MonoBehaviour m) { return !m.destroyed && m.enabledFlag && m.gameObject.activeInHierarchy; }

		internal static void Delayed(float t, Action a) { invokes.Add(new Invocation { action = a, at = Time.time + t }); }

		public static GameObject Build(Type componentType, string name, int depth = 3)
		{
			var go = new GameObject(name);
			go.selfActive = false;
			Fill(go, componentType, depth);
			go.SetActive(true);
			return go;
		}

		static Component Fill(GameObject go, Type type, int depth)
		{
			var c = go.AddComponent(type);
			if (depth <= 0) return c;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null) continue;
					var ft = f.FieldType;
					bool isGo = ft == typeof(GameObject);
					if (!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.ContainsGenericParameters)) continue;
					var child = new GameObject(f.Name);
					child.transform.SetParent(go.transform, false);
					f.SetValue(c, isGo ? child : ft == typeof(Transform) ? child.transform : Fill(child, ft, depth - 1));
				}
			return c;
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			foreach (var m in Behaviours())
				if (!m.started && Runs(m)) { m.started = true; Messages.Send(m, "Start"); }
			foreach (var i in invokes.ToArray())
			{
				if (Time.time < i.at || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
				if (i.action != null) { try { i.action(); } catch (Exception e) { Debug.LogException(e); } }
				else if (i.target is MonoBehaviour mb && mb && mb.gameObject.activeInHierarchy) Messages.Send(mb, i.method);
			}
			foreach (var m in Behaviours()) if (m.started && Runs(m)) Messages.Send(m, "Update");
			RunCoroutines(false);
			foreach (var m in Behaviours()) if (m.started && Runs(m)) Messages.Send(m, "LateUpdate");
			RunCoroutines(true);
			DestroyPending();
		}

		static void RunCoroutines(bool endPhase)
		{
			foreach (var m in Behaviours())
				foreach (var co in m.routines.ToArray())
					if (!m.destroyed && co.Ready(endPhase)) co.Step();
		}

		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				var l = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in l) if (o) o.DestroyNow();
			}
		}

		public static void Quit()
		{
			foreach (var m in Behaviours()) Messages.Send(m, "OnApplicationQuit");
			foreach (var g in Live()) if (g.transform.parent == null) g.DestroyNow();
			pendingDestroy.Clear();
			invokes.Clear();
		}

		public static void Pause(bool pause)
		{
			foreach (var m in Behaviours()) Messages.Send(m, "OnApplicationPause", pause, true);
		}
	}
}
