// Stand-in for the Unity engine (UnityEngine): 2D physics (Rigidbody2D motion, colliders and their bounds, contacts, layers). No collision solving.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics2D {
		internal static Vector2 gravity = new Vector2(0f, -9.81f);

		static readonly HashSet<long> s_Ignored = new HashSet<long>();

		static long Key(int a, int b) {
			return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (ignore) {
				s_Ignored.Add(Key(layer1, layer2));
			} else {
				s_Ignored.Remove(Key(layer1, layer2));
			}
		}

		internal static void ResetState() {
			s_Ignored.Clear();
			gravity = new Vector2(0f, -9.81f);
		}
	}

	public sealed class PhysicsMaterial2D : Object {
	}

	public sealed class Rigidbody2D : Component {
		public Vector2 velocity { get; set; }
		public float mass { get; set; }
		public float drag { get; set; }
		public float gravityScale { get; set; }
		public bool isKinematic { get; set; }
		public bool fixedAngle { get; set; }
		Vector2 m_Force;

		public Rigidbody2D() {
			mass = 1f;
			gravityScale = 1f;
		}

		public Vector2 position {
			get { return transform.position; }
			set {
				Vector3 p = transform.position;
				transform.position = new Vector3(value.x, value.y, p.z);
			}
		}

		public void AddForce(Vector2 force) {
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode) {
			if (mode == ForceMode2D.Impulse) {
				velocity += force / Mass;
			} else {
				m_Force += force;
			}
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position) {
			AddForce(force);
		}

		// The force is given in the body's own axes (its z rotation).
		public void AddRelativeForce(Vector2 relativeForce) {
			AddForce(transform.rotation * (Vector3)relativeForce);
		}

		float Mass { get { return mass > 0f ? mass : 1f; } }

		// One physics step: gravity and forces to velocity, drag, then the move. Kinematic bodies only move.
		internal void Step(float dt) {
			if (!isKinematic) {
				Vector2 v = velocity + Physics2D.gravity * (gravityScale * dt) + m_Force * (dt / Mass);
				v = v * (1f / (1f + drag * dt));
				velocity = v;
			}
			m_Force = Vector2.zero;
			if (velocity != Vector2.zero) {
				position = position + velocity * dt;
			}
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }
		public Vector2 offset { get; set; }

		// The body the collider belongs to: on its object or the nearest parent with one.
		internal Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.m_Parent) {
					Rigidbody2D rb = t.m_GameObject.GetComponent<Rigidbody2D>();
					if (rb != null) {
						return rb;
					}
				}
				return null;
			}
		}

		// World-space box around the shape, from the transform and the shape's size, offset and scale.
		public Bounds bounds {
			get {
				Transform t = transform;
				Vector3 scale = t.lossyScale;
				Quaternion rot = t.rotation;
				Vector3 c = t.position + rot * new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
				return new Bounds(new Vector3(c.x, c.y, t.position.z), Extents(scale, rot) * 2f);
			}
		}

		internal virtual Vector3 Extents(Vector3 scale, Quaternion rot) {
			return Vector3.zero;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; }

		public BoxCollider2D() {
			size = Vector2.one;
		}

		internal override Vector3 Extents(Vector3 scale, Quaternion rot) {
			Vector3 hx = rot * new Vector3(size.x * 0.5f * scale.x, 0f, 0f);
			Vector3 hy = rot * new Vector3(0f, size.y * 0.5f * scale.y, 0f);
			return new Vector3(Math.Abs(hx.x) + Math.Abs(hy.x), Math.Abs(hx.y) + Math.Abs(hy.y), 0f);
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius { get; set; }

		public CircleCollider2D() {
			radius = 0.5f;
		}

		// A circle keeps its shape: the larger of the x and y scales applies.
		internal override Vector3 Extents(Vector3 scale, Quaternion rot) {
			float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			return new Vector3(r, r, 0f);
		}
	}

	// A contact as one side sees it: everything here describes the other side.
	public class Collision2D {
		readonly Collider2D m_Collider;
		readonly Rigidbody2D m_Rigidbody;

		internal Collision2D(Collider2D other) {
			m_Collider = other;
			m_Rigidbody = other.attachedRigidbody;
		}

		public Collider2D collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
	}

	public struct LayerMask {
		static readonly string[] s_Names = new string[32];

		static LayerMask() {
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
			string[] game = { "Obstacles", "Player", "PlayerNoCollision", "Player1", "Player2", "Player3", "Player4",
				"Camera1", "Camera2", "Camera3", "Camera4" };
			for (int i = 0; i < game.Length; i++) {
				s_Names[8 + i] = game[i];
			}
		}

		// The layer's id, or -1 for a name no layer has.
		public static int NameToLayer(string layerName) {
			if (layerName == null) {
				return -1;
			}
			return Array.IndexOf(s_Names, layerName);
		}
	}
}
