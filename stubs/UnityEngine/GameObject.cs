// Stand-in for the Unity engine (UnityEngine): GameObject (tag, layer, activity, its component list and the lookups over it).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;
		bool m_ActiveSelf = true;
		// A prefab asset root (EngineHost.Prefab): kept outside the scene, no messages, not found.
		internal bool m_IsPrefab;
		internal bool m_KeepOnLoad;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			World.objects.Add(this);
		}

		/// <summary>
		/// Any string is accepted as a tag, and null becomes Untagged, unlike Unity, which throws
		/// when the tag is not defined in the project.
		/// </summary>
		public string tag {
			get { return m_Tag; }
			set { m_Tag = value ?? "Untagged"; }
		}

		/// <summary>
		/// Any int is stored, unlike Unity, which logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				if (m_Destroyed) {
					return false;
				}
				for (Transform t = m_Transform; t != null; t = t.m_Parent) {
					GameObject go = t.m_GameObject;
					if (!go.m_ActiveSelf) {
						return false;
					}
					if (t.m_Parent == null && go.m_IsPrefab) {
						return false;
					}
				}
				return true;
			}
		}

		// True when the object's root is a prefab asset.
		internal bool IsAsset {
			get { return m_Transform.root.m_GameObject.m_IsPrefab; }
		}

		public void SetActive(bool value) {
			if (value == m_ActiveSelf || m_Destroyed) {
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) {
				World.SetHierarchyActive(this, now);
			}
		}

		// For clones, before any message.
		internal void SetActiveSilently(bool value) {
			m_ActiveSelf = value;
		}

		public bool CompareTag(string tag) {
			return m_Tag == tag;
		}

		#region Components
		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			World.Register(c);
			if (activeInHierarchy) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null)) {
					World.Awaken(mb);
				}
			}
			return c;
		}

		public T GetComponent<T>() {
			for (int i = 0; i < m_Components.Count; i++) {
				if (m_Components[i] is T) {
					return (T)(object)m_Components[i];
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			for (int i = 0; i < m_Components.Count; i++) {
				if (type.IsInstanceOfType(m_Components[i])) {
					return m_Components[i];
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() {
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			if (includeInactive || activeInHierarchy) {
				T c = GetComponent<T>();
				if (c != null) {
					return c;
				}
			}
			List<Transform> children = m_Transform.m_Children;
			for (int i = 0; i < children.Count; i++) {
				T c = children[i].m_GameObject.GetComponentInChildren<T>(includeInactive);
				if (c != null) {
					return c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive) {
			if (includeInactive || activeInHierarchy) {
				for (int i = 0; i < m_Components.Count; i++) {
					if (m_Components[i] is T) {
						found.Add((T)(object)m_Components[i]);
					}
				}
			}
			List<Transform> children = m_Transform.m_Children;
			for (int i = 0; i < children.Count; i++) {
				children[i].m_GameObject.CollectInChildren(found, includeInactive);
			}
		}

		// Searches this object and its parents; only active objects count.
		public T GetComponentInParent<T>() {
			for (Transform t = m_Transform; t != null; t = t.m_Parent) {
				GameObject go = t.m_GameObject;
				if (go.activeInHierarchy) {
					T c = go.GetComponent<T>();
					if (c != null) {
						return c;
					}
				}
			}
			return default(T);
		}
		#endregion

		#region Find
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			List<GameObject> objects = World.objects;
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
		#endregion
	}
}
