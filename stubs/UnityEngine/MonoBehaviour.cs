// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, its coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken;
		internal bool m_Started;
		// OnEnable was sent and OnDisable not yet.
		internal bool m_EnableSent;
		internal MessageCache m_Messages;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) {
				return null;
			}
			if (m_Destroyed || !m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Coroutine.all.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = MessageCache.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType) || m.GetParameters().Length != 0) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopCoroutine(IEnumerator routine) {
			if (routine == null) {
				return;
			}
			List<Coroutine> all = Coroutine.all;
			for (int i = 0; i < all.Count; i++) {
				Coroutine co = all[i];
				if (co.m_Owner == this && co.m_Routine == routine && co.m_Parent == null) {
					co.Stop();
				}
			}
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null && routine.m_Owner == this) {
				routine.Stop();
			}
		}

		public void StopAllCoroutines() {
			Coroutine.StopAll(this);
		}
	}

	// A routine run by a MonoBehaviour: it resumes when what it yielded is over.
	public sealed class Coroutine {
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		enum Wait { None, NextFrame, Seconds, EndOfFrame, Routine, Async }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		// Set when this routine runs a nested IEnumerator for another routine.
		internal Coroutine m_Parent;
		Coroutine m_Child;
		internal bool m_Done;
		Wait m_Wait;
		int m_YieldFrame;
		float m_ResumeTime;
		Coroutine m_WaitingOn;
		AsyncOperation m_Async;
		List<Coroutine> m_Waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			m_Owner = owner;
			m_Routine = routine;
		}

		// Runs the routine up to its next yield and records what it waits for.
		internal void Advance() {
			if (m_Done) {
				return;
			}
			m_Wait = Wait.None;
			bool more;
			try {
				more = m_Routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				more = false;
			}
			if (m_Done) {
				return;
			}
			if (!more) {
				Finish();
				return;
			}
			object y = m_Routine.Current;
			m_YieldFrame = Time.s_FrameCount;
			if (y is WaitForSeconds) {
				m_Wait = Wait.Seconds;
				m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			} else if (y is WaitForEndOfFrame) {
				m_Wait = Wait.EndOfFrame;
				World.endOfFrame.Add(this);
			} else if (y is Coroutine) {
				Coroutine other = (Coroutine)y;
				if (other.m_Done) {
					m_Wait = Wait.NextFrame;
				} else {
					m_Wait = Wait.Routine;
					m_WaitingOn = other;
					other.AddWaiter(this);
				}
			} else if (y is IEnumerator) {
				m_Wait = Wait.Routine;
				Coroutine child = new Coroutine(m_Owner, (IEnumerator)y);
				child.m_Parent = this;
				m_Child = child;
				m_WaitingOn = child;
				child.AddWaiter(this);
				all.Add(child);
				child.Advance();
			} else if (y is AsyncOperation) {
				m_Wait = Wait.Async;
				m_Async = (AsyncOperation)y;
			} else {
				m_Wait = Wait.NextFrame;
			}
		}

		void AddWaiter(Coroutine c) {
			if (m_Waiters == null) {
				m_Waiters = new List<Coroutine>();
			}
			m_Waiters.Add(c);
		}

		void Finish() {
			m_Done = true;
			if (m_Waiters != null) {
				List<Coroutine> waiters = m_Waiters;
				m_Waiters = null;
				for (int i = 0; i < waiters.Count; i++) {
					Coroutine w = waiters[i];
					if (!w.m_Done && w.m_WaitingOn == this) {
						w.m_WaitingOn = null;
						w.m_Child = null;
						w.Advance();
					}
				}
			}
		}

		// Ends the routine and the nested routines it runs, without resuming anyone.
		internal void Stop() {
			m_Done = true;
			m_Waiters = null;
			if (m_Child != null) {
				m_Child.Stop();
			}
		}

		internal static void StopAll(MonoBehaviour owner) {
			for (int i = 0; i < all.Count; i++) {
				if (all[i].m_Owner == (object)owner) {
					all[i].Stop();
				}
			}
		}

		// The frame's coroutine step, after Update.
		internal static void RunFrame() {
			Coroutine[] snapshot = all.ToArray();
			int frame = Time.s_FrameCount;
			for (int i = 0; i < snapshot.Length; i++) {
				Coroutine co = snapshot[i];
				if (co.m_Done || co.m_YieldFrame >= frame) {
					continue;
				}
				if (co.m_Wait == Wait.NextFrame
					|| (co.m_Wait == Wait.Seconds && Time.time >= co.m_ResumeTime)
					|| (co.m_Wait == Wait.Async && co.m_Async.isDone)) {
					co.Advance();
				}
			}
			all.RemoveAll(c => c.m_Done);
		}

		internal void ResumeEndOfFrame() {
			if (!m_Done && m_Wait == Wait.EndOfFrame) {
				Advance();
			}
		}
	}

	public sealed class WaitForSeconds {
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) {
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame {
	}

	// The engine messages of a script type, found by name whatever their access, cached per type.
	internal sealed class MessageCache {
		static readonly Dictionary<Type, MessageCache> s_Cache = new Dictionary<Type, MessageCache>();

		internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy;
		internal MethodInfo OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D, OnCollisionEnter2D, OnCollisionStay2D;

		internal static MessageCache Get(Type type) {
			MessageCache m;
			if (!s_Cache.TryGetValue(type, out m)) {
				m = new MessageCache();
				m.Awake = Find(type, "Awake");
				m.OnEnable = Find(type, "OnEnable");
				m.OnDisable = Find(type, "OnDisable");
				m.Start = Find(type, "Start");
				m.Update = Find(type, "Update");
				m.FixedUpdate = Find(type, "FixedUpdate");
				m.LateUpdate = Find(type, "LateUpdate");
				m.OnDestroy = Find(type, "OnDestroy");
				m.OnTriggerEnter2D = Find(type, "OnTriggerEnter2D", typeof(Collider2D));
				m.OnTriggerStay2D = Find(type, "OnTriggerStay2D", typeof(Collider2D));
				m.OnTriggerExit2D = Find(type, "OnTriggerExit2D", typeof(Collider2D));
				m.OnCollisionEnter2D = Find(type, "OnCollisionEnter2D", typeof(Collision2D));
				m.OnCollisionStay2D = Find(type, "OnCollisionStay2D", typeof(Collision2D));
				s_Cache[type] = m;
			}
			return m;
		}

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A method of that name with no parameters, searched from the type down to MonoBehaviour.
		internal static MethodInfo Find(Type type, string name) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(Flags)) {
					if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition) {
						return mi;
					}
				}
			}
			return null;
		}

		// A method of that name taking the given argument (or none).
		static MethodInfo Find(Type type, string name, Type argType) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(Flags)) {
					if (mi.Name != name || mi.IsGenericMethodDefinition) {
						continue;
					}
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))) {
						return mi;
					}
				}
			}
			return null;
		}
	}
}
