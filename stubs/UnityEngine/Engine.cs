// Stand-in for the Unity engine: the player loop, script calls, Instantiate/Destroy, and the Host API that drives it.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		public static Action<string> SceneBuilder;
		public static bool Quit;
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> Log = new List<string>();

		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject g in Engine.objs.ToArray()) if (g.transform.parent == null) Engine.DestroyNow(g);
			Engine.objs.Clear(); Engine.invokes.Clear(); Engine.cos.Clear(); Engine.doomed.Clear();
			Engine.keys.Clear(); Engine.keysNext.Clear(); Engine.gui.Clear(); Engine.guiNext.Clear();
			Engine.level = null; Resources.cache.Clear(); PlayerPrefs.from = null; Input.location = new LocationService();
			Time.time = 0; Engine.clock = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Quit = false; OpenedUrls.Clear(); lock (Log) Log.Clear();
			Application.loadedLevelName = "";
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
		}

		public static void Step(float dt = 0.1f)
		{
			// Time moves by the given dt on each step, not by the elapsed real time as in Unity.
			Time.deltaTime = dt; Time.time = (float)Math.Round(Engine.clock += dt, 5); Time.frameCount++;
			Engine.Swap(Engine.keys, Engine.keysNext); Engine.Swap(Engine.gui, Engine.guiNext);
			Engine.inFrame = true;
			try
			{
				foreach (MonoBehaviour m in Engine.Live())
					if (m.on && !m.started && !m.destroyed) { m.started = true; if (Engine.Call(m, "Start") is IEnumerator e) m.StartCoroutine(e); }
				Engine.Each("Update");
				foreach (Engine.Inv i in Engine.invokes.Where(i => i.at <= Time.time + 1e-4f && i.frame < Time.frameCount).OrderBy(i => i.at).ToList())
					if (Engine.invokes.Remove(i) && i.mb) Engine.Call(i.mb, i.name, null, false, true);
				foreach (Coroutine c in Engine.cos.ToList())
				{
					if (!c.done && (!c.mb || !c.mb.go.activeInHierarchy)) c.done = true;
					if (!c.done && c.ready()) Engine.Advance(c);
				}
				Engine.cos.RemoveAll(c => c.done);
				Engine.Each("LateUpdate");
				// OnGUI runs once per step here, while Unity calls it once per GUI event, such as
				// layout and repaint, so several times a frame.
				Engine.Each("OnGUI");
				foreach (var d in Engine.doomed.Where(d => d.Value <= Time.time + 1e-4f).ToList()) { Engine.doomed.Remove(d); Engine.DestroyNow(d.Key); }
			}
			finally { Engine.inFrame = false; }
			if (Engine.level != null) { string l = Engine.level; Engine.level = null; Engine.LoadLevel(l); }
			Engine.keys.Clear(); Engine.gui.Clear();
		}

		public static void Run(float seconds, float dt = 0.1f)
		{
			float end = Time.time + seconds - dt / 2;
			while (Time.time < end && !Quit) Step(dt);
		}

		public static bool RunUntil(Func<bool> done, float seconds = 30f, float dt = 0.1f)
		{
			float end = Time.time + seconds - dt / 2;
			while (!done())
			{
				if (Time.time >= end) return false;
				Step(dt);
				Thread.Sleep(5);
			}
			return true;
		}

		public static GameObject Build(string text)
		{
			List<GameObject> roots = Prefab.Build(text, false).OfType<GameObject>().ToList();
			foreach (GameObject g in roots) Engine.Refresh(g);
			return roots.FirstOrDefault();
		}

		public static void PressKey(KeyCode key) { Engine.keysNext.Add(key); }
		public static void PressGui(string label) { Engine.guiNext.Add(label); }
		public static void Click(GameObject go) { Collider c = go.GetComponent<Collider>(); if (c == null || c.enabled) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
	}

	static class Engine
	{
		internal class Inv { public MonoBehaviour mb; public string name; public float at; public int frame; }
		internal static List<GameObject> objs = new List<GameObject>();
		internal static List<Inv> invokes = new List<Inv>();
		internal static List<Coroutine> cos = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		internal static HashSet<string> gui = new HashSet<string>(), guiNext = new HashSet<string>();
		internal static bool inFrame;
		internal static double clock;
		internal static string level;
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static void Swap<T>(HashSet<T> now, HashSet<T> next) { now.Clear(); now.UnionWith(next); next.Clear(); }
		internal static List<MonoBehaviour> Live() { return objs.ToList().SelectMany(g => g.comps.ToList()).OfType<MonoBehaviour>().ToList(); }
		internal static void Each(string method)
		{
			foreach (MonoBehaviour m in Live()) if (m.on && m.started && !m.destroyed) Call(m, method);
		}

		static MethodInfo Find(Type t, string name, bool arg)
		{
			lock (methods)
			{
				if (methods.TryGetValue((t, name, arg), out MethodInfo mi)) return mi;
				for (Type b = t; b != null && b != typeof(MonoBehaviour) && mi == null; b = b.BaseType)
				{
					var ms = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1);
					mi = ms.OrderBy(m => m.GetParameters().Length == (arg ? 1 : 0) ? 0 : 1).FirstOrDefault();
				}
				return methods[(t, name, arg)] = mi;
			}
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.Write("Exception: " + e.GetType().FullName + ": " + e.Message, e.StackTrace);
		}

		// Calls a script method by name; exceptions are logged and the caller goes on, as in the engine.
		internal static object Call(MonoBehaviour m, string name, object arg = null, bool hasArg = false, bool required = false)
		{
			MethodInfo mi = Find(m.GetType(), name, hasArg);
			if (mi == null)
			{
				if (required) Debug.LogError("Trying to Invoke method: " + m.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			ParameterInfo[] ps = mi.GetParameters();
			object[] a = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return mi.Invoke(m, a); }
			catch (Exception e) { LogException(e); return null; }
		}

		internal static void Send(GameObject g, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			if (g.activeInHierarchy)
				foreach (MonoBehaviour m in g.comps.OfType<MonoBehaviour>().ToList())
					if (!m.destroyed && Find(m.GetType(), name, value != null) != null) { found = true; Call(m, name, value, value != null); }
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static Component Attach(GameObject g, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.comps.Add(c);
			return c;
		}

		// Awake/OnEnable/OnDisable as an object or behaviour turns on or off.
		internal static void Refresh(GameObject g)
		{
			if (g.asset || Prefab.building) return;
			foreach (Transform t in g.transform.Tree().ToList())
				foreach (MonoBehaviour m in t.gameObject.comps.OfType<MonoBehaviour>().ToList())
				{
					if (m.destroyed) continue;
					bool live = m.go.activeInHierarchy;
					if (live && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
					bool on = live && m.enabled && !m.destroyed && m.go.activeInHierarchy;
					if (!live) foreach (Coroutine c in cos) if (c.mb == m) c.done = true;
					if (on == m.on) continue;
					m.on = on;
					Call(m, on ? "OnEnable" : "OnDisable");
				}
		}

		internal static Coroutine StartCo(MonoBehaviour m, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!m.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!"); return null; }
			var c = new Coroutine { mb = m };
			c.stack.Push(routine);
			cos.Add(c);
			Advance(c);
			return c;
		}

		internal static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); c.done = true; return; }
				if (!more) { c.stack.Pop(); if (c.stack.Count == 0) { c.done = true; if (c.parent != null && !c.parent.done) Advance(c.parent); } continue; }
				object y = top.Current;
				int f = Time.frameCount;
				if (y is IEnumerator e2) { c.stack.Push(e2); continue; }
				// Each yield other than the ones named here resumes on the next step, while Unity
				// resumes after WaitForEndOfFrame at the end of the same frame and after
				// WaitForFixedUpdate at the next physics step.
				if (y is WaitForSeconds w) { float at = Time.time + w.t; c.ready = () => Time.time + 1e-4f >= at && Time.frameCount > f; }
				else if (y is WWW www) c.ready = () => www.isDone && Time.frameCount > f;
				else if (y is Coroutine sub) { sub.parent = c; c.ready = () => sub.done; }
				else c.ready = () => Time.frameCount > f;
				return;
			}
		}

		internal static void QueueDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (o is GameObject g)
			{
				List<Transform> tree = g.transform.Tree().ToList();
				List<Component> all = tree.SelectMany(t => t.gameObject.comps).ToList();
				foreach (MonoBehaviour m in all.OfType<MonoBehaviour>()) if (m.on) { m.on = false; Call(m, "OnDisable"); }
				foreach (MonoBehaviour m in all.OfType<MonoBehaviour>()) if (m.awoken) Call(m, "OnDestroy");
				foreach (Component c in all) Kill(c);
				foreach (Transform t in tree) { t.gameObject.destroyed = true; objs.Remove(t.gameObject); }
				g.transform.p?.kids.Remove(g.transform);
				return;
			}
			if (o is MonoBehaviour mb)
			{
				if (mb.on) { mb.on = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			if (o is Component cp) { Kill(cp); cp.go.comps.Remove(cp); }
			o.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour m) { invokes.RemoveAll(i => ReferenceEquals(i.mb, m)); foreach (Coroutine co in cos) if (ReferenceEquals(co.mb, m)) co.done = true; }
			c.destroyed = true;
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame) { level = name; return; }
			foreach (GameObject g in objs.ToArray()) if (g.transform.parent == null && !g.keep) DestroyNow(g);
			Application.loadedLevelName = name;
			// Scenes come from Host.SceneBuilder by name, not from scene files as in Unity; with
			// no builder set, loading a level only empties the scene.
			Host.SceneBuilder?.Invoke(name);
		}

		// Instantiate: deep copy of a hierarchy; links inside the copied tree point at the copies.
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { var o = (Object)MemberwiseCloneOf(original); o.name = original.name + "(Clone)"; return o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map.ToList()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
			Refresh(root);
			return original is Component ? (Object)map[original] : root;
		}
		static readonly MethodInfo mwc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCloneOf(object o) { return mwc.Invoke(o, null); }

		static GameObject Copy(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			var d = new GameObject(s.name, false) { tag = s.tag, active = s.active };
			Transform st = s.transform, dt = d.transform;
			map[s] = d; map[st] = dt;
			dt.p = parent; parent?.kids.Add(dt);
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (Component c in s.comps.Skip(1)) if (!c.destroyed) map[c] = Attach(d, c.GetType());
			foreach (Transform k in st.kids) if (!k.destroyed) Copy(k.gameObject, dt, map);
			return d;
		}

		static readonly object Skip = new object();
		internal static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}
		static void CopyFields(object s, object d, Dictionary<object, object> map)
		{
			for (Type t = s.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f)) continue;
					object v = Map(f.GetValue(s), f.FieldType, map);
					if (v != Skip) f.SetValue(d, v);
				}
		}
		static object Map(object v, Type t, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
			if (t.IsPrimitive || t.IsEnum || v is string || t.Namespace == "UnityEngine" && t.IsValueType) return v;
			if (v is Array a)
			{
				Type et = t.GetElementType();
				Array n = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object x = Map(a.GetValue(i), et, map); if (x == Skip) return Skip; n.SetValue(x, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object x = Map(e, t.GetGenericArguments()[0], map); if (x == Skip) return Skip; n.Add(x); }
				return n;
			}
			if (!t.IsSerializable || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return Skip;
			object r = Prefab.New(t);
			CopyFields(v, r, map);
			return r;
		}
	}
}
