// Stand-in for the Unity engine's physics, without a solver: rigidbodies integrate their velocity, trigger and
// collision messages come from overlapping bounds, raycasts test collider bounds (pointer rays hit what the host points at).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity's ForceMode also has VelocityChange, which this stub leaves out.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			// A pointer ray hits this collider when it is the one the host points at.
			if (ray.fromPointer) { hitInfo = new RaycastHit(); return Input.pointerCollider == this && Physics.Cast(ray, distance, ~0, out hitInfo); }
			return Physics.Hit(this, ray, distance, out hitInfo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get { var s = transform.lossyScale; float d = 2 * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d)); }
		}
	}

	public class Collider2D : Behaviour { }

	public struct WheelHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public float sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, brakeTorque;
		/// <summary>
		/// The speed comes from the attached body's linear velocity divided by the wheel's
		/// circumference, and brakeTorque is never read. Unity's wheel simulation derives rpm from
		/// the wheel's own spin under motor and brake torque.
		/// </summary>
		public float rpm { get { var r = attachedRigidbody; return r ? r.velocity.magnitude / (2 * Mathf.PI * Mathf.Max(radius, 0.01f)) * 60 : 0; } }
		public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.zero); } }
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			RaycastHit h;
			var from = transform.TransformPoint(center);
			// The ground test is one downward ray of length radius plus suspensionDistance, and
			// sidewaysSlip stays 0. Unity models suspension travel and tyre slip instead.
			if (!Physics.Cast(new Ray(from, Vector3.down), radius + suspensionDistance, ~0, out h, c => !c.isTrigger && c.attachedRigidbody != attachedRigidbody))
				return false;
			hit.point = h.point; hit.normal = h.normal; hit.collider = h.collider;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool isKinematic, freezeRotation;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
			}
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic || freezeRotation) return;
			// Torque is divided by mass here, where Unity divides by the body's inertia tensor.
			angularVelocity += mode == ForceMode.Force ? torque / mass * Time.fixedDeltaTime : mode == ForceMode.Acceleration ? torque * Time.fixedDeltaTime : torque / mass;
		}
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			var d = transform.position - position;
			// The push is an instant Impulse that falls off linearly to zero at the radius, where
			// Unity's AddExplosionForce defaults to ForceMode.Force. Example: force 10, radius 5
			// and a body 2 away give an impulse of 10 × 0.6 = 6.
			if (d.magnitude <= radius) AddForce(d.normalized * force * (1 - d.magnitude / Mathf.Max(radius, 0.001f)), ForceMode.Impulse);
		}
	}

	public class Joint : Component { public Rigidbody connectedBody; }
	public class HingeJoint : Joint { }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Reset() { touching.Clear(); }

		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Simulate(float dt)
		{
			foreach (var r in Engine.Bodies.ToArray())
			{
				if (!r || r.isKinematic || !r.gameObject.activeInHierarchy) continue;
				// This step adds no gravity to the velocity, while Unity pulls each non-kinematic
				// body that uses gravity by Physics.gravity on every step.
				r.velocity *= Mathf.Clamp01(1 - r.drag * dt);
				r.transform.position += r.velocity * dt;
				if (!r.freezeRotation && r.angularVelocity.sqrMagnitude > 0)
				{
					r.angularVelocity *= Mathf.Clamp01(1 - r.angularDrag * dt);
					if (r.angularVelocity.magnitude > r.maxAngularVelocity) r.angularVelocity = r.angularVelocity.normalized * r.maxAngularVelocity;
					r.transform.rotation = Quaternion.AngleAxis(r.angularVelocity.magnitude * dt * Mathf.Rad2Deg, r.angularVelocity.normalized) * r.transform.rotation;
				}
			}
			var cols = Engine.Colliders.Where(c => Live(c) && !(c is WheelCollider)).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in cols)
			{
				var ra = a.attachedRigidbody;
				if (!ra) continue;
				var ba = a.bounds;
				foreach (var b in cols)
				{
					if (a == b) continue;
					var rb = b.attachedRigidbody;
					if (rb == ra || (rb && b.id < a.id)) continue;
					if (!ba.Intersects(b.bounds)) continue;
					now.Add((a, b));
				}
			}
			foreach (var p in touching.Where(p => !now.Contains(p)).ToArray()) { touching.Remove(p); Message(p.Item1, p.Item2, "Exit"); }
			foreach (var p in now)
				if (touching.Add(p)) Message(p.Item1, p.Item2, "Enter");
				else Message(p.Item1, p.Item2, "Stay");
		}

		static void Message(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			if (!a || !b) return;
			if (trigger)
			{
				SendTo(a, "OnTrigger" + phase, b);
				SendTo(b, "OnTrigger" + phase, a);
				return;
			}
			var va = a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector3.zero;
			var vb = b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector3.zero;
			SendTo(a, "OnCollision" + phase, MakeCollision(b, a, va - vb));
			SendTo(b, "OnCollision" + phase, MakeCollision(a, b, vb - va));
		}

		static Collision MakeCollision(Collider other, Collider self, Vector3 rel)
		{
			// Each collision carries a single contact: the point on the other collider's bounds
			// nearest this collider's position. Unity reports the real contact set.
			var p = other.bounds.ClosestPoint(self.transform.position);
			var n = (self.transform.position - p).normalized;
			return new Collision { collider = other, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } } };
		}

		static void SendTo(Collider c, string msg, object arg)
		{
			if (!c) return;
			c.gameObject.SendMessage(msg, arg);
			var r = c.attachedRigidbody;
			if (r && r.gameObject != c.gameObject) r.gameObject.SendMessage(msg, arg);
		}

		internal static bool Hit(Collider c, Ray ray, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float d;
			// Every collider, spheres included, is tested as its axis-aligned bounds box, and a
			// ray that starts inside a box hits at distance 0. Unity tests the true shape and
			// skips colliders that contain the ray's origin.
			if (!Live(c) || !c.bounds.IntersectRay(ray, out d)) return false;
			d = Mathf.Max(d, 0);
			if (d > max) return false;
			var p = ray.GetPoint(d);
			var b = c.bounds;
			var local = p - b.center;
			var e = b.extents;
			Vector3 n = Vector3.up;
			float bx = e.x > 0 ? Mathf.Abs(local.x) / e.x : 0, by = e.y > 0 ? Mathf.Abs(local.y) / e.y : 0, bz = e.z > 0 ? Mathf.Abs(local.z) / e.z : 0;
			if (bx >= by && bx >= bz) n = new Vector3(Mathf.Sign(local.x), 0, 0);
			else if (by >= bz) n = new Vector3(0, Mathf.Sign(local.y), 0);
			else n = new Vector3(0, 0, Mathf.Sign(local.z));
			hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
			return true;
		}

		internal static bool Cast(Ray ray, float max, int mask, out RaycastHit best, Func<Collider, bool> filter = null)
		{
			best = new RaycastHit();
			if (ray.fromPointer)
			{
				var pc = Input.pointerCollider;
				if (!Live(pc) || (mask & (1 << pc.gameObject.layer)) == 0) return false;
				// Pointer rays skip the distance check and report the collider's position as the
				// point, with distance 0, not the surface point Unity gives.
				best = new RaycastHit { point = pc.transform.position, normal = -ray.direction, collider = pc };
				return true;
			}
			bool found = false;
			foreach (var c in Engine.Colliders)
			{
				if (!Live(c) || c is WheelCollider || (mask & (1 << c.gameObject.layer)) == 0 || (filter != null && !filter(c))) continue;
				RaycastHit h;
				if (Hit(c, ray, max, out h) && (!found || h.distance < best.distance)) { best = h; found = true; }
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(new Ray(origin, direction), maxDistance, ~0, out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), maxDistance, layerMask, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray, float.PositiveInfinity, ~0, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, maxDistance, ~0, out hitInfo); }
	}
}
