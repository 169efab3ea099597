// Stand-in for Unity's physics, just enough for the scripts: axis-aligned box colliders centred on their
// transforms, trigger and collision messages on contact, Rigidbody impulses and gravity, Physics.Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Boxes here ignore rotation, scale and mesh shape. Each fixed step only moves bodies by
	/// gravity and velocity, then checks every pair without pushing overlapping bodies apart. A
	/// pair gets Enter on its first overlapping step and, for triggers, Stay after that, but no
	/// Exit or OnCollisionStay messages are sent, unlike Unity.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;
		internal bool live { get { return enabled && !destroyed && go.activeInHierarchy; } }
		internal Vector3 center { get { return transform.position; } }
	}

	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }

	public enum ForceMode { Force, Impulse }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public bool useGravity = true;
		public CollisionDetectionMode collisionDetectionMode;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

		static List<T> all<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject g in StandInHost.objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is T t) found.Add(t);
			return found;
		}

		static bool overlaps(Collider a, Collider b)
		{
			Vector3 d = a.center - b.center, s = (a.size + b.size) / 2f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}

		internal static void step(float dt)
		{
			foreach (Rigidbody body in all<Rigidbody>())
			{
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
			}
			List<Collider> colliders = all<Collider>().FindAll(c => c.enabled);
			HashSet<(int, int)> now = new HashSet<(int, int)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.go == b.go || !a.live || !b.live || !overlaps(a, b)) continue;
					(int, int) key = (a.id, b.id);
					now.Add(key);
					bool first = !contacts.Contains(key);
					if (a.isTrigger || b.isTrigger)
					{
						StandInHost.sendAll(a.go, first ? "OnTriggerEnter" : "OnTriggerStay", b);
						StandInHost.sendAll(b.go, first ? "OnTriggerEnter" : "OnTriggerStay", a);
					}
					else if (first)
					{
						StandInHost.sendAll(a.go, "OnCollisionEnter", new Collision { gameObject = b.go, collider = b });
						StandInHost.sendAll(b.go, "OnCollisionEnter", new Collision { gameObject = a.go, collider = a });
					}
				}
			contacts = now;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 dir = direction.normalized;
			foreach (Collider c in all<Collider>())
			{
				if (!c.enabled || c.isTrigger) continue;
				Vector3 lo = c.center - c.size / 2f, hi = c.center + c.size / 2f;
				float near = 0f, far = maxDistance;
				bool inside = true, miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					inside &= origin[k] > lo[k] && origin[k] < hi[k];
					if (Math.Abs(dir[k]) < 1e-6f) { miss = origin[k] < lo[k] || origin[k] > hi[k]; continue; }
					float t1 = (lo[k] - origin[k]) / dir[k], t2 = (hi[k] - origin[k]) / dir[k];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (!miss && !inside) return true;
			}
			return false;
		}
	}
}
