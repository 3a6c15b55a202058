// Stand-in for Unity's player loop: frame driver, lifecycle messages, SendMessage, Invoke, coroutines, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> others = new List<Object>();
		internal class Inv { public MonoBehaviour mb; public string m; public float at; }
		internal static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<Coroutine> cos = new List<Coroutine>();
		static readonly List<Component> deferred = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static int loading;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static event Action onReset, onLateUpdate;
		public static IEnumerable<GameObject> AllObjects { get { return objects.Where(g => !g.dead && !g.IsAsset).ToArray(); } }

		public static void Reset()
		{
			foreach (var g in objects) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
			foreach (var o in others) o.dead = true;
			objects.Clear(); others.Clear(); invokes.Clear(); cos.Clear(); deferred.Clear(); doomed.Clear(); loading = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Application.Reset(); Social.Reset(); Resources.Reset(); GUILayout.Reset(); Debug.Reset();
			AudioListener.volume = 1; Screen.orientation = ScreenOrientation.Portrait;
			Raise(onReset);
		}

		public static void Step(float dt = 1f / 60f)
		{
			// Time comes only from the dt passed in. time advances by dt times timeScale and
			// realtimeSinceStartup by dt, with no reading of the wall clock, unlike Unity, where
			// both follow the real clock.
			Time.frameCount++; Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime; Time.realtimeSinceStartup += dt;
			Input.BeginFrame();
			foreach (var b in Behaviours()) if (!b.started && Active(b)) { b.started = true; var e = Call(b, "Start") as IEnumerator; if (e != null) StartCo(b, e, "Start"); }
			var bs = Behaviours();
			foreach (var b in bs) if (b.started && Active(b)) Call(b, "Update");
			foreach (var i in invokes.OrderBy(x => x.at).ToArray())
			{
				if (!invokes.Contains(i) || i.at > Time.time + 1e-5f) continue;
				invokes.Remove(i);
				if (Object.Alive(i.mb)) CallWith(i.mb, i.m, null, false);
			}
			RunCos(false);
			foreach (var b in bs) if (b.started && Active(b)) Call(b, "LateUpdate");
			Raise(onLateUpdate);
			// WaitForEndOfFrame coroutines resume here, before OnGUI, whereas Unity resumes them
			// only after all cameras and GUI have rendered.
			RunCos(true);
			GUILayout.Begin();
			// OnGUI runs once per Step inside a single GUILayout pass, whereas Unity calls it
			// several times a frame, once for each GUI event such as layout and repaint.
			foreach (var b in bs) if (Active(b) && Methods(b.GetType(), "OnGUI").Length > 0) Call(b, "OnGUI");
			GUILayout.End();
			foreach (var d in doomed.ToArray()) if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
		}

		public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Step(1f / 60f); }

		public static void MarkAsset(GameObject g) { ChangeActive(g, () => g.assetFlag = true); }
		public static void BeginLoad() { loading++; }
		public static void EndLoad()
		{
			if (loading > 0 && --loading > 0) return;
			var list = deferred.ToArray(); deferred.Clear();
			foreach (var c in list) Wake(c);
		}

		static void Raise(Action a)
		{
			if (a == null) return;
			foreach (Action h in a.GetInvocationList()) try { h(); } catch (Exception e) { Debug.LogException(e); }
		}
		static List<MonoBehaviour> Behaviours()
		{
			var r = new List<MonoBehaviour>();
			foreach (var g in objects.ToArray()) if (g.live) foreach (var c in g.comps) if (c is MonoBehaviour && !c.dead) r.Add((MonoBehaviour)c);
			return r;
		}
		static bool Active(Behaviour b) { return !b.dead && b.en && b.awoken && b.go.live; }
		internal static List<GameObject> Subtree(GameObject g)
		{
			var r = new List<GameObject> { g };
			for (int i = 0; i < r.Count; i++) foreach (var k in r[i].transform.kids) r.Add(k.go);
			return r;
		}

		// Lifecycle
		internal static Component Add(GameObject g, Type t, bool require)
		{
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent: cannot add " + t); return null; }
			if (require)
				foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
						if (rt != null && !rt.IsAbstract && g.GetComponent(rt) == null) Add(g, rt, true);
			var prev = Component.creating; Component.creating = g;
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); } finally { Component.creating = prev; }
			g.comps.Add(c);
			if (loading > 0) deferred.Add(c); else Wake(c);
			return c;
		}
		static void Wake(Component c)
		{
			if (c is Transform) { c.awoken = true; return; }
			if (c.dead || c.awoken || !c.go.live) return;
			c.awoken = true; Call(c, "Awake");
			if (c is Behaviour && ((Behaviour)c).en && c.go.live && !c.dead) Call(c, "OnEnable");
		}
		internal static void ChangeActive(GameObject g, Action change)
		{
			var list = Subtree(g);
			var before = list.Select(x => x.live).ToArray();
			change();
			for (int i = 0; i < list.Count; i++)
			{
				var x = list[i];
				if (x.live == before[i]) continue;
				foreach (var c in x.comps.ToArray())
				{
					if (x.live)
					{
						if (!c.awoken) { if (loading == 0) Wake(c); else if (!deferred.Contains(c)) deferred.Add(c); }
						else if (c is Behaviour && ((Behaviour)c).en && x.live && !c.dead) Call(c, "OnEnable");
					}
					else if (c.awoken && c is Behaviour && ((Behaviour)c).en && !c.dead) Call(c, "OnDisable");
				}
				if (!x.live) StopCo(co => co.owner.go == x);
			}
		}

		// Destroy
		internal static void Destroy(Object o, float t) { if (Object.Alive(o)) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		/// <summary>
		/// Destroying a Transform component is silently ignored here, while Unity logs an error for
		/// it.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			var g = o as GameObject;
			var comp = o as Component;
			if (g != null)
			{
				var list = Subtree(g);
				foreach (var x in list) { bool live = x.live; foreach (var c in x.comps.ToArray()) Kill(c, live); }
				foreach (var x in list) { x.dead = true; objects.Remove(x); }
				if (g.transform.p != null) g.transform.p.kids.Remove(g.transform);
			}
			else if (comp != null) { if (comp is Transform) return; Kill(comp, comp.go.live); comp.go.comps.Remove(comp); }
			else { o.dead = true; others.Remove(o); }
		}
		static void Kill(Component c, bool live)
		{
			if (c.dead) return;
			if (c.awoken && live && c is Behaviour && ((Behaviour)c).en) Call(c, "OnDisable");
			if (c.awoken) Call(c, "OnDestroy");
			c.dead = true;
			if (c is MonoBehaviour) { StopCo(x => x.owner == (object)c); invokes.RemoveAll(i => i.mb == (object)c); }
		}

		// Messages
		internal static MethodInfo[] Methods(Type t, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!methods.TryGetValue(t, out d)) methods[t] = d = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (d.TryGetValue(name, out r)) return r;
			var l = new List<MethodInfo>();
			for (var b = t; b != null; b = b.BaseType)
				foreach (var m in b.GetMethods(All))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Count(p => !p.IsOptional) <= 1) l.Add(m);
			return d[name] = l.ToArray();
		}
		static object Conv(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (!t.IsInstanceOfType(v) && v is IConvertible && (t.IsPrimitive || t.IsEnum)) return t.IsEnum ? Enum.ToObject(t, v) : Convert.ChangeType(v, t);
			return v;
		}
		static bool Accepts(Type t, object v) { return v == null ? !t.IsValueType || Nullable.GetUnderlyingType(t) != null : t.IsInstanceOfType(v) || (v is IConvertible && t.IsPrimitive && !(v is string)); }
		static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg, out object[] args)
		{
			for (int pass = 0; pass < 3; pass++)
				foreach (var m in ms)
				{
					var ps = m.GetParameters();
					bool zero = ps.All(p => p.IsOptional);
					if (pass == 0 ? hasArg && !zero && Accepts(ps[0].ParameterType, arg) : pass == 1 ? zero : !hasArg && !zero)
					{
						args = ps.Length == 0 ? null : ps.Select((p, i) => i == 0 && !zero ? Conv(arg, p.ParameterType) : p.DefaultValue).ToArray();
						return m;
					}
				}
			args = null;
			return null;
		}
		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
		internal static object Call(object target, string name)
		{
			var ms = Methods(target.GetType(), name);
			foreach (var m in ms) if (m.GetParameters().Length == 0) return Invoke(m, target, null);
			return null;
		}
		internal static object CallWith(Component c, string name, object arg, bool hasArg)
		{
			object[] args;
			var m = Pick(Methods(c.GetType(), name), arg, hasArg, out args);
			if (m == null) { Debug.LogError("Method " + c.GetType().Name + "." + name + " couldn't be called."); return null; }
			return Invoke(m, c, args);
		}
		internal static bool Send(GameObject g, string name, object arg, bool hasArg, bool require)
		{
			bool found = false;
			if (Object.Alive(g))
				foreach (var c in g.comps.ToArray())
				{
					if (c.dead || !(c is MonoBehaviour)) continue;
					object[] args;
					var m = Pick(Methods(c.GetType(), name), arg, hasArg, out args);
					if (m != null) { found = true; Invoke(m, c, args); }
				}
			if (!found && require) Debug.LogError("SendMessage " + name + " has no receiver! (" + (ReferenceEquals(g, null) ? "null" : g.name) + ")");
			return found;
		}
		internal static Type FindType(string n)
		{
			Type t;
			if (types.TryGetValue(n, out t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(n) ?? a.GetType("UnityEngine." + n);
				if (t != null) break;
			}
			if (t == null)
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (a.IsDynamic || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft")) continue;
					try { t = a.GetTypes().FirstOrDefault(x => x.Name == n); } catch (ReflectionTypeLoadException e) { t = e.Types.FirstOrDefault(x => x != null && x.Name == n); }
					if (t != null) break;
				}
			return types[n] = t;
		}

		// Coroutines
		internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e, string name)
		{
			if (owner.go == null || !owner.go.activeInHierarchy || owner.dead)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, e = e, name = name };
			cos.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCo(Predicate<Coroutine> p) { foreach (var c in cos) if (p(c)) c.done = true; }
		static void Advance(Coroutine c)
		{
			object y;
			try
			{
				if (c.done) return;
				if (!c.e.MoveNext()) { Finish(c); return; }
				y = c.e.Current;
			}
			catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
			c.frame = Time.frameCount; c.wait = y;
			if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).s;
			else if (y is IEnumerator) c.wait = y = StartCo(c.owner, (IEnumerator)y, null);
			if (y is Coroutine && !((Coroutine)y).done) ((Coroutine)y).waiters.Add(c);
		}
		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (var w in c.waiters) if (!w.done && w.wait == c) Advance(w);
		}
		static void RunCos(bool endOfFrame)
		{
			foreach (var c in cos.ToArray())
			{
				if (c.done) continue;
				if (!Object.Alive(c.owner)) { c.done = true; continue; }
				if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
				object w = c.wait;
				bool ready = endOfFrame || Time.frameCount > c.frame && (w is WaitForSeconds ? Time.time >= c.until - 1e-5f
					: w is WWW ? ((WWW)w).Wait() : !(w is Coroutine) || ((Coroutine)w).done);
				if (ready) Advance(c);
			}
			cos.RemoveAll(c => c.done);
		}

		// Instantiate
		internal static Object Clone(Object o, bool hold = false)
		{
			if (!Object.Alive(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = o is GameObject ? (GameObject)o : o is Component ? ((Component)o).go : null;
			if (src == null)
			{
				var so = o is Material ? new Material((Material)o) : o.Copy();
				so.name = o.name + "(Clone)";
				if (so is ScriptableObject) { CopyFields(o, so, new Dictionary<Object, Object>(), 0); Call(so, "OnEnable"); }
				if (hold) BeginLoad();
				return so;
			}
			BeginLoad();
			var map = new Dictionary<Object, Object>();
			foreach (var s in Subtree(src))
			{
				var d = new GameObject(s == src ? s.name + "(Clone)" : s.name) { tag = s.tag };
				d.self = s.self;
				map[s] = d; map[s.transform] = d.transform;
				Transform st = s.transform, dt = d.transform;
				dt.lp = st.lp; dt.ls = st.ls; dt.le = st.le;
				if (s != src) { dt.p = (Transform)map[st.p]; dt.p.kids.Add(dt); }
				foreach (var c in s.comps) if (!(c is Transform) && !c.dead) map[c] = Add(d, c.GetType(), false);
			}
			foreach (var kv in map.ToArray()) if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			if (!hold) EndLoad();
			return map[o];
		}
		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
		{
			for (var t = s.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool eng = t.Namespace == "UnityEngine";
				foreach (var f in t.GetFields(All))
					if (!f.IsInitOnly && !f.IsLiteral && (eng || Serialized(f)))
						f.SetValue(d, CopyValue(f.GetValue(s), map, eng, depth));
			}
		}
		internal static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
		}
		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine")
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System")));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, bool shallow, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if (!ReferenceEquals(o, null)) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			var t = v.GetType();
			// Past a nesting depth of seven, plain objects are shared with the source instead of
			// copied, whereas Unity's serializer stops at its own depth limit.
			if (shallow || depth > 7 || v is string || t.IsValueType) return v;
			if (t.IsArray)
			{
				var a = (Array)v; var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, false, depth + 1), i);
				return r;
			}
			if (v is IList)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) r.Add(CopyValue(x, map, false, depth + 1));
				return r;
			}
			var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
