// Stand-in for the Unity engine, which is not available here; no part of the game.
// Physics with axis-aligned boxes: colliders, rigidbodies, rays, overlaps, gravity, push-out and contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)); }
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		internal bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
	}

	public abstract class Collider : Component {
		public bool isTrigger { get; set; }
		public bool enabled { get; set; } = true;
		public abstract Bounds bounds { get; }

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>
		/// The size is scaled but not turned with the transform's rotation, while Unity's bounds
		/// enclose the rotated box.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}

	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				// Rays, overlaps and push-out all use this cube, so a sphere also collides at its
				// corners here, unlike Unity's round sphere.
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	// the scripts move their bunnies with Translate, so its velocity stays zero
	public class CharacterController : Collider {
		public Vector3 velocity => Vector3.zero;
		/// <summary>
		/// The box is just the transform's scale, with no height or radius, while Unity shapes the
		/// controller as a capsule from its height and radius.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
	}

	public class Collision {
		internal Collision(Collider other) { collider = other; }
		public Collider collider { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		private const float Eps = 1e-3f;

		private static List<Collider> Colliders(int layerMask) => EngineHost.scene
			.Where(g => g.active && (layerMask & (1 << g.layer)) != 0)
			.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);

		// the nearest collider met within the distance, leaving out any that holds the ray's origin
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Collider c in Colliders(layerMask)) {
				Bounds b = c.bounds;
				if (b.Contains(origin) || !Intersect(origin, d, b, out float t, out Vector3 normal) || t > best) continue;
				best = t;
				found = true;
				hitInfo = new RaycastHit { distance = t, point = origin + d * t, normal = normal, collider = c };
			}
			return found;
		}

		private static bool Intersect(Vector3 o, Vector3 d, Bounds b, out float tNear, out Vector3 normal) {
			float[] org = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
			tNear = 0;
			float tFar = float.PositiveInfinity;
			int axis = -1;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-8f) {
					if (org[i] < min[i] || org[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - org[i]) / dir[i], t2 = (max[i] - org[i]) / dir[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tNear) { tNear = t1; axis = i; }
				tFar = Math.Min(tFar, t2);
				if (tNear > tFar) return false;
			}
			if (axis < 0) return false;
			float[] n = new float[3];
			n[axis] = dir[axis] > 0 ? -1 : 1;
			normal = new Vector3(n[0], n[1], n[2]);
			return true;
		}

		// the colliders whose bounds meet the sphere
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			Colliders(layerMask).Where(c => {
				Bounds b = c.bounds;
				Vector3 near = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				return (near - position).sqrMagnitude <= radius * radius;
			}).ToArray();

		private static Vector3 Overlap(Bounds a, Bounds b) => new Vector3(
			Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x),
			Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y),
			Math.Min(a.max.z, b.max.z) - Math.Max(a.min.z, b.min.z));

		private static bool Solid(Rigidbody rb) => rb != null && !rb.isKinematic;

		// once a frame after FixedUpdate: gravity, push-out of bodies, then contact messages
		internal static void Step() {
			// One step of the frame's whole length, while Unity runs physics in fixed steps, zero
			// or several of them per frame.
			float dt = EngineHost.FrameTime;
			foreach (Rigidbody rb in EngineHost.scene.Where(g => g.active).SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) {
				if (rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
			}
			List<Collider> all = Colliders(AllLayers);
			foreach (Collider a in all.Where(c => !c.isTrigger && Solid(c.attachedRigidbody))) {
				Rigidbody rb = a.attachedRigidbody;
				var others = all.Where(b => !b.isTrigger && b.gameObject != a.gameObject && b.attachedRigidbody != rb)
					.OrderByDescending(b => { Vector3 o = Overlap(a.bounds, b.bounds); return Math.Max(0, o.x) * Math.Max(0, o.y) * Math.Max(0, o.z); });
				foreach (Collider b in others.ToList()) {
					Vector3 o = Overlap(a.bounds, b.bounds);
					if (o.x <= 1e-5f || o.y <= 1e-5f || o.z <= 1e-5f) continue;
					Vector3 away = a.bounds.center - b.bounds.center, push, v = rb.velocity;
					if (o.y <= o.x && o.y <= o.z) { push = new Vector3(0, away.y < 0 ? -o.y : o.y, 0); v.y = 0; }
					else if (o.x <= o.z) { push = new Vector3(away.x < 0 ? -o.x : o.x, 0, 0); v.x = 0; }
					else { push = new Vector3(0, 0, away.z < 0 ? -o.z : o.z); v.z = 0; }
					rb.transform.position += push;
					rb.velocity = v;
				}
			}
			var touching = new HashSet<(Collider, Collider)>();
			Bounds[] bounds = all.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			bool[] moving = all.Select((c, k) => bodies[k] != null || c is CharacterController).ToArray();
			for (int i = 0; i < all.Count; i++) {
				if (!moving[i]) continue;
				for (int j = 0; j < all.Count; j++) {
					if (j == i || (moving[j] && j < i) || all[i].gameObject == all[j].gameObject) continue;
					if (bodies[i] != null && bodies[i] == bodies[j]) continue;
					Vector3 o = Overlap(bounds[i], bounds[j]);
					if (o.x < -Eps || o.y < -Eps || o.z < -Eps) continue;
					Collider a = all[i], b = all[j];
					var pair = a.id < b.id ? (a, b) : (b, a);
					touching.Add(pair);
					// Only Enter and Exit are sent here, while Unity also sends OnCollisionStay or
					// OnTriggerStay on each physics step for as long as the contact lasts.
					if (!contacts.Contains(pair)) Notify(pair.Item1, pair.Item2, "Enter");
				}
			}
			foreach (var pair in contacts.ToList()) {
				if (touching.Contains(pair)) continue;
				if (Valid(pair.Item1) && Valid(pair.Item2)) Notify(pair.Item1, pair.Item2, "Exit");
			}
			contacts.Clear();
			contacts.UnionWith(touching);
		}

		// a disabled, deactivated or destroyed collider ends its contacts quietly
		private static bool Valid(Collider c) => c && c.enabled && c.gameObject.active && c.gameObject.inScene;

		private static void Notify(Collider a, Collider b, string phase) {
			if (a.isTrigger || b.isTrigger) {
				a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
			} else {
				a.gameObject.SendMessage("OnCollision" + phase, new Collision(b), SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnCollision" + phase, new Collision(a), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
