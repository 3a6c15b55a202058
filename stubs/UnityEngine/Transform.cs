// Stand-in for Unity's Transform: hierarchy, local/world position, scale and Z rotation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one, le;

		/// <summary>
		/// Turns points about Z alone; Unity's Transform rotates by a full quaternion, so in this
		/// stub X and Y angles never move or turn a point.
		/// </summary>
		internal static Vector3 RotZ(Vector3 v, float deg)
		{
			if (deg == 0) return v;
			double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}
		static float N(float a) { a %= 360; return a < 0 ? a + 360 : a; }
		static float D(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return new Vector3(N(le.x), N(le.y), N(le.z)); } set { le = value; } }
		public Vector3 eulerAngles
		{
			// World X and Y angles are just the local ones, and only Z adds up through the
			// parents, unlike Unity, which composes the full rotations.
			get { return p == null ? localEulerAngles : new Vector3(N(le.x), N(le.y), N(p.eulerAngles.z + le.z)); }
			set { le = p == null ? value : new Vector3(value.x, value.y, value.z - p.eulerAngles.z); }
		}
		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 right { get { return RotZ(Vector3.right, eulerAngles.z); } }
		public Vector3 up { get { return RotZ(Vector3.up, eulerAngles.z); } }
		public Vector3 TransformPoint(Vector3 v)
		{
			var r = lp + RotZ(Vector3.Scale(ls, v), le.z);
			return p == null ? r : p.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			if (p != null) w = p.InverseTransformPoint(w);
			var r = RotZ(w - lp, -le.z);
			return new Vector3(D(r.x, ls.x), D(r.y, ls.y), D(r.z, ls.z));
		}
		public void Rotate(float x, float y, float z) { le += new Vector3(x, y, z); }

		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public void SetParent(Transform np, bool worldPositionStays = true)
		{
			if (np == p) return;
			Vector3 wp = position, ws = lossyScale, we = eulerAngles;
			Engine.ChangeActive(go, () =>
			{
				if (p != null) p.kids.Remove(this);
				p = np;
				if (np != null) np.kids.Add(this);
			});
			if (!worldPositionStays) return;
			position = wp; eulerAngles = we;
			ls = np == null ? ws : new Vector3(D(ws.x, np.lossyScale.x), D(ws.y, np.lossyScale.y), D(ws.z, np.lossyScale.z));
		}
		public Transform root { get { return p == null ? this : p.root; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int i) { return kids[i]; }
		public bool IsChildOf(Transform t) { return t == this || (p != null && p.IsChildOf(t)); }
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform f = null;
				foreach (var k in t.kids) if (k.go.name == part && !k.dead) { f = k; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
	}
}
