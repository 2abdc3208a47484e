/*
 * Stand-in for the Unity engine (not Unity): box physics in two dimensions. A collider's shape is
 * its object's renderer bounds, or for a BoxCollider2D on an object without a sprite, its size
 * times the scale. Two colliders touch when the boxes overlap and one of them has a body that is
 * not kinematic; they then get OnCollisionEnter2D, OnCollisionStay2D and OnCollisionExit2D. A body
 * touching a collider that has no Rigidbody2D is pushed out along the axis of least overlap.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		// The box of the object that holds the collider, if it has one.
		internal bool Box(out Bounds box)
		{
			var sprite = gameObject.GetComponent<SpriteRenderer>();
			var boxCollider = gameObject.GetComponent<BoxCollider2D>();
			if (sprite != null && sprite.sprite != null)
				box = sprite.bounds;
			else if (boxCollider != null)
				box = new Bounds(transform.position, Vector3.Multiply(boxCollider.size, transform.lossyScale));
			else
			{
				box = default;
				return false;
			}
			return true;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
	}

	public class EdgeCollider2D : Collider2D
	{
	}

	public class PolygonCollider2D : Collider2D
	{
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale { get; set; } = 1;
		public float mass { get; set; } = 1;
		public bool isKinematic { get; set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 normal { get; internal set; }
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public static class Physics2D
	{
		internal static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			var found = new List<Collider2D>();
			foreach (var obj in Engine.objects.ToArray())
				foreach (var collider in obj.components)
					if (collider is Collider2D c && Live(c) && c.Box(out var box))
					{
						float dx = point.x - System.Math.Clamp(point.x, box.min.x, box.max.x);
						float dy = point.y - System.Math.Clamp(point.y, box.min.y, box.max.y);
						if (dx * dx + dy * dy <= radius * radius)
							found.Add(c);
					}
			return found.ToArray();
		}

		static bool Live(Component c) => c != null && !c.doomed && !c.gameObject.doomed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

		static Collider2D ColliderOf(GameObject obj)
		{
			foreach (var component in obj.components)
				if (component is Collider2D collider && Live(collider) && collider.Box(out _))
					return collider;
			return null;
		}

		static bool Moving(Rigidbody2D body) => Live(body) && !body.isKinematic;

		internal static void Step()
		{
			var bodies = Engine.objects.FindAll(o => ColliderOf(o) != null);
			var touching = new HashSet<(GameObject, GameObject)>();
			for (int i = 0; i < bodies.Count; i++)
				for (int j = i + 1; j < bodies.Count; j++)
				{
					GameObject a = bodies[i], b = bodies[j];
					var bodyA = a.GetComponent<Rigidbody2D>();
					var bodyB = b.GetComponent<Rigidbody2D>();
					if (!(Moving(bodyA) || Moving(bodyB)) || !Touching(a, b, out var normal, out float depth))
						continue;
					touching.Add((a, b));
					string message = contacts.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
					if (Moving(bodyA) && !Live(bodyB))
						a.transform.position += normal * depth;
					else if (Moving(bodyB) && !Live(bodyA))
						b.transform.position -= normal * depth;
					Send(a, b, message, normal);
					Send(b, a, message, -normal);
				}
			foreach (var (a, b) in contacts)
				if (!touching.Contains((a, b)) && ColliderOf(a) != null && ColliderOf(b) != null)
				{
					Touching(a, b, out var normal, out _);
					Send(a, b, "OnCollisionExit2D", normal);
					Send(b, a, "OnCollisionExit2D", -normal);
				}
			contacts = touching;
		}

		static bool Touching(GameObject a, GameObject b, out Vector3 normal, out float depth)
		{
			normal = default;
			depth = 0;
			Bounds boxA = default, boxB = default;
			return ColliderOf(a)?.Box(out boxA) == true && ColliderOf(b)?.Box(out boxB) == true && Overlap(boxA, boxB, out normal, out depth);
		}

		// The normal points from the other object to the one that gets the message.
		static void Send(GameObject target, GameObject other, string message, Vector3 normal)
		{
			if (!target.doomed && !other.doomed)
				Engine.SendToAll(target, message, new Collision2D { gameObject = other, contacts = new[] { new ContactPoint2D { normal = normal } } });
		}

		// Whether the boxes overlap, with the unit axis of least overlap pointing from b to a, and
		// how far a must move along it to just touch b.
		static bool Overlap(Bounds a, Bounds b, out Vector3 normal, out float depth)
		{
			float right = b.max.x - a.min.x, left = a.max.x - b.min.x;
			float up = b.max.y - a.min.y, down = a.max.y - b.min.y;
			float depthX = System.Math.Min(right, left), depthY = System.Math.Min(up, down);
			normal = depthX < depthY ? new Vector3(right < left ? 1 : -1, 0, 0) : new Vector3(0, up < down ? 1 : -1, 0);
			depth = System.Math.Min(depthX, depthY);
			return depth > 1e-5f;
		}
	}
}
