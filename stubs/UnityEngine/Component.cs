// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and Transform (the parent/child tree, local and world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public string tag {
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string GetName() { return !ReferenceEquals(m_GameObject, null) ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) {
			if (!ReferenceEquals(m_GameObject, null)) {
				m_GameObject.name = value;
			} else {
				base.SetName(value);
			}
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (value == m_Enabled) {
					return;
				}
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (!ReferenceEquals(mb, null) && !m_Destroyed && m_GameObject.activeInHierarchy && mb.m_Awoken) {
					if (value) {
						World.SendEnable(mb);
					} else {
						World.SendDisable(mb);
					}
				}
			}
		}

		public bool isActiveAndEnabled {
			get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; }
		}
	}

	// Local values are stored; world values are computed through the parents on demand.
	public class Transform : Component, IEnumerable {
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() {
		}

		#region Tree
		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (parent == m_Parent) {
				return;
			}
			for (Transform t = parent; t != null; t = t.m_Parent) {
				if (t == this) {
					Debug.LogError("Cannot make a transform a child of itself or of its children.");
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null) {
				parent.m_Children.Add(this);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool nowActive = m_GameObject.activeInHierarchy;
			if (wasActive != nowActive) {
				World.SetHierarchyActive(m_GameObject, nowActive);
			}
		}

		/// <summary>
		/// An index outside the children throws the list's ArgumentOutOfRangeException here, unlike
		/// Unity, which throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		public Transform root {
			get {
				Transform t = this;
				while (t.m_Parent != null) {
					t = t.m_Parent;
				}
				return t;
			}
		}

		/// <summary>
		/// Enumerates a copy of the children taken at the call, so a foreach that reparents
		/// children still visits each of them, unlike Unity, whose enumerator reads the live child
		/// list by index.
		/// </summary>
		public IEnumerator GetEnumerator() {
			return new List<Transform>(m_Children).GetEnumerator();
		}
		#endregion

		#region Placement
		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 position {
			get {
				if (m_Parent == null) {
					return m_LocalPosition;
				}
				return m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
			}
			set {
				if (m_Parent == null) {
					m_LocalPosition = value;
					return;
				}
				Vector3 v = Inverse(m_Parent.rotation) * (value - m_Parent.position);
				Vector3 ps = m_Parent.lossyScale;
				m_LocalPosition = new Vector3(Div(v.x, ps.x), Div(v.y, ps.y), Div(v.z, ps.z));
			}
		}

		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// Moves by the given offset along the object's own axes.
		public void Translate(Vector3 translation) {
			position = position + rotation * translation;
		}

		// Degrees, about the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle) {
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f) {
				return Quaternion.identity;
			}
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static float Div(float a, float b) {
			return b == 0f ? 0f : a / b;
		}
		#endregion

		// Copies the local placement of another transform (for clones).
		internal void CopyLocal(Transform from) {
			m_LocalPosition = from.m_LocalPosition;
			m_LocalRotation = from.m_LocalRotation;
			m_LocalScale = from.m_LocalScale;
		}
	}
}
