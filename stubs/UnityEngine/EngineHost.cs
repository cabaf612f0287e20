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
		static readonly List<(float at, Action action)> timers = new List<(float, Action)>();
		static readonly List<(string name, bool additive, AsyncOperation op)> levelLoads = new List<(string, bool, AsyncOperation)>();
		internal static string dataPath, resourcesPath, streamingAssetsPath;

		public static bool QuitRequested { get; internal set; }

		/// <summary>Builds the root objects of the level named, as its scene holds them; set by the host.</summary>
		public static Action<string> LevelLoader;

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

		internal static void Delayed(float t, Action a) { timers.Add((Time.time + t, a)); }

		internal static AsyncOperation LoadLevel(string name, bool additive)
		{
			var op = new AsyncOperation { done = false };
			levelLoads.Add((name, additive, op));
			return op;
		}

		// a load that is not additive first destroys the roots of the previous level, but those kept by DontDestroyOnLoad
		static void LoadLevels()
		{
			while (levelLoads.Count > 0)
			{
				var l = levelLoads[0];
				levelLoads.RemoveAt(0);
				if (!l.additive)
					foreach (var g in Live()) if (g.transform.parentT == null && !g.keepOnLoad) g.DestroyNow();
				LevelLoader?.Invoke(l.name);
				l.op.done = true;
			}
		}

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
			FillFields(c, type, typeof(Component), go, depth, 0);
			return c;
		}

		// as a scene holds it: component/GameObject references get blank children, [Serializable] classes an instance,
		// arrays and lists are empty, strings ""
		static void FillFields(object obj, Type type, Type stop, GameObject owner, int depth, int nesting)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != stop && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(obj) != null) continue;
					var v = Value(f.FieldType, f.Name, owner, depth, nesting);
					if (v != null) f.SetValue(obj, v);
				}
		}

		static object Value(Type ft, string name, GameObject owner, int depth, int nesting)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			bool isGo = ft == typeof(GameObject);
			if (isGo || typeof(Component).IsAssignableFrom(ft))
			{
				if (depth <= 0 || ft.IsAbstract || ft.ContainsGenericParameters) return null;
				var child = new GameObject(name);
				child.transform.SetParent(owner.transform, false);
				return isGo ? child : ft == typeof(Transform) ? child.transform : (object)Fill(child, ft, depth - 1);
			}
			if (Object.SerializedClass(ft) && nesting < 7 && ft.GetConstructor(Type.EmptyTypes) != null)
			{
				var o = Activator.CreateInstance(ft);
				FillFields(o, ft, null, owner, depth, nesting + 1);
				return o;
			}
			return null;
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			foreach (var m in Behaviours())
				if (!m.started && Runs(m)) { m.started = true; Messages.Send(m, "Start"); }
			foreach (var d in timers.FindAll(d => Time.time >= d.at)) { timers.Remove(d); d.action(); }
			foreach (var m in Behaviours()) if (m.started && Runs(m)) Messages.Send(m, "Update");
			RunCoroutines(false);
			foreach (var m in Behaviours()) if (m.started && Runs(m)) Messages.Send(m, "LateUpdate");
			RunCoroutines(true);
			DestroyPending();
			LoadLevels();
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
			timers.Clear();
			levelLoads.Clear();
		}

		public static void Pause(bool pause)
		{
			foreach (var m in Behaviours()) Messages.Send(m, "OnApplicationPause", pause, true);
		}
	}
}
