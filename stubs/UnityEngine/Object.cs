// Stand-in for the Unity engine (not Unity's code): objects, game objects, components, behaviours and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A destroyed object converts to false and compares equal to null.</summary>
		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator == (Object a, Object b) {
			bool aLive = a, bLive = b;
			return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Plain reference equality: a destroyed object is not Equal to null here, though == treats
		/// it as null. Unity's Equals gives true in that case, as == does.
		/// </summary>
		public override bool Equals (object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode () { return id; }

		internal Object Copy () {
			Object copy = (Object) MemberwiseClone();
			copy.id = ++lastId;
			copy.OnCopied();
			return copy;
		}

		internal virtual void OnCopied () {}

		public static void Destroy (Object obj) { Engine.Destroy(obj); }

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			return Engine.Instantiate(original, position, rotation);
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeSelf; } set { SetActive(value); } }

		/// <summary>
		/// Only sets the flag. Unity also calls OnEnable or OnDisable on the object's behaviours,
		/// which this stub never does.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Register(component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component c in components) {
				if (c is T found && !c.destroyed) {
					return found;
				}
			}
			return null;
		}

		public T[] GetComponents<T> () where T : Component {
			return components.OfType<T>().Where(c => !c.destroyed).ToArray();
		}

		/// <summary>This object's and its active children's, depth first.</summary>
		public T[] GetComponentsInChildren<T> () where T : Component {
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children) {
				if (child.gameObject.activeSelf) {
					found.AddRange(child.gameObject.GetComponentsInChildren<T>());
				}
			}
			return found.ToArray();
		}

		/// <summary>Calls the named method, private too, on each MonoBehaviour of this object.</summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
				Engine.Call(behaviour, methodName, value);
			}
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.objects.FirstOrDefault(o => o.tag == tag && !o.destroyed && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where(o => o.tag == tag && !o.destroyed && o.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T> () where T : Component { return gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T> () where T : Component { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: setting it calls no OnEnable or OnDisable, unlike Unity's enabled
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal override void OnCopied () { started = false; }

		/// <summary>Runs at once up to the first yield; the engine resumes it later.</summary>
		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine (string methodName) {
			return StartCoroutine((IEnumerator) Engine.Call(this, methodName));
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int resumeFrame;
		internal double resumeTime;
		internal bool done;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * localPos; }
			set { localPos = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 eulerAngles { get { return Angles(rotation); } }
		public Vector3 localEulerAngles { get { return Angles(localRot); } }

		/// <summary>A rotation as Euler angles from 0 to 360, about z, then x, then y; at x = 90 or 270, z is 0.</summary>
		static Vector3 Angles (Quaternion rotation) {
			Vector3 f = rotation * Vector3.forward, r = rotation * Vector3.right, u = rotation * Vector3.up;
			double x = System.Math.Atan2(-f.y, System.Math.Sqrt(f.x * f.x + f.z * f.z)), y, z = 0;
			if (System.Math.Abs(f.y) > 0.99999f) {
				y = System.Math.Atan2(-r.z, r.x);
			} else {
				y = System.Math.Atan2(f.x, f.z);
				z = System.Math.Atan2(r.y, u.y);
			}
			float Degrees (double radians) { return (float) ((radians * 180 / System.Math.PI % 360 + 360) % 360) % 360; }
			return new Vector3(Degrees(x), Degrees(y), Degrees(z));
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }
		public void Translate (Vector3 translation) { position += rotation * translation; }
		public void Rotate (float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }
	}
}
