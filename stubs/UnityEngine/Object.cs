// Stand-in for Unity's Object/GameObject/Component/Behaviour/MonoBehaviour object model and its attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int ids;
		internal int id = ++ids;
		internal bool dead;
		string nm = "";
		public Object() { if (!(this is Component) && !(this is GameObject)) Engine.others.Add(this); }
		public virtual string name { get { return nm; } set { nm = value; } }
		public int GetInstanceID() { return id; }
		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, null) ? !Alive(b) : ReferenceEquals(b, null) ? !Alive(a) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && dead; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++ids; o.dead = false; Engine.others.Add(o); return o; }
		public static void Destroy(Object o) { Engine.Destroy(o, 0); }
		public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		/// <summary>
		/// Does nothing here, unlike Unity, where the object is kept alive when a new scene is
		/// loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }
		public static Object Instantiate(Object o) { return Engine.Clone(o); }
		public static Object FindObjectOfType(Type t) { var a = FindObjectsOfType(t); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindObjectsOfType(Type t)
		{
			var r = new List<Object>();
			foreach (var g in Engine.AllObjects)
				if (g.activeInHierarchy) { if (t.IsInstanceOfType(g)) r.Add(g); foreach (var c in g.comps) if (t.IsInstanceOfType(c) && !c.dead) r.Add(c); }
			foreach (var o in Engine.others) if (t.IsInstanceOfType(o) && !o.dead) r.Add(o);
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, assetFlag;
		Transform tr;
		/// <summary>
		/// A plain field here, so any string is accepted, while Unity throws when a tag that is not
		/// defined is assigned.
		/// </summary>
		public string tag = "Untagged";
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; Engine.objects.Add(this); tr = (Transform)Engine.Add(this, typeof(Transform), false); }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.p == null || tr.p.go.activeInHierarchy); } }
		internal bool IsAsset { get { return assetFlag || (tr.p != null && tr.p.go.IsAsset); } }
		internal bool live { get { return !dead && activeInHierarchy && !IsAsset; } }
		public void SetActive(bool v) { if (v != self && !dead) Engine.ChangeActive(this, () => self = v); }
		public Component AddComponent(Type t) { return Engine.Add(this, t, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string type) { return AddComponent(Engine.FindType(type)); }
		public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c) && !c.dead) return c; return null; }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { var t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type t) { return comps.FindAll(c => t.IsInstanceOfType(c) && !c.dead).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public Component GetComponentInChildren(Type t) { var a = GetComponentsInChildren(t, false); return a.Length > 0 ? a[0] : null; }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			var r = new List<Component>();
			foreach (var g in Engine.Subtree(this)) if (includeInactive || g.activeInHierarchy) r.AddRange(g.GetComponents(t));
			return r.ToArray();
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public void SendMessage(string m) { Engine.Send(this, m, null, false, true); }
		public void SendMessage(string m, object arg) { Engine.Send(this, m, arg, true, true); }
		public void SendMessage(string m, SendMessageOptions o) { Engine.Send(this, m, null, false, o == SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, object arg, SendMessageOptions o) { Engine.Send(this, m, arg, true, o == SendMessageOptions.RequireReceiver); }
		public static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Engine.AllObjects)
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (rooted && g.tr.p != null)) continue;
				var t = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject creating;
		internal GameObject go;
		internal bool awoken, started;
		public Component() { go = creating; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component[] GetComponents(Type t) { return go.GetComponents(t); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
		public void SendMessage(string m) { go.SendMessage(m); }
		public void SendMessage(string m, object arg) { go.SendMessage(m, arg); }
		public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
		public void SendMessage(string m, object arg, SendMessageOptions o) { go.SendMessage(m, arg, o); }
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled
		{
			get { return en; }
			set { if (en == value) return; en = value; if (go != null && go.live && awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable"); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string m, float t) { Engine.invokes.Add(new Engine.Inv { mb = this, m = m, at = Time.time + t }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.mb == (object)this); }
		public void CancelInvoke(string m) { Engine.invokes.RemoveAll(i => i.mb == (object)this && i.m == m); }
		public bool IsInvoking(string m) { return Engine.invokes.Exists(i => i.mb == (object)this && i.m == m); }
		public Coroutine StartCoroutine(IEnumerator e) { return Engine.StartCo(this, e, null); }
		public Coroutine StartCoroutine(string m) { return StartCoroutine(m, null); }
		public Coroutine StartCoroutine(string m, object arg)
		{
			var e = Engine.CallWith(this, m, arg, arg != null) as IEnumerator;
			return e == null ? null : Engine.StartCo(this, e, m);
		}
		public void StopCoroutine(string m) { Engine.StopCo(c => c.owner == (object)this && c.name == m); }
		public void StopCoroutine(IEnumerator e) { Engine.StopCo(c => c.owner == (object)this && c.e == e); }
		public void StopAllCoroutines() { Engine.StopCo(c => c.owner == (object)this); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal string name;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
		internal List<Coroutine> waiters = new List<Coroutine>();
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
		public RequireComponent(Type t, Type t2, Type t3) { m_Type0 = t; m_Type1 = t2; m_Type2 = t3; }
	}
	/// <summary>
	/// The menu path is dropped here, while in Unity it sets where the script is listed in the
	/// editor's Component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
}
