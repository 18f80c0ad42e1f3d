// Stand-in for Unity's physics: colliders as world boxes, Rigidbody velocity, and trigger and collision messages from
// simple overlap tests each frame; the Physics/Physics2D queries the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
		public Vector3 size { get { return extents * 2; } set { extents = value / 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
		public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		protected virtual Vector3 LocalSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
				return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return size; } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return s; } }
	}
	public class MeshCollider : Collider { }

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		protected virtual Vector2 LocalSize { get { return Vector2.one; } }
		internal bool Contains(Vector2 p)
		{
			Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize), c = transform.TransformPoint(offset);
			return Math.Abs(p.x - c.x) <= Math.Abs(s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(s.y) / 2;
		}
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		protected override Vector2 LocalSize { get { return size; } }
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags] public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public float mass = 1, drag, angularDrag;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode) { velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? f / (mode == ForceMode.Impulse ? mass : 1) : f * Time.deltaTime / mass; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		// one contact, at the middle of the other collider
		public ContactPoint[] contacts { get { return new[] { new ContactPoint { point = collider.bounds.center } }; } }
	}
	public struct ContactPoint { public Vector3 point; }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}
	public struct Ray2D
	{
		public Vector2 origin, direction;
		public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public struct LayerMask
	{
		public int value;
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string n) { int i = Array.IndexOf(names, n); return i; }
		public static string LayerToName(int l) { return l >= 0 && l < names.Length ? names[l] : ""; }
		public static int GetMask(params string[] ns) { return ns.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l); }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics2D
	{
		// A ray with no length asks what lies under the point (how the game picks UI under a touch).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			float step = direction == Vector2.zero ? 0 : 0.05f;
			for (float d = 0; d <= (step == 0 ? 0 : Math.Min(distance, 1000f)); d += step == 0 ? 1 : step)
			{
				Vector2 p = origin + direction.normalized * d;
				Collider2D hit = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Contains(p));
				if (hit != null) return new RaycastHit2D { collider = hit, point = p };
			}
			return new RaycastHit2D();
		}
	}

	public static class Physics
	{
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static IEnumerable<Collider> Live(int mask) { return Object.FindObjectsOfType<Collider>().Where(c => c.Live && (mask & 1 << c.gameObject.layer) != 0); }
		public static Collider[] OverlapSphere(Vector3 p, float radius, int layerMask = -1)
		{
			Bounds b = new Bounds(p, Vector3.one * radius * 2);
			return Live(layerMask).Where(c => c.bounds.Intersects(b)).ToArray();
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = 1000f, int layerMask = -1)
		{
			RaycastHit h;
			return Raycast(origin, direction, out h, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = 1000f, int layerMask = -1)
		{
			hit = new RaycastHit();
			direction = direction.normalized;
			List<Collider> all = Live(layerMask).ToList();
			for (float d = 0; d <= Math.Min(maxDistance, 1000f); d += 0.1f)
			{
				Vector3 p = origin + direction * d;
				Collider c = all.FirstOrDefault(x => x.bounds.Contains(p));
				if (c != null) { hit = new RaycastHit { collider = c, point = p, distance = d }; return true; }
			}
			return false;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = 1000f, int layerMask = -1) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }

		// Moves rigidbodies by their velocity and sends the trigger and collision messages of this frame.
		internal static void Step()
		{
			foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
				if (!r.isKinematic && r.velocity != Vector3.zero) r.transform.position += r.velocity * Time.deltaTime;
			List<Collider> all = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add(Tuple.Create(a, b));
				}
			foreach (Tuple<Collider, Collider> p in now) Touch(p, touching.Contains(p) ? "Stay" : "Enter");
			foreach (Tuple<Collider, Collider> p in touching.Where(p => !now.Contains(p)).ToList()) Touch(p, "Exit");
			touching.Clear();
			touching.UnionWith(now);
		}
		static void Touch(Tuple<Collider, Collider> p, string phase)
		{
			Collider a = p.Item1, b = p.Item2;
			if (a.destroyed || b.destroyed) return;
			if (a.isTrigger || b.isTrigger)
			{
				Messages.Send(a.gameObject, "OnTrigger" + phase, b, true);
				if (!b.destroyed && !a.destroyed) Messages.Send(b.gameObject, "OnTrigger" + phase, a, true);
			}
			else
			{
				Messages.Send(a.gameObject, "OnCollision" + phase, new Collision { collider = b }, true);
				if (!b.destroyed && !a.destroyed) Messages.Send(b.gameObject, "OnCollision" + phase, new Collision { collider = a }, true);
			}
		}
	}
}
