// Stand-in for the Unity engine's physics, plain: rigidbodies integrated each fixed step with
// gravity and the ground at y = 0, sphere colliders, raycasts and sphere checks, and the
// collision and trigger messages to both sides. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public bool isKinematic;
		public bool useGravity = true;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		internal void Integrate(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			Vector3 p = transform.position + velocity * dt;
			// Bodies that use gravity stop at y = 0 in this stub; Unity has no built-in ground, so
			// such a body keeps falling until it meets a collider.
			if (useGravity && p.y < 0) {
				p.y = 0;
				if (velocity.y < 0) velocity.y = 0;
			}
			transform.position = p;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual float Radius { get { return 0; } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override float Radius {
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collision {
		public Collider collider;
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 relativeVelocity;
	}

	public struct LayerMask {
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
		/// <summary>Each new name gets its own layer number from 8 up.</summary>
		public static int NameToLayer(string layerName) {
			// Unity gives -1 for a name that is not defined as a layer; this stub instead adds the
			// name and hands out the next number.
			int index = names.IndexOf(layerName);
			if (index >= 0) return index;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		static List<Collider> Colliders() {
			return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live).ToList();
		}

		internal static void Step(float dt) {
			foreach (GameObject go in Engine.AllObjects().ToList())
				if (go.activeInHierarchy) go.GetComponent<Rigidbody>()?.Integrate(dt);
			List<Collider> all = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb) continue;
					if (Vector3.Distance(a.Center, b.Center) >= a.Radius + b.Radius) continue;
					now.Add((a, b));
				}
			foreach (var (a, b) in now.ToList()) {
				if (!a.Live || !b.Live) continue;
				bool enter = !touching.Contains((a, b));
				Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
				if (a.isTrigger || b.isTrigger) {
					if (enter) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
					Send(a, "OnTriggerStay", b);
					Send(b, "OnTriggerStay", a);
				} else if (ra != null && !ra.isKinematic || rb != null && !rb.isKinematic) {
					string message = enter ? "OnCollisionEnter" : "OnCollisionStay";
					Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
					Send(a, message, new Collision { collider = b, relativeVelocity = relative });
					Send(b, message, new Collision { collider = a, relativeVelocity = -relative });
				} else {
					// Kinematic or static on both sides makes no contact, so a body that turns
					// dynamic while overlapping enters then, as in Unity.
					now.Remove((a, b));
				}
			}
			// Pairs that no longer overlap are simply left out of the new set, so OnTriggerExit
			// and OnCollisionExit are never sent here, unlike Unity, which sends them when contact
			// ends.
			touching = now;
		}

		static void Send(Collider self, string message, object arg) {
			if (!self.Live) return;
			Rigidbody body = self.attachedRigidbody;
			GameObject target = body != null ? body.gameObject : self.gameObject;
			target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out _, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, out _, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		/// <summary>The nearest sphere hit within maxDistance on the mask's layers; colliders holding the origin are skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				Vector3 m = origin - c.Center;
				float r = c.Radius;
				float cc = Vector3.Dot(m, m) - r * r;
				if (cc <= 0) continue;
				float bq = Vector3.Dot(m, dir);
				float disc = bq * bq - cc;
				if (bq > 0 || disc < 0) continue;
				float t = -bq - Mathf.Sqrt(disc);
				if (t > best) continue;
				best = t;
				found = true;
				hitInfo.distance = t;
				hitInfo.point = origin + dir * t;
				hitInfo.normal = (hitInfo.point - c.Center).normalized;
				hitInfo.collider = c;
			}
			return found;
		}

		public static bool CheckSphere(Vector3 position, float radius) { return CheckSphere(position, radius, DefaultRaycastLayers); }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			return Colliders().Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && Vector3.Distance(position, c.Center) < radius + c.Radius);
		}
	}
}
