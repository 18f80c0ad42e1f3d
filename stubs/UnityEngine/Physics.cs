// Stand-in for Unity's physics: colliders as world boxes, Rigidbody velocity, and trigger and collision messages from
// simple overlap tests each frame; the Physics2D query the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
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
				// The box ignores rotation: the local center is moved into the world but the size
				// is only scaled, so a rotated collider keeps an unrotated box, and spheres and
				// capsules are boxes too, while Unity's bounds enclose the rotated shape.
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

	public class Collider2D : Behaviour
	{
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

	[Flags] public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	public class Collision
	{
		public Collider collider;
		// one contact, at the middle of the other collider
		public ContactPoint[] contacts { get { return new[] { new ContactPoint { point = collider.bounds.center } }; } }
	}
	public struct ContactPoint { public Vector3 point; }

	public struct Ray2D
	{
		public Vector2 origin, direction;
		public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string n) { return Array.IndexOf(names, n); }
	}

	public static class Physics2D
	{
		// A ray with no length asks what lies under the point (how the game picks UI under a touch).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			float step = direction == Vector2.zero ? 0 : 0.05f;
			// Points are tested every 0.05 units and no farther than 1000, so a collider thinner
			// than a step can be missed, while Unity's cast is exact and has no such limit.
			for (float d = 0; d <= (step == 0 ? 0 : Math.Min(distance, 1000f)); d += step == 0 ? 1 : step)
			{
				Vector2 p = origin + direction.normalized * d;
				Collider2D hit = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Contains(p));
				if (hit != null) return new RaycastHit2D { collider = hit };
			}
			return new RaycastHit2D();
		}
	}

	public static class Physics
	{
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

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
