// Stand-in for the Unity engine (not Unity's code): plain physics. Colliders are axis-aligned boxes, bodies fall to
// the ground at y = 0 and move by their velocity, wheel colliders plainly drive, steer and brake their body, joints
// carry their bodies, and overlaps send contact messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Collider : Behaviour {
		public bool isTrigger;
		/// <summary>Every collider is a box of this size centred on its transform.</summary>
		public Vector3 size = Vector3.one;

		internal Vector3 Min (float grow) { return transform.position - size * 0.5f - Vector3.one * grow; }
		internal Vector3 Max (float grow) { return transform.position + size * 0.5f + Vector3.one * grow; }
	}

	public class BoxCollider : Collider {}

	public class MeshCollider : Collider {
		public bool convex;
	}

	public class CharacterController : Collider {}

	public class WheelCollider : Collider {
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;

		/// <summary>
		/// Gives the collider's own transform pose. Unity's WheelCollider adds suspension travel
		/// and wheel spin to the pose it returns.
		/// </summary>
		public void GetWorldPose (out Vector3 pos, out Quaternion quat) {
			pos = transform.position;
			quat = transform.rotation;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component {
		public Vector3 velocity;
		/// <summary>
		/// Step never turns a body by this, unlike Unity, where angular velocity rotates the body.
		/// </summary>
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1;

		static Vector3 Change (Vector3 amount, ForceMode mode, float mass) {
			switch (mode) {
			case ForceMode.Force: return amount * Time.deltaTime / mass;
			case ForceMode.Acceleration: return amount * Time.deltaTime;
			case ForceMode.Impulse: return amount / mass;
			default: return amount;
			}
		}

		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force) {
			if (!isKinematic) {
				velocity += Change(force, mode, mass);
			}
		}

		public void AddTorque (float x, float y, float z, ForceMode mode = ForceMode.Force) {
			if (!isKinematic) {
				angularVelocity += Change(new Vector3(x, y, z), mode, mass);
			}
		}
	}

	public class Joint : Component {
		public Rigidbody connectedBody;
	}

	public class SpringJoint : Joint {}

	public class HingeJoint : Joint {}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public class Collision {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Physics {
		/// <summary>Every layer but 2, "Ignore Raycast".</summary>
		const int DefaultMask = ~4;
		/// <summary>Speed gained per second by one unit of wheel torque on one unit of mass.</summary>
		const float WheelGrip = 2;
		/// <summary>Speed lost per second by a rolling body that no torque drives.</summary>
		const float RollingDrag = 3;
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultMask) {
			return First(Cast(origin, direction, 0, maxDistance, layerMask, false), out hitInfo);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultMask) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll (Ray ray, float maxDistance, int layerMask = DefaultMask) {
			return Cast(ray.origin, ray.direction, 0, maxDistance, layerMask, false);
		}

		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultMask) {
			return First(Cast(origin, direction, radius, maxDistance, layerMask, false), out hitInfo);
		}

		/// <summary>Also gives the boxes that the starting sphere overlaps.</summary>
		public static RaycastHit[] SphereCastAll (Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask = DefaultMask) {
			return Cast(origin, direction, radius, maxDistance, layerMask, true);
		}

		static bool First (RaycastHit[] hits, out RaycastHit hitInfo) {
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		static float Axis (Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		/// <summary>The boxes, grown by the radius, that the ray enters within the distance, nearest first.</summary>
		static RaycastHit[] Cast (Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool withOverlaps) {
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Engine.Live<Collider>()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) {
					continue;
				}
				Vector3 min = c.Min(radius), max = c.Max(radius);
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int enterAxis = 0;
				for (int axis = 0; axis < 3; axis++) {
					float o = Axis(origin, axis), d = Axis(dir, axis), lo = Axis(min, axis), hi = Axis(max, axis);
					if (System.Math.Abs(d) < 1e-8f) {
						if (o < lo || o > hi) {
							exit = float.NegativeInfinity;
						}
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2) {
						(t1, t2) = (t2, t1);
					}
					if (t1 > enter) {
						enter = t1;
						enterAxis = axis;
					}
					exit = System.Math.Min(exit, t2);
				}
				if (enter > exit) {
					continue;
				}
				if (enter < 0) {
					if (withOverlaps && exit >= 0) {
						// Here such start overlaps take the origin as their point. Unity gives
						// them a zero vector as point, with the same reversed normal and zero
						// distance.
						hits.Add(new RaycastHit { collider = c, point = origin, normal = -dir });
					}
					continue;
				}
				if (enter <= maxDistance) {
					float sign = Axis(dir, enterAxis) > 0 ? -1 : 1;
					Vector3 normal = enterAxis == 0 ? new Vector3(sign, 0, 0) : enterAxis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
					hits.Add(new RaycastHit { collider = c, point = origin + dir * enter, normal = normal, distance = enter });
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool HasBody (Transform t) {
			for (; t != null; t = t.parent) {
				if (t.GetComponent<Rigidbody>() || t.GetComponent<CharacterController>()) {
					return true;
				}
			}
			return false;
		}

		static bool Overlap (Collider a, Collider b) {
			Vector3 aMin = a.Min(0), aMax = a.Max(0), bMin = b.Min(0), bMax = b.Max(0);
			return aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z;
		}

		/// <summary>One step: bodies fall and move, joints carry their bodies, contacts begin and end.</summary>
		internal static void Step (float dt) {
			foreach (Rigidbody body in Engine.Live<Rigidbody>()) {
				if (body.isKinematic) {
					continue;
				}
				// Wheels roll their body along its forward axis, without slip: torque drives it, brakes and rolling
				// drag stop it, and steered wheels turn it as an axle does.
				WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>().Where(Engine.IsLive).ToArray();
				if (wheels.Length > 0) {
					Vector3 forward = body.transform.forward;
					float speed = Vector3.Dot(body.velocity, forward);
					float torque = wheels.Sum(w => w.motorTorque);
					speed += torque * WheelGrip / body.mass * dt;
					float stop = (wheels.Sum(w => w.brakeTorque) * WheelGrip / body.mass + (torque == 0 ? RollingDrag : 0)) * dt;
					speed = System.Math.Sign(speed) * System.Math.Max(System.Math.Abs(speed) - stop, 0);
					WheelCollider[] steered = wheels.Where(w => w.steerAngle != 0).ToArray();
					double yawRate = steered.Sum(w => speed * System.Math.Tan(w.steerAngle * System.Math.PI / 180)
						/ (2 * Vector3.Dot(w.transform.position - body.transform.position, forward)));
					body.transform.Rotate(0, (float) (yawRate / System.Math.Max(steered.Length, 1) * 180 / System.Math.PI * dt), 0);
					body.velocity = body.transform.forward * speed + Vector3.up * body.velocity.y;
				}
				// The only surface is the plane y = 0. Colliders never stop or push bodies, unlike
				// Unity's solid contacts.
				body.velocity.y -= 9.81f * dt;
				Vector3 position = body.transform.position + body.velocity * dt;
				if (position.y <= 0) {
					position.y = 0;
					body.velocity.y = System.Math.Max(body.velocity.y, 0);
				}
				body.transform.position = position;
			}
			foreach (Joint joint in Engine.Live<Joint>()) {
				if (joint.connectedBody) {
					// The body is pinned to the joint with no spring pull or hinge swing, unlike
					// Unity's joints.
					joint.connectedBody.transform.position = joint.transform.position;
					joint.connectedBody.velocity = Vector3.zero;
				}
			}
			Collider[] colliders = Engine.Live<Collider>().ToArray();
			Transform[] roots = colliders.Select(c => c.transform.root).ToArray();
			bool[] bodies = colliders.Select(c => HasBody(c.transform)).ToArray();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (roots[i] == roots[j] || !(bodies[i] || bodies[j]) || !Overlap(a, b)) {
						continue;
					}
					touching.Add((a, b));
					if (contacts.Contains((a, b))) {
						continue;
					}
					if (a.isTrigger || b.isTrigger) {
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					} else {
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			}
			foreach ((Collider a, Collider b) in contacts) {
				// Only trigger pairs get an exit message. No OnCollisionExit and no Stay message
				// is ever sent, unlike Unity.
				if (!touching.Contains((a, b)) && Engine.IsLive(a) && Engine.IsLive(b) && (a.isTrigger || b.isTrigger)) {
					a.gameObject.SendMessage("OnTriggerExit", b);
					b.gameObject.SendMessage("OnTriggerExit", a);
				}
			}
			contacts.Clear();
			contacts.UnionWith(touching);
		}
	}
}
