// Stand-in for the Unity engine: the Transform hierarchy (local position, rotation and scale; the world
// position through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal void AttachSilently(Transform p)
		{
			parentValue = p;
			p.children.Add(this);
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || p == parentValue) return;
			var pos = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = pos;
			if (!gameObject.isAsset && !gameObject.destroyed) Engine.Reparented(gameObject, wasActive);
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles
		{
			// Unity composes parent and local rotations as quaternions, but this stub adds their
			// Euler angles, which gives the same result only for turns about a single axis.
			get { return (parentValue == null ? localRotation.eulerAngles : parentValue.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = Quaternion.Euler(parentValue == null ? value : value - parentValue.eulerAngles); }
		}

		Vector3 TransformPoint(Vector3 p)
		{
			// Unlike Unity, which also rotates the point, this stub only scales and offsets it, so
			// localRotation never affects position or InverseTransformPoint.
			var local = localPosition + Vector3.Scale(localScale, p);
			return parentValue == null ? local : parentValue.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = (parentValue == null ? p : parentValue.InverseTransformPoint(p)) - localPosition;
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				// プレースホルダーのオブジェクトは、プレハブにあるはずの子を足して答える
				if (t.gameObject.isPlaceholder && t.children.Find(c => c.name == part) == null) Resources.AddPlaceholder(t.gameObject, part, typeof(Transform));
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
	}
}
