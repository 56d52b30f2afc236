// Stand-in for the Unity engine (UnityEngine): plain physics. Colliders are boxes whose bounds follow
// their transform; triggers meet colliders with a Rigidbody once a fixed step; rays hit the bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Box-only physics: each collider's world bounds are recomputed from its transform's pose,
	/// raycasts test those bounds, and Physics.Simulate moves non-kinematic bodies by velocity and
	/// drag, pushes overlapping solid bodies apart along x or z, and compares this step's trigger
	/// pairs with the last step's touching set to send enter, stay and exit messages.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		// The box in the object's own space.
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get
			{
				// Transform.TransformPoint for the centre and the eight corners, its pose read once.
				Vector3 e = size * 0.5f, position = transform.position, scale = transform.lossyScale;
				Quaternion rotation = transform.rotation;
				Bounds b = new Bounds(position + rotation * Vector3.Scale(scale, center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(position + rotation * Vector3.Scale(scale, center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r) return r;
				}
				return null;
			}
		}
	}

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float drag;
		public Vector3 velocity, angularVelocity, centerOfMass;
		public RigidbodyConstraints constraints;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Sets the position at once in this stub, while Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// Every collider of the scene, gathered again only when objects or components come or go.
		static List<Collider> all = new List<Collider>();
		static int allObjects = -1, allComponents = -1, allLast = -1;

		static IEnumerable<Collider> Colliders() { return Colliders(-1); }

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			int components = 0;
			foreach (GameObject g in Engine.Objects) components += g.components.Count;
			int last = Engine.Objects.Count > 0 ? Engine.Objects[Engine.Objects.Count - 1].GetInstanceID() : 0;
			if (components != allComponents || Engine.Objects.Count != allObjects || last != allLast)
			{
				all = Engine.Objects.SelectMany(g => g.components.OfType<Collider>()).ToList();
				allObjects = Engine.Objects.Count;
				allComponents = components;
				allLast = last;
			}
			return all.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c && c.enabled && c.gameObject.activeInHierarchy);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d <= distance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			// Hits are sorted by distance in this stub, while Unity returns RaycastAll hits in no
			// guaranteed order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(origin, direction, distance, -1); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(origin, direction, distance, layerMask);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(origin, direction, out hit, distance, -1); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(origin, direction, out h, distance, -1); }

		// Moves the free bodies, then sends trigger enter, stay and exit for each trigger that meets a
		// collider of which one side has a Rigidbody.
		internal static void Simulate(float dt)
		{
			Collider[] all = Colliders().ToArray();
			Dictionary<Collider, Bounds> bounds = new Dictionary<Collider, Bounds>();
			foreach (Rigidbody r in all.Select(c => c.attachedRigidbody).Where(r => r && !r.isKinematic).Distinct())
			{
				// Gravity, angular velocity and constraints are ignored in this stub, unlike
				// Unity, which applies gravity when useGravity is set and honours the constraints.
				r.transform.position += r.velocity * dt;
				r.velocity *= Mathf.Clamp01(1f - r.drag * dt);
			}
			Dictionary<Collider, Rigidbody> body = all.ToDictionary(c => c, c => c.attachedRigidbody);
			// Contacts: a free body's solid collider is pushed out of another body's solid collider, the shorter way
			// along x or z.
			Collider[] solid = all.Where(c => !c.isTrigger && body[c]).ToArray();
			foreach (Collider a in solid.Where(c => !body[c].isKinematic))
				foreach (Collider b in solid)
				{
					if (body[b] == body[a]) continue;
					Bounds ba = BoundsOf(a, bounds), bb = BoundsOf(b, bounds);
					if (!ba.Intersects(bb)) continue;
					float dx = ba.center.x < bb.center.x ? bb.min.x - ba.max.x : bb.max.x - ba.min.x;
					float dz = ba.center.z < bb.center.z ? bb.min.z - ba.max.z : bb.max.z - ba.min.z;
					body[a].transform.position += Mathf.Abs(dx) < Mathf.Abs(dz) ? new Vector3(dx, 0f, 0f) : new Vector3(0f, 0f, dz);
					bounds.Remove(a);
				}
			bounds.Clear();
			Collider[] triggers = all.Where(c => c.isTrigger).ToArray();
			Collider[] moving = all.Where(c => body[c]).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in triggers)
			{
				Bounds tb = BoundsOf(t, bounds);
				foreach (Collider o in body[t] ? all : moving)
					if (o != t && (!o.isTrigger || string.CompareOrdinal(o.GetInstanceID().ToString(), t.GetInstanceID().ToString()) > 0 || !body[t])
						&& body[t] != body[o] && tb.Intersects(BoundsOf(o, bounds)))
						now.Add(new KeyValuePair<Collider, Collider>(t, o));
			}
			foreach (KeyValuePair<Collider, Collider> p in now)
				Notify(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> p in touching.Where(p => !now.Contains(p)).ToArray())
				if (p.Key && p.Value) Notify(p, "OnTriggerExit");
			touching = now;
		}

		// A collider's bounds, worked out once a step (the bodies have moved before).
		static Bounds BoundsOf(Collider c, Dictionary<Collider, Bounds> known)
		{
			Bounds b;
			if (!known.TryGetValue(c, out b)) known[c] = b = c.bounds;
			return b;
		}

		static void Notify(KeyValuePair<Collider, Collider> pair, string message)
		{
			Send(pair.Key, pair.Value, message);
			Send(pair.Value, pair.Key, message);
		}

		static void Send(Collider self, Collider other, string message)
		{
			if (!self || !other) return;
			GameObject go = self.gameObject;
			Rigidbody r = self.attachedRigidbody;
			go.SendMessage(message, other);
			if (r && r.gameObject != go) r.gameObject.SendMessage(message, other);
		}
	}
}
