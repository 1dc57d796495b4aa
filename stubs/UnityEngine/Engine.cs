// Stand-in for the Unity player loop: scenes, script messages by reflection, coroutines, Invoke, Instantiate and Destroy.
// The host (play, tests) drives it with Step and builds scenes through Build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Scene names in build order (index = Application.loadedLevel).</summary>
		public static List<string> BuildScenes = new List<string>();
		/// <summary>Builds the named scene's objects; false when the scene is not built.</summary>
		public static Func<string, bool> Build;
		/// <summary>While true, new GameObjects are assets (prefabs): never awake, updated or found.</summary>
		public static bool MakingAsset;
		public static bool QuitRequested;
		public static bool Loading { get; private set; }
		public static Action<string> Log = s => Console.Error.WriteLine(s);

		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Component> comps = new List<Component>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Collider> colliders = new List<Collider>();
		static List<Rigidbody> bodies = new List<Rigidbody>();
		static bool dirty;
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static string pendingLevel;
		static float fixedAcc;
		internal static bool inFixed;

		class InvokeEntry { public MonoBehaviour mb; public string name; public float due, repeat; }

		public static void Reset()
		{
			foreach (var go in live.ToArray()) if (go.transform.parent == null) DestroyNow(go, false);
			live.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
			dirty = true; pendingLevel = null; QuitRequested = false; fixedAcc = 0;
			Time.Reset(); Input.Reset(); Physics.Reset(); Resources.Reset();
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
		}

		internal static IEnumerable<GameObject> Live() { return live.ToArray(); }
		public static IEnumerable<GameObject> Objects { get { return live.Where(g => !g.destroyed).ToArray(); } }
		internal static IEnumerable<Component> LiveComponents() { return comps.Where(c => !c.destroyed && c.go.activeInHierarchy).ToArray(); }
		internal static List<Collider> Colliders { get { Refresh(); return colliders; } }
		internal static List<Rigidbody> Bodies { get { Refresh(); return bodies; } }
		static void Refresh()
		{
			if (!dirty) return;
			dirty = false;
			comps.RemoveAll(c => c.destroyed);
			behaviours = comps.OfType<MonoBehaviour>().ToList();
			colliders = comps.OfType<Collider>().ToList();
			bodies = comps.OfType<Rigidbody>().ToList();
		}

		internal static void Register(GameObject go)
		{
			if (go.asset) return;
			live.Add(go);
			foreach (var c in go.components) { comps.Add(c); }
			dirty = true;
		}

		static void SetAsset(GameObject go, bool asset)
		{
			foreach (var t in go.transform.Subtree())
			{
				var g = t.gameObject;
				if (g.asset == asset) continue;
				g.asset = asset;
				if (asset) { live.Remove(g); foreach (var c in g.components) comps.Remove(c); }
				else { live.Add(g); comps.AddRange(g.components); }
				dirty = true;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.go.asset) return;
			comps.Add(c);
			dirty = true;
			if (!Loading && c.go.activeInHierarchy && c is MonoBehaviour mb) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static HashSet<GameObject> ActiveSet(GameObject go)
		{
			var s = new HashSet<GameObject>();
			foreach (var t in go.transform.Subtree()) if (t.gameObject.activeInHierarchy) s.Add(t.gameObject);
			return s;
		}

		internal static void ActivityChanged(GameObject go, HashSet<GameObject> before)
		{
			if (Loading || go.asset) return;
			foreach (var t in go.transform.Subtree().ToArray())
			{
				var g = t.gameObject;
				bool now = g.activeInHierarchy, was = before.Contains(g);
				if (now == was) continue;
				foreach (var c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (now) Wake(mb);
					else
					{
						if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
						StopCoroutines(mb, r => true);
					}
				}
			}
		}

		internal static void ParentChanged(Transform t, HashSet<GameObject> before)
		{
			bool asset = t._parent != null && t._parent.gameObject.asset;
			if (t.gameObject.asset != asset) SetAsset(t.gameObject, asset);
			ActivityChanged(t.gameObject, before);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (Loading || !(b is MonoBehaviour mb) || !mb.awoken || !b.go.activeInHierarchy) return;
			Call(mb, b.enabled ? "OnEnable" : "OnDisable");
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var ty = t; ty != null && m == null; ty = ty.BaseType)
				foreach (var mi in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
			if (m == null && args == 1) m = FindMethod(t, name, 0);
			return methods[key] = m;
		}

		internal static object Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return null;
			try
			{
				var ps = m.GetParameters();
				var r = m.Invoke(mb, ps.Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, e);
				return r;
			}
			catch (TargetInvocationException ex) { Report(mb, name, ex.InnerException); }
			catch (ArgumentException ex) { Report(mb, name, ex); }
			return null;
		}

		internal static void Report(Object o, string where, Exception ex)
		{
			Log("Exception in " + o.GetType().Name + "." + where + " (" + o.name + "): " + ex.GetType().Name + ": " + ex.Message
				+ "\n" + string.Join("\n", (ex.StackTrace ?? "").Split('\n').Take(4)));
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg)
		{
			if (go.destroyed) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, arg, hasArg);
		}

		/// <summary>Sends a message to every live, active script (host use).</summary>
		public static void Broadcast(string name, object arg = null, bool hasArg = false)
		{
			Refresh();
			foreach (var mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, name, arg, hasArg);
		}

		static void CallAll(string name)
		{
			Refresh();
			foreach (var mb in behaviours.ToArray())
				if (!mb.destroyed && mb.enabled && mb.started && mb.go.activeInHierarchy) Call(mb, name);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				Refresh();
				var todo = behaviours.Where(mb => !mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy).ToArray();
				if (todo.Length == 0) return;
				foreach (var mb in todo)
				{
					if (mb.started || mb.destroyed) continue;
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		// ---- frame ----
		public static void Step(float dt)
		{
			Time.BeginFrame(dt);
			Input.BeginFrame();
			RunStarts();
			fixedAcc += Time.deltaTime;
			while (fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAcc -= Time.fixedDeltaTime;
				inFixed = true;
				CallAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				inFixed = false;
			}
			CallAll("Update");
			foreach (var a in LiveComponents().OfType<Animator>()) a.Tick();
			RunInvokes();
			RunCoroutines(false);
			CallAll("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			Input.EndFrame();
			PlayerPrefs.Flush();
			if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadNow(l); }
		}

		// ---- scenes ----
		internal static void RequestLevel(string name) { pendingLevel = name; }

		/// <summary>Unloads the current scene (keeping DontDestroyOnLoad objects) and builds the named one.</summary>
		public static bool LoadNow(string name)
		{
			// The current scene is destroyed before Build is asked, so a name missing from
			// BuildScenes still empties the scene, sets loadedLevel to -1 and returns false when
			// Build refuses it; Unity refuses to load a scene that is not in the build and leaves
			// the current scene in place.
			foreach (var go in live.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go, true);
			Application.loadedLevelName = name;
			Application.loadedLevel = BuildScenes.IndexOf(name);
			Loading = true;
			bool built;
			var before = new HashSet<GameObject>(live);
			try { built = Build != null && Build(name); }
			finally { Loading = false; }
			foreach (var go in live.ToArray())
				if (!before.Contains(go) && go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && !mb.destroyed && !mb.awoken && go.activeInHierarchy) Wake(mb);
			if (built) Broadcast("OnLevelWasLoaded", Application.loadedLevel, true);
			return built;
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == (object)mb && (name == null || i.name == name)); }
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (i.mb.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.due) continue;
				if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
				// A name with no matching method is skipped silently here, while Unity's Invoke
				// logs an error that the method couldn't be called.
				Call(i.mb, i.name);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			var c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			if (!mb.go.activeInHierarchy) { Log("Coroutine couldn't be started because " + mb.name + " is inactive"); c.done = true; return c; }
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var c in routines.Where(r => r.owner == (object)mb && which(r)).ToArray()) { c.done = true; routines.Remove(c); }
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Report(c.owner, "coroutine", ex); more = false; c.stack.Clear(); }
				if (!more)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; routines.Remove(c); return; }
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			var y = c.wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= c.until;
			if (y is Coroutine other) return other.done;
			if (y is WWW www) return www.isDone;
			return Time.frameCount > c.frame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; routines.Remove(c); continue; }
				if (!c.owner.go.activeInHierarchy || !Ready(c, endOfFrame)) continue;
				Advance(c);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
		}

		internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }
		static void DestroyNow(Object obj, bool messages)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is Transform tr) obj = tr.gameObject;
			if (obj is GameObject go)
			{
				var nodes = go.transform.Subtree().Select(t => t.gameObject).ToArray();
				if (messages)
					foreach (var g in nodes)
						foreach (var c in g.components.ToArray())
							if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
							{
								if (mb.enabled && g.activeInHierarchy) Call(mb, "OnDisable");
								Call(mb, "OnDestroy");
							}
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				foreach (var g in nodes)
				{
					foreach (var c in g.components) Forget(c);
					g.destroyed = true;
					live.Remove(g);
				}
				dirty = true;
				return;
			}
			if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb && mb.awoken && messages)
				{
					if (mb.enabled && mb.go.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				Forget(comp);
				comp.go.components.Remove(comp);
				dirty = true;
				return;
			}
			obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb) { StopCoroutines(mb, r => true); CancelInvoke(mb, null); }
		}

		// ---- instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component oc)
			{
				var map0 = new Dictionary<Object, Object>();
				CloneTree(oc.gameObject, map0, pos, rot);
				return map0[oc];
			}
			if (original is GameObject og)
			{
				var map = new Dictionary<Object, Object>();
				return CloneTree(og, map, pos, rot);
			}
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>(), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Vector3? pos, Quaternion? rot)
		{
			var wasLoading = Loading;
			Loading = true;
			GameObject root;
			try
			{
				root = CloneNode(src, null, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component sc) CopyFields(sc, (Object)pair.Value, map, false);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = pos ?? src.transform.position;
				root.transform.localRotation = rot ?? src.transform.rotation;
				root.transform.localScale = src.transform.lossyScale;
			}
			finally { Loading = wasLoading; }
			if (!Loading && !root.asset)
				foreach (var t in root.transform.Subtree().ToArray())
					if (t.gameObject.activeInHierarchy)
						foreach (var c in t.gameObject.components.ToArray())
							if (c is MonoBehaviour mb && !mb.destroyed && !mb.awoken && t.gameObject.activeInHierarchy) Wake(mb);
			return root;
		}

		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag; g.layer = src.layer; g.active = src.active;
			if (parent != null) { g.transform._parent = parent; parent.children.Add(g.transform); }
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				if (!g.asset) { comps.Add(n); dirty = true; }
				map[c] = n;
			}
			foreach (var ch in src.transform.children) CloneNode(ch.gameObject, g.transform, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var f)) return f;
			var list = new List<FieldInfo>();
			for (var ty = t; ty != null && ty != typeof(Component) && ty != typeof(Object) && ty != typeof(object); ty = ty.BaseType)
				foreach (var fi in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (fi.IsLiteral || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
					if (fi.Name == "awoken" || fi.Name == "started") continue;
					bool engineType = ty.Assembly == typeof(Engine).Assembly || ty.Assembly.GetName().Name == "Plugins";
					if (!engineType && !(fi.IsPublic && !fi.IsNotSerialized || fi.IsDefined(typeof(SerializeField), false))) continue;
					if (!engineType && !Serializable(fi.FieldType)) continue;
					list.Add(fi);
				}
			return fieldCache[t] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all)
		{
			foreach (var f in Fields(src.GetType()))
			{
				if (f.DeclaringType == typeof(GameObject)) continue;
				f.SetValue(dst, Remap(f.GetValue(src), map, 0));
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is string || v is Delegate || v.GetType().IsValueType) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) n.Add(Remap(x, map, depth + 1));
				return n;
			}
			var t = v.GetType();
			if (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly.GetName().Name == "Plugins")
			{
				var n = Activator.CreateInstance(t, true);
				for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
					foreach (var fi in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!fi.IsLiteral) fi.SetValue(n, Remap(fi.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}
}
