// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (life, identity, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int s_NextId;

		string m_Name;
		internal int m_InstanceId;
		// Set once the object is destroyed; from then on it compares equal to null.
		internal bool m_Destroyed;

		public Object() {
			m_InstanceId = ++s_NextId;
		}

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}

		/// <summary>
		/// A destroyed object still gives and takes its name here, whereas Unity throws
		/// MissingReferenceException on that access.
		/// </summary>
		internal virtual string GetName() { return m_Name ?? ""; }
		internal virtual void SetName(string value) { m_Name = value; }

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public override bool Equals(object other) {
			if (other == null) {
				return m_Destroyed;
			}
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode() {
			return m_InstanceId;
		}

		public override string ToString() {
			if (m_Destroyed) {
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		// A copy of an object that is neither a GameObject nor a Component (a material, a texture).
		internal virtual Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = ++s_NextId;
			return copy;
		}

		#region Destroy
		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			if (IsNull(obj)) {
				return;
			}
			World.pendingDestroy.Add(obj);
		}

		/// <summary>
		/// Any GameObject, root or not, gets the keep flag here with no check, whereas Unity logs a
		/// warning and keeps nothing when the target is not a root GameObject or a component on
		/// one; only roots are tested when a level loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			if (IsNull(target)) {
				return;
			}
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null)) {
				Component c = target as Component;
				if (!ReferenceEquals(c, null)) {
					go = c.gameObject;
				}
			}
			if (!ReferenceEquals(go, null)) {
				go.m_KeepOnLoad = true;
			}
		}
		#endregion

		#region Instantiate
		public static T Instantiate<T>(T original) where T : Object {
			return (T)Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (ReferenceEquals(go, null) && ReferenceEquals(comp, null)) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = !ReferenceEquals(go, null) ? go : comp.gameObject;
			Dictionary<object, object> map = Cloner.CloneHierarchy(source, position, rotation);
			return (Object)map[original];
		}
		#endregion

		#region Find
		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			List<GameObject> objects = World.objects;
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (go.m_Destroyed || !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					return go;
				}
				List<Component> comps = go.m_Components;
				for (int j = 0; j < comps.Count; j++) {
					if (type.IsInstanceOfType(comps[j])) {
						return comps[j];
					}
				}
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			List<GameObject> objects = World.objects;
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (go.m_Destroyed || !go.activeInHierarchy) {
					continue;
				}
				if (go is T) {
					found.Add(go as T);
				}
				List<Component> comps = go.m_Components;
				for (int j = 0; j < comps.Count; j++) {
					T c = comps[j] as T;
					if (!ReferenceEquals(c, null)) {
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}
		#endregion
	}
}
