// Stand-in for the Unity engine: Transform (hierarchy and local/world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return p; }
			set
			{
				if (value == p) return;
				Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
				p?.kids.Remove(this);
				p = value;
				value?.kids.Add(this);
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				Engine.Refresh(gameObject);
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		public Transform root { get { return p == null ? this : p.root; } }
		public Vector3 lossyScale { get { return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return p == null ? localPosition : p.rotation * Vector3.Scale(p.lossyScale, localPosition) + p.position; }
			set
			{
				if (p == null) { localPosition = value; return; }
				Vector3 v = Quaternion.Inverse(p.rotation) * (value - p.position), s = p.lossyScale;
				localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
			}
		}
		public Quaternion rotation
		{
			get { return p == null ? localRotation : p.rotation * localRotation; }
			set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		/// <summary>
		/// Enumerates a copy of the children taken when the loop starts, so reparenting during a
		/// foreach does not change what is visited. Unity's enumerator reads GetChild live by
		/// index, so there it does.
		/// </summary>
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string s in name.Split('/'))
			{
				t = t.kids.Find(k => !k.destroyed && k.gameObject.name == s);
				if (t == null) return null;
			}
			return t;
		}
		internal IEnumerable<Transform> Tree(bool activeOnly = false)
		{
			if (activeOnly && !gameObject.active) yield break;
			yield return this;
			foreach (Transform k in kids.ToArray())
				if (!k.destroyed) foreach (Transform t in k.Tree(activeOnly)) yield return t;
		}
	}
}
