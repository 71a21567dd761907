// Stand-in for the Unity engine (UnityEngine): the stand-in's own world (not Unity API): registries, messages, the frame, destroy, level loads, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class World {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
		internal static readonly List<LevelLoad> pendingLoads = new List<LevelLoad>();

		internal sealed class LevelLoad {
			internal readonly string name;
			internal readonly bool additive;
			internal readonly AsyncOperation op;

			internal LevelLoad(string name, bool additive, AsyncOperation op) {
				this.name = name;
				this.additive = additive;
				this.op = op;
			}
		}

		internal static void Register(Component c) {
			if (c is MonoBehaviour) {
				behaviours.Add((MonoBehaviour)c);
			} else if (c is Rigidbody2D) {
				bodies.Add((Rigidbody2D)c);
			} else if (c is Camera) {
				cameras.Add((Camera)c);
			}
		}

		#region Messages
		// Calls a message; an exception is logged and the frame goes on, as in the engine.
		internal static object Call(MonoBehaviour mb, MethodInfo m) {
			if (m == null) {
				return null;
			}
			try {
				return m.Invoke(mb, null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return null;
		}

		// A message that may take the argument (a contact) or not.
		static void CallWith(MonoBehaviour mb, MethodInfo m, object arg) {
			if (m == null) {
				return;
			}
			try {
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		static MessageCache Messages(MonoBehaviour mb) {
			if (mb.m_Messages == null) {
				mb.m_Messages = MessageCache.Get(mb.GetType());
			}
			return mb.m_Messages;
		}

		// Awake once, then OnEnable if the behaviour is enabled and its object still active.
		internal static void Awaken(MonoBehaviour mb) {
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				Call(mb, Messages(mb).Awake);
			}
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) {
				SendEnable(mb);
			}
		}

		internal static void SendEnable(MonoBehaviour mb) {
			if (!mb.m_EnableSent) {
				mb.m_EnableSent = true;
				Call(mb, Messages(mb).OnEnable);
			}
		}

		internal static void SendDisable(MonoBehaviour mb) {
			if (mb.m_EnableSent) {
				mb.m_EnableSent = false;
				Call(mb, Messages(mb).OnDisable);
			}
		}

		// The object became active or inactive in the hierarchy; so did its children that are active themselves.
		internal static void SetHierarchyActive(GameObject go, bool active) {
			if (go.IsAsset) {
				return;
			}
			Component[] comps = go.m_Components.ToArray();
			for (int i = 0; i < comps.Length; i++) {
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.m_Destroyed) {
					continue;
				}
				if (active) {
					if (go.activeInHierarchy) {
						Awaken(mb);
					}
				} else {
					SendDisable(mb);
					Coroutine.StopAll(mb);
				}
			}
			Transform[] children = go.transform.m_Children.ToArray();
			for (int i = 0; i < children.Length; i++) {
				GameObject child = children[i].m_GameObject;
				if (child.activeSelf && !child.m_Destroyed) {
					SetHierarchyActive(child, active);
				}
			}
		}

		// Sends a contact message to the scripts of the collider's object and, if it has no body, of the nearest parent with one.
		internal static void SendContact(Collider2D self, object arg, Func<MessageCache, MethodInfo> pick) {
			GameObject go = self.gameObject;
			SendToScripts(go, arg, pick);
			if (go.GetComponent<Rigidbody2D>() == null) {
				for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent) {
					if (t.m_GameObject.GetComponent<Rigidbody2D>() != null) {
						SendToScripts(t.m_GameObject, arg, pick);
						break;
					}
				}
			}
		}

		// Disabled scripts get contact messages too, as in the engine.
		static void SendToScripts(GameObject go, object arg, Func<MessageCache, MethodInfo> pick) {
			if (go.m_Destroyed || !go.activeInHierarchy) {
				return;
			}
			Component[] comps = go.m_Components.ToArray();
			for (int i = 0; i < comps.Length; i++) {
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if (!ReferenceEquals(mb, null) && !mb.m_Destroyed && mb.m_Awoken) {
					CallWith(mb, pick(Messages(mb)), arg);
				}
			}
		}
		#endregion

		#region Frame
		internal static void Frame(float step) {
			Input.BeginFrame();
			Time.Advance(step);
			MonoBehaviour[] snapshot = behaviours.ToArray();

			for (int i = 0; i < snapshot.Length; i++) {
				MonoBehaviour mb = snapshot[i];
				if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled) {
					mb.m_Started = true;
					IEnumerator routine = Call(mb, Messages(mb).Start) as IEnumerator;
					if (routine != null && mb.isActiveAndEnabled) {
						mb.StartCoroutine(routine);
					}
				}
			}

			// Fixed steps pause with time, as in the engine.
			if (Time.deltaTime > 0f) {
				// FixedUpdate and the body steps run exactly once per frame here, using the
				// frame's scaled delta, whereas Unity runs its fixed step zero or more times per
				// frame at Time.fixedDeltaTime intervals.
				RunMessage(snapshot, m => m.FixedUpdate);
				Rigidbody2D[] bs = bodies.ToArray();
				for (int i = 0; i < bs.Length; i++) {
					if (!bs[i].m_Destroyed && bs[i].m_GameObject.activeInHierarchy) {
						bs[i].Step(Time.deltaTime);
					}
				}
			}

			RunMessage(snapshot, m => m.Update);
			Coroutine.RunFrame();
			EngineHost.RaiseFrameUpdate();
			RunMessage(snapshot, m => m.LateUpdate);

			Coroutine[] eof = endOfFrame.ToArray();
			endOfFrame.Clear();
			for (int i = 0; i < eof.Length; i++) {
				eof[i].ResumeEndOfFrame();
			}

			ProcessDestroys();
			ProcessLoads();
		}

		static void RunMessage(MonoBehaviour[] snapshot, Func<MessageCache, MethodInfo> pick) {
			for (int i = 0; i < snapshot.Length; i++) {
				MonoBehaviour mb = snapshot[i];
				if (mb.m_Started && mb.isActiveAndEnabled) {
					MethodInfo m = pick(Messages(mb));
					if (m != null) {
						Call(mb, m);
					}
				}
			}
		}
		#endregion

		#region Destroy and levels
		internal static void ProcessDestroys() {
			if (pendingDestroy.Count == 0) {
				return;
			}
			while (pendingDestroy.Count > 0) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				for (int i = 0; i < list.Length; i++) {
					DestroyNow(list[i]);
				}
			}
			Compact();
		}

		static void Compact() {
			objects.RemoveAll(o => o.m_Destroyed);
			behaviours.RemoveAll(o => o.m_Destroyed);
			bodies.RemoveAll(o => o.m_Destroyed);
			cameras.RemoveAll(o => o.m_Destroyed);
		}

		static void DestroyNow(Object o) {
			if (o.m_Destroyed) {
				return;
			}
			if (o is GameObject) {
				DestroyGameObject((GameObject)o);
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (o is Component) {
				DestroyComponent((Component)o);
			} else {
				o.m_Destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject go) {
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			for (int i = 0; i < all.Count; i++) {
				foreach (Component c in all[i].m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null)) {
						SendDisable(mb);
					}
				}
			}
			for (int i = 0; i < all.Count; i++) {
				foreach (Component c in all[i].m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null)) {
						Coroutine.StopAll(mb);
						if (mb.m_Awoken && !mb.m_Destroyed) {
							Call(mb, Messages(mb).OnDestroy);
						}
					}
				}
			}
			Transform t = go.transform;
			if (!ReferenceEquals(t.m_Parent, null)) {
				t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
			}
			for (int i = 0; i < all.Count; i++) {
				all[i].m_Destroyed = true;
				foreach (Component c in all[i].m_Components) {
					c.m_Destroyed = true;
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> all) {
			all.Add(go);
			foreach (Transform child in go.transform.m_Children) {
				Collect(child.m_GameObject, all);
			}
		}

		static void DestroyComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null)) {
				SendDisable(mb);
				Coroutine.StopAll(mb);
				if (mb.m_Awoken) {
					Call(mb, Messages(mb).OnDestroy);
				}
			}
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		static void ProcessLoads() {
			while (pendingLoads.Count > 0) {
				LevelLoad load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if (!load.additive) {
					GameObject[] all = objects.ToArray();
					for (int i = 0; i < all.Length; i++) {
						GameObject go = all[i];
						if (!go.m_Destroyed && ReferenceEquals(go.transform.m_Parent, null) && !go.m_IsPrefab && !go.m_KeepOnLoad) {
							DestroyGameObject(go);
						}
					}
					Compact();
					ProcessDestroys();
					Application.s_LoadedLevelName = load.name;
				}
				Action setup;
				if (load.name != null && EngineHost.s_Scenes.TryGetValue(load.name, out setup)) {
					try {
						setup();
					} catch (Exception e) {
						Debug.LogError(e);
					}
				}
				if (load.op != null) {
					load.op.Complete();
				}
			}
		}

		// Drops every object at once, without messages.
		internal static void Clear() {
			foreach (GameObject go in objects) {
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) {
					c.m_Destroyed = true;
				}
			}
			objects.Clear();
			behaviours.Clear();
			bodies.Clear();
			cameras.Clear();
			pendingDestroy.Clear();
			endOfFrame.Clear();
			pendingLoads.Clear();
			Coroutine.all.Clear();
		}
		#endregion
	}

	// Instantiate's copy of a hierarchy: new objects and components, fields copied with references into the hierarchy remapped.
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly s_StandIn = typeof(Object).Assembly;

		internal static Dictionary<object, object> CloneHierarchy(GameObject source, Vector3? position, Quaternion? rotation) {
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			// The clones' scripts take their messages in the order the originals were made.
			List<KeyValuePair<Component, Component>> scripts = pairs.FindAll(p => p.Value is MonoBehaviour);
			scripts.Sort((a, b) => a.Key.m_InstanceId.CompareTo(b.Key.m_InstanceId));
			foreach (KeyValuePair<Component, Component> p in scripts) {
				World.behaviours.Remove((MonoBehaviour)p.Value);
				World.behaviours.Add((MonoBehaviour)p.Value);
			}
			foreach (KeyValuePair<Component, Component> p in pairs) {
				CopyFields(p.Key, p.Value, map);
			}
			// The clone is a root: at the given place, else where the original is in the world.
			root.transform.localPosition = position.HasValue ? position.Value : source.transform.position;
			root.transform.localRotation = rotation.HasValue ? rotation.Value : source.transform.rotation;
			if (root.activeInHierarchy) {
				World.SetHierarchyActive(root, true);
			}
			return map;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActiveSilently(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			if (parent != null) {
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (Component c in src.m_Components) {
				if (c is Transform) {
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				World.Register(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.m_Children) {
				CopyTree(child.m_GameObject, go.transform, map, pairs);
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			if (src is Behaviour) {
				((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
			}
			CopyObjectFields(src, dst, map);
		}

		static void CopyObjectFields(object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(src.GetType())) {
				object value;
				if (TryCopy(f.GetValue(src), f.FieldType, map, out value)) {
					f.SetValue(dst, value);
				}
			}
		}

		// The fields a clone takes: the stand-ins' own fields all, the scripts' as the engine saves them
		// (public or [SerializeField]); never the engine objects' bookkeeping, readonly or [NonSerialized] ones.
		static FieldInfo[] Fields(Type type) {
			FieldInfo[] result;
			if (s_Fields.TryGetValue(type, out result)) {
				return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
				&& t != typeof(Component) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if (t.Assembly != s_StandIn && !f.IsPublic && !HasSerializeField(f)) {
						continue;
					}
					list.Add(f);
				}
			}
			result = list.ToArray();
			s_Fields[type] = result;
			return result;
		}

		static bool HasSerializeField(FieldInfo f) {
			foreach (object a in f.GetCustomAttributes(false)) {
				if (a.GetType().Name == "SerializeField") {
					return true;
				}
			}
			return false;
		}

		// Whether the engine would copy a value of this declared type.
		static bool Copyable(Type t) {
			if (typeof(Delegate).IsAssignableFrom(t)) {
				return false;
			}
			// Every value type counts as copyable here, including a custom struct without
			// [Serializable], which Unity's serializer skips.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			if (t.IsArray) {
				// A jagged array qualifies here because its element type is itself a one-rank
				// array, whereas Unity's serializer does not serialize nested containers.
				return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				// A list of lists qualifies here in the same way, unlike Unity's serializer, which
				// skips nested containers.
				return Copyable(t.GetGenericArguments()[0]);
			}
			return IsPlainSerializable(t);
		}

		static bool IsPlainSerializable(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool TryCopy(object value, Type declared, Dictionary<object, object> map, out object result) {
			result = value;
			if (!Copyable(declared)) {
				return false;
			}
			// A null field of a plain [Serializable] class stays null in the clone, whereas
			// Unity's serializer gives such a field a new default object.
			if (value == null || declared.IsValueType || value is string) {
				return true;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped)) {
				result = mapped;
				return true;
			}
			if (value is Object) {
				return true;
			}
			if (value is Array) {
				Array a = (Array)value;
				Type et = declared.GetElementType();
				Array copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) {
					object e;
					TryCopy(a.GetValue(i), et, map, out e);
					copy.SetValue(e, i);
				}
				result = copy;
				return true;
			}
			if (value is IList && declared.IsGenericType) {
				IList src = (IList)value;
				Type et = declared.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(declared);
				foreach (object item in src) {
					object e;
					TryCopy(item, et, map, out e);
					copy.Add(e);
				}
				result = copy;
				return true;
			}
			// A plain [Serializable] object: a deep copy.
			Type rt = value.GetType();
			if (!IsPlainSerializable(rt)) {
				return false;
			}
			object obj = rt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(rt, true)
				: RuntimeHelpers.GetUninitializedObject(rt);
			// Recording the copy in the map makes two fields that share one plain object share its
			// copy in the clone too, whereas Unity's serializer stores custom classes inline, so
			// each field gets its own separate copy.
			map[value] = obj;
			CopyObjectFields(value, obj, map);
			result = obj;
			return true;
		}
	}
}
