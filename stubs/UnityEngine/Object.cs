// Stand-in for the Unity engine (UnityEngine): Object, GameObject and Component with life cycle, activation and cloning
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed, destroyPending;
		string objName = "";
		static int nextId;
		readonly int id = ++nextId;

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return (objName ?? "") + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || obj.destroyPending) return;
			if (t > 0f) { EngineHost.Delayed(t, () => Destroy(obj)); return; }
			obj.destroyPending = true;
			EngineHost.pendingDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }
		// the object's root outlives the loads of levels that are not additive
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				// This copies the object member by member, so its arrays and other reference
				// fields stay shared with the original. Unity copies an asset through its
				// serializer.
				var copy = (Object)original.MemberwiseClone();
				copy.destroyPending = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Value is Component c && !(c is Transform)) Remap(c, c.GetType(), map, 0);
			root.Activate(false);
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.selfActive = src.selfActive; go.tag = src.tag;
			map[src] = go; map[src.transform] = go.transform;
			var st = src.transform; var dt = go.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)c.MemberwiseClone();
				nc.ResetClone(go);
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var ch in st.children)
			{
				var cg = CloneTree(ch.gameObject, map);
				cg.transform.parentT = dt; dt.children.Add(cg.transform);
			}
			return go;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// as the engine's serializer copies it: references into the cloned hierarchy point at the clone's own objects,
		// and the serialized fields' [Serializable] classes (and arrays and lists of them) are copied, not shared
		static void Remap(object obj, Type type, Dictionary<Object, Object> map, int nesting)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized && nesting < 7;
					var v = f.GetValue(obj);
					var nv = Copy(v, map, serialized ? nesting + 1 : -1);
					if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
				}
		}

		// nesting < 0: only references to cloned objects are remapped
		static object Copy(object v, Dictionary<Object, Object> map, int nesting)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			var vt = v.GetType();
			if (v is Array a && vt.GetArrayRank() == 1 && Copies(vt.GetElementType(), nesting))
			{
				var na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(Copy(na.GetValue(i), map, nesting), i);
				return na;
			}
			if (v is IList l && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>) && Copies(vt.GetGenericArguments()[0], nesting))
			{
				var nl = (IList)Activator.CreateInstance(vt);
				foreach (var e in l) nl.Add(Copy(e, map, nesting));
				return nl;
			}
			if (nesting < 0 || !SerializedClass(vt)) return v;
			var copy = memberwiseClone.Invoke(v, null);
			Remap(copy, vt, map, nesting);
			return copy;
		}
		static bool Copies(Type t, int nesting) { return typeof(Object).IsAssignableFrom(t) || (nesting >= 0 && SerializedClass(t)); }
		internal static bool SerializedClass(Type t)
		{
			return t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System");
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, isAsset, keepOnLoad;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.ResetClone(this);
			components.Add(transform);
			EngineHost.all.Add(this);
		}

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return !destroyed && !isAsset && selfActive && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (selfActive == value || destroyed) return;
			bool was = activeInHierarchy;
			selfActive = value;
			Activate(was);
		}

		// sends Awake/OnEnable or OnDisable through the subtree when activeInHierarchy changed from `was`
		internal void Activate(bool was)
		{
			bool now = activeInHierarchy;
			if (was == now) return;
			foreach (var c in components.ToArray())
				if (c is Behaviour b && !b.destroyed)
				{
					if (now != activeInHierarchy) break;
					if (!now) { b.SendDisable(true); continue; }
					b.Wake();
					if (b.enabledFlag && !b.destroyed && activeInHierarchy) b.SendEnable();
				}
			foreach (var ch in transform.children.ToArray())
				if (ch.gameObject.selfActive) ch.gameObject.Activate(was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.ResetClone(this);
			components.Add(c);
			if (c is Behaviour b && activeInHierarchy)
			{
				b.Wake();
				if (b.enabledFlag && !b.destroyed && activeInHierarchy) b.SendEnable();
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, false); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }

		void Collect<T>(List<T> l, bool deep, bool inactive)
		{
			if (deep && !inactive && !activeInHierarchy) return;
			foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t);
			if (deep) foreach (var ch in transform.children) ch.gameObject.Collect(l, true, inactive);
		}

		public bool CompareTag(string t) { return tag == t; }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && Messages.Send(mb, methodName, value, true)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var parts = name.TrimStart('/').Split('/');
			bool rootOnly = name.StartsWith("/");
			foreach (var go in EngineHost.Live())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.parentT != null)) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(name.TrimStart('/').Substring(parts[0].Length + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// FindGameObjectWithTag and Camera.main inherit this.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var go in EngineHost.Live()) if (go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (var ch in transform.children.ToArray()) ch.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			if (transform.parentT != null) transform.parentT.children.Remove(transform);
			transform.parentT = null;
			transform.destroyed = true;
			destroyed = true;
			EngineHost.all.Remove(this);
		}
	}

	public class Component : Object
	{
		GameObject go;
		internal virtual void ResetClone(GameObject owner) { go = owner; destroyed = false; destroyPending = false; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go?.name; } set { if (go != null) go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { go.DestroyNow(); return; }
			if (this is Behaviour b) b.SendDestroy();
			destroyed = true;
			go.components.Remove(this);
		}
	}
}
