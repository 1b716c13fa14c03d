// Stand-in for the Unity engine: Transform and RectTransform as plain stored values (no layout is computed).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent and child tree of transforms and works out world position, rotation and scale
	/// from stored local values by walking up the parents, using rotation times a scaled point
	/// rather than the matrices Unity uses, so results agree with Unity only while scales are
	/// uniform. RectTransform computes its rect from anchors, pivot and sizeDelta against the
	/// parent's rect, or the screen size when the parent is not a RectTransform. Reparenting tells
	/// the engine when an object becomes or stops being a root, and when its active-in-hierarchy
	/// state flips.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal void CopyLocalFrom(Transform t)
		{
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
			if (this is RectTransform a && t is RectTransform b) a.CopyRect(b);
		}
		internal void TakeOver(Transform old)
		{
			CopyLocalFrom(old);
			parentValue = old.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			foreach (var c in old.children) { c.parentValue = this; children.Add(c); }
		}

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue) return;
			var pos = position; var rot = rotation;
			bool before = gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this);
			else Engine.Unroot(gameObject);
			parentValue = p;
			if (p != null) p.children.Add(this);
			else Engine.Root(gameObject);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (before != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !before);
		}
		internal void Detach() { if (parentValue != null) parentValue.children.Remove(this); parentValue = null; }

		public void SetSiblingIndex(int index)
		{
			if (parentValue == null) return;
			var list = parentValue.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// <summary>A descendant by name or by "Child/Grandchild" path.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		internal void CopyRect(RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		Vector2 ParentSize { get { return parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height); } }
		public Rect rect
		{
			get
			{
				var ps = ParentSize;
				var size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public enum Edge { Left, Right, Top, Bottom }
		/// <summary>Anchors to one edge of the parent, inset from it, with the given size along that axis.</summary>
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float a = end ? 1 : 0;
			var min = anchorMin; var max = anchorMax; var s = sizeDelta; var pos = anchoredPosition;
			if (axis == 0) { min.x = max.x = a; s.x = size; pos.x = (end ? -1 : 1) * (inset + size * (end ? 1 - pivot.x : pivot.x)); }
			else { min.y = max.y = a; s.y = size; pos.y = (end ? -1 : 1) * (inset + size * (end ? 1 - pivot.y : pivot.y)); }
			anchorMin = min; anchorMax = max; sizeDelta = s; anchoredPosition = pos;
		}
		public enum Axis { Horizontal, Vertical }
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var ps = ParentSize;
			var s = sizeDelta;
			if (axis == Axis.Horizontal) s.x = size - (anchorMax.x - anchorMin.x) * ps.x;
			else s.y = size - (anchorMax.y - anchorMin.y) * ps.y;
			sizeDelta = s;
		}
	}
}
