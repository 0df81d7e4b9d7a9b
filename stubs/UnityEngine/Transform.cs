// Stand-in for the Unity engine's Transform and RectTransform: a parent/child hierarchy with
// local and world position, rotation and scale, as Unity computes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable {
		[NonSerialized] Transform m_Parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			m_Parent = parent;
			if (parent != null) parent.children.Add(this);
			else Engine.roots.Add(gameObject);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !wasActive);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform Find(string name) {
			// Only direct children are matched by exact name; Unity also accepts a slash-separated
			// path such as "a/b" to search deeper.
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position {
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}
		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		internal RectTransform ReplaceWithRect() {
			var rect = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
			GameObject go = gameObject;
			go.components[0] = rect;
			rect.Adopt(go, this);
			return rect;
		}
		internal void Adopt(GameObject go, Transform old) {
			base.Attach(go);
			go.components.RemoveAt(go.components.Count - 1);
			m_Parent = old.m_Parent;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(old)] = this;
			children = old.children;
			foreach (Transform child in children) child.m_Parent = this;
			old.destroyed = true;
		}
		internal void AttachClone(Transform parent) {
			m_Parent = parent;
			if (parent != null) parent.children.Add(this);
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// A plain field here that is not linked to localPosition, and there are no anchors; in
		/// Unity setting anchoredPosition moves the transform relative to its anchors.
		/// </summary>
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
