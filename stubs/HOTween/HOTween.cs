// Stand-in for HOTween 1 (Holoville.HOTween): a small tweener of float, Vector2, Vector3 and Color members, run by the engine's frame driver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only six ease types exist in this stub, while HOTween 1 has many more (the Sine, Cubic, Expo
	/// and InOut families among them); an unhandled value here would fall into the elastic formula.
	/// </summary>
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInBack, EaseOutBack, EaseOutElastic }

	public class TweenEvent
	{
		public readonly object[] parms;
		internal TweenEvent(object[] p) { parms = p; }
	}

	public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
	{
		internal string id;
		internal Action onStart, onComplete;

		public T Id(string p_id) { id = p_id; return (T)this; }
		public T OnStart(TweenDelegate.TweenCallback f) { onStart = () => f(); return (T)this; }
		public T OnStart(TweenDelegate.TweenCallbackWParms f, params object[] p) { onStart = () => f(new TweenEvent(p)); return (T)this; }
		public T OnComplete(TweenDelegate.TweenCallback f) { onComplete = () => f(); return (T)this; }
		public T OnComplete(TweenDelegate.TweenCallbackWParms f, params object[] p) { onComplete = () => f(new TweenEvent(p)); return (T)this; }
	}

	public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }

	public class TweenParms : ABSTweenComponentParms<TweenParms>
	{
		internal readonly List<Tweener.Prop> props = new List<Tweener.Prop>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float amplitude = 1.70158f, period, delay;

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative = false)
		{
			props.Add(new Tweener.Prop { name = p_propName, value = p_endVal, relative = p_isRelative });
			return this;
		}
		public TweenParms Ease(EaseType p_easeType, float p_amplitudeOrOvershoot = 1.70158f, float p_period = 0)
		{
			ease = p_easeType; amplitude = p_amplitudeOrOvershoot; period = p_period;
			return this;
		}
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
	}

	public abstract class ABSTweenComponent
	{
		internal string id;
		internal Action onStart, onComplete;
		internal float elapsed;
		internal bool started, complete, killed;

		internal ABSTweenComponent(string id, Action onStart, Action onComplete) { this.id = id; this.onStart = onStart; this.onComplete = onComplete; }

		public bool isComplete { get { return complete; } }
		internal abstract float FullDuration { get; }
		// Moves to local time t (delay included) from an earlier time.
		internal abstract void Goto(float t);

		internal void Start() { started = true; if (onStart != null) onStart(); }
		internal void End() { complete = true; if (onComplete != null) onComplete(); }

		public void Play() { if (!HOTween.tweens.Contains(this)) HOTween.tweens.Add(this); }
		public void Kill() { killed = true; HOTween.tweens.Remove(this); }
		public void Complete() { HOTween.tweens.Remove(this); if (!killed && !complete) Goto(FullDuration); }
	}

	public class Tweener : ABSTweenComponent
	{
		internal class Prop { public string name; public object value, from, to; public bool relative; public MemberInfo member; }

		internal readonly object target;
		readonly TweenParms p;
		readonly float duration;
		readonly bool isFrom;
		bool ready;

		internal Tweener(object target, float duration, TweenParms p, bool isFrom) : base(p.id, p.onStart, p.onComplete)
		{
			this.target = target; this.duration = duration; this.p = p; this.isFrom = isFrom;
			if (isFrom) { Setup(); Apply(0); }
		}

		internal override float FullDuration { get { return p.delay + duration; } }

		internal override void Goto(float t)
		{
			if (killed || complete) return;
			if (target is UnityEngine.Object && (UnityEngine.Object)target == null) { Kill(); return; }
			if (t < p.delay) return;
			if (!ready) Setup();
			if (!started) Start();
			float d = t - p.delay;
			Apply(d >= duration ? 1 : Ease(p.ease, d, duration, p.amplitude, p.period));
			if (d >= duration) End();
		}

		// Reads the start values: a To runs from the current value to the given one, a From the other way.
		void Setup()
		{
			ready = true;
			foreach (Prop pr in p.props)
			{
				pr.member = Member(target.GetType(), pr.name);
				if (pr.member == null) { Debug.LogWarning("HOTween: " + target + " has no member " + pr.name); continue; }
				object cur = Get(pr.member, target), val = pr.value;
				if (cur is float) val = Convert.ToSingle(val);
				if (pr.relative) val = Mix(cur, val, 1, 1);
				pr.from = isFrom ? val : cur;
				pr.to = isFrom ? cur : val;
			}
		}

		void Apply(float e)
		{
			foreach (Prop pr in p.props)
			{
				if (pr.member == null) continue;
				object v = Mix(pr.from, pr.to, 1 - e, e);
				if (pr.member is PropertyInfo) ((PropertyInfo)pr.member).SetValue(target, v); else ((FieldInfo)pr.member).SetValue(target, v);
			}
		}

		static MemberInfo Member(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				MemberInfo m = (MemberInfo)t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? t.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (m != null) return m;
			}
			return null;
		}

		static object Get(MemberInfo m, object o) { return m is PropertyInfo ? ((PropertyInfo)m).GetValue(o) : ((FieldInfo)m).GetValue(o); }

		/// <summary>
		/// Only float, Vector2, Vector3 and Color members are handled in this stub, while HOTween
		/// also tweens int, Quaternion, Rect, string and more. Here any other value goes through
		/// Convert.ToSingle. A Quaternion throws at once. An int member gets a float back from Mix,
		/// and SetValue throws. Inside HOTween.Update the exception is logged and the tween is
		/// killed. A From tween runs Setup and Apply in its constructor, so there the exception
		/// reaches the caller of HOTween.From.
		/// </summary>
		static float[] F(object o)
		{
			if (o is Vector3) { Vector3 v = (Vector3)o; return new[] { v.x, v.y, v.z }; }
			if (o is Vector2) { Vector2 v = (Vector2)o; return new[] { v.x, v.y }; }
			if (o is Color) { Color c = (Color)o; return new[] { c.r, c.g, c.b, c.a }; }
			return new[] { Convert.ToSingle(o) };
		}

		// a * ka + b * kb, component by component, in a's type.
		static object Mix(object a, object b, float ka, float kb)
		{
			float[] x = F(a), y = F(b);
			for (int i = 0; i < x.Length; i++) x[i] = x[i] * ka + y[i] * kb;
			if (a is Vector3) return new Vector3(x[0], x[1], x[2]);
			if (a is Vector2) return new Vector2(x[0], x[1]);
			if (a is Color) return new Color(x[0], x[1], x[2], x[3]);
			return x[0];
		}

		// Share of the change at time t of d (Penner's equations as HOTween uses them).
		static float Ease(EaseType e, float t, float d, float a, float p)
		{
			t /= d;
			switch (e)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return -t * (t - 2);
				case EaseType.EaseInBack: return t * t * ((a + 1) * t - a);
				case EaseType.EaseOutBack: t -= 1; return t * t * ((a + 1) * t + a) + 1;
				default:
					if (t <= 0) return 0;
					if (p == 0) p = d * 0.3f;
					float s = p / 4;
					if (a < 1) a = 1; else s = p / (2 * MathF.PI) * MathF.Asin(1 / a);
					return a * MathF.Pow(2, -10 * t) * MathF.Sin((t * d - s) * 2 * MathF.PI / p) + 1;
			}
		}
	}

	public class Sequence : ABSTweenComponent
	{
		class Item { public float at; public ABSTweenComponent tween; public Action call; public bool called; }

		readonly List<Item> items = new List<Item>();
		float duration;

		public Sequence(SequenceParms p) : base(p.id, p.onStart, p.onComplete) { }

		internal override float FullDuration { get { return duration; } }

		public void Append(ABSTweenComponent tween) { Insert(duration, tween); }
		public void AppendInterval(float p_duration) { duration += p_duration; }
		public void AppendCallback(TweenDelegate.TweenCallback f) { items.Add(new Item { at = duration, call = () => f() }); }

		public void Insert(float p_time, ABSTweenComponent tween)
		{
			HOTween.tweens.Remove(tween);
			items.Add(new Item { at = p_time, tween = tween });
			duration = Mathf.Max(duration, p_time + tween.FullDuration);
		}

		internal override void Goto(float t)
		{
			if (killed || complete) return;
			if (!started) Start();
			foreach (Item i in items.OrderBy(i => i.at).ToList())
			{
				if (i.at > t || killed) break;
				if (i.tween != null) i.tween.Goto(Mathf.Min(t, duration) - i.at);
				else if (!i.called) { i.called = true; i.call(); }
			}
			if (t >= duration && !killed) End();
		}
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		static HOTween()
		{
			Engine.onLateUpdate += Update;
			Engine.onReset += tweens.Clear;
		}

		static void Update()
		{
			foreach (ABSTweenComponent tw in tweens.ToArray())
			{
				if (!tweens.Contains(tw)) continue;
				tw.elapsed += Time.deltaTime;
				try { tw.Goto(tw.elapsed); } catch (Exception e) { Debug.LogException(e); tw.killed = true; }
				if (tw.complete || tw.killed) tweens.Remove(tw);
			}
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return Add(new Tweener(p_target, p_duration, p_parms, false)); }
		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal) { return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal)); }
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms) { return Add(new Tweener(p_target, p_duration, p_parms, true)); }

		static Tweener Add(Tweener t) { tweens.Add(t); return t; }

		// Jump to the end (callbacks run) / stop where they are; by tween target or by id.
		public static void Complete(object p_target) { foreach (ABSTweenComponent t in Find(p_target, null)) t.Complete(); }
		public static void Complete(string p_id) { foreach (ABSTweenComponent t in Find(null, p_id)) t.Complete(); }
		public static void Kill(object p_target) { foreach (ABSTweenComponent t in Find(p_target, null)) t.Kill(); }
		public static void Kill(string p_id) { foreach (ABSTweenComponent t in Find(null, p_id)) t.Kill(); }

		static ABSTweenComponent[] Find(object target, string id)
		{
			return tweens.Where(t => id != null ? t.id == id : t is Tweener && ReferenceEquals(((Tweener)t).target, target)).ToArray();
		}
	}
}
