// Stand-in for the Unity engine (not Unity's code): the host's side, which holds the scene and runs its frames,
// with Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const float FrameSeconds = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static double now;
		internal static int frame;

		/// <summary>Clears the scene, time, input and the stand-in's statics.</summary>
		public static void Reset () {
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			Physics.contacts.Clear();
			now = 0;
			frame = 0;
			Time.timeScale = 1;
			Time.deltaTime = FrameSeconds;
			Input.Clear();
			GUI.drawn.Clear();
			GUI.color = Color.white;
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			Random.InitState(0);
		}

		/// <summary>Runs one frame of 0.02 s of scaled time.</summary>
		public static void Frame () {
			// Every frame in this stub lasts a fixed 0.02 s times timeScale; Unity measures
			// deltaTime from real frame time.
			Time.deltaTime = FrameSeconds * Time.timeScale;
			for (int i = 0; i < components.Count; i++) {
				if (components[i] is MonoBehaviour behaviour && !behaviour.started && IsLive(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			if (Time.timeScale > 0) {
				// FixedUpdate runs exactly once per frame in this stub; Unity runs it on its own
				// fixed timestep, zero or more times per frame.
				CallAll("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			CallAll("Update");
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				// Only a destroyed owner ends a coroutine here; in Unity, deactivating the owner's
				// GameObject stops its coroutines as well.
				if (coroutine.owner.destroyed) {
					coroutine.done = true;
				} else if (frame >= coroutine.resumeFrame && now >= coroutine.resumeTime - 1e-6) {
					Step(coroutine);
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>()) {
				agent.Move(Time.deltaTime);
			}
			foreach (Animator animator in components.OfType<Animator>().ToArray()) {
				animator.SendDueEvents();
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour behaviour in Started()) {
				GUI.color = Color.white;
				// OnGUI is called once per frame in this stub; Unity calls it once per GUI event,
				// often several times a frame.
				Call(behaviour, "OnGUI");
			}
			RemoveDestroyed();
			Input.EndFrame();
			now += Time.deltaTime;
			frame++;
		}

		public static void Run (float seconds) {
			for (int i = (int) Math.Round(seconds / FrameSeconds); i > 0; i--) {
				Frame();
			}
		}

		internal static bool IsLive (Component c) {
			return !c.destroyed && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy;
		}

		internal static IEnumerable<T> Live<T> () where T : Component {
			return components.OfType<T>().Where(IsLive).ToArray();
		}

		static IEnumerable<MonoBehaviour> Started () {
			return Live<MonoBehaviour>().Where(b => b.started);
		}

		static void CallAll (string methodName) {
			foreach (MonoBehaviour behaviour in Started()) {
				if (IsLive(behaviour)) {
					Call(behaviour, methodName);
				}
			}
		}

		/// <summary>Calls a method by name, private too; an exception is reported and the frame goes on.</summary>
		internal static object Call (MonoBehaviour behaviour, string methodName, params object[] args) {
			Type type = behaviour.GetType();
			if (!methods.TryGetValue((type, methodName), out MethodInfo method)) {
				method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(type, methodName)] = method;
			}
			if (method == null) {
				return null;
			}
			try {
				return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(type.Name + "." + methodName + ": " + e.InnerException);
				return null;
			}
		}

		internal static void Register (Component component) {
			components.Add(component);
			if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy) {
				Call(behaviour, "Awake");
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			if (routine != null && Step(coroutine)) {
				coroutines.Add(coroutine);
			}
			return coroutine;
		}

		static bool Step (Coroutine coroutine) {
			try {
				coroutine.done = !coroutine.routine.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(coroutine.owner.GetType().Name + " coroutine: " + e);
				coroutine.done = true;
			}
			coroutine.resumeFrame = frame + 1;
			coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? now + wait.seconds : 0;
			return !coroutine.done;
		}

		internal static void Destroy (Object obj) {
			if (obj) {
				toDestroy.Add(obj);
			}
		}

		static void RemoveDestroyed () {
			if (toDestroy.Count == 0) {
				return;
			}
			foreach (Object obj in toDestroy) {
				if (obj is GameObject gameObject) {
					gameObject.transform.parent?.children.Remove(gameObject.transform);
					MarkDestroyed(gameObject);
				} else if (obj is Component component) {
					component.destroyed = true;
					component.gameObject.components.Remove(component);
				}
			}
			toDestroy.Clear();
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		static void MarkDestroyed (GameObject gameObject) {
			gameObject.destroyed = true;
			foreach (Component c in gameObject.components) {
				c.destroyed = true;
			}
			foreach (Transform child in gameObject.transform.children) {
				MarkDestroyed(child.gameObject);
			}
		}

		/// <summary>
		/// A deep copy of the original's hierarchy, live at once: each component is copied field by field, and every
		/// field that points into the copied hierarchy is pointed at the copy.
		/// </summary>
		internal static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> copies = new List<Component>();
			GameObject copy = CopyTree(source, null, map, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in copies) {
				PointIntoCopy(c, map);
			}
			// The copy is always activated here; Unity's Instantiate keeps the original's active
			// state, so an inactive prefab gives an inactive clone.
			copy.SetActive(true);
			foreach (Component c in copies) {
				Register(c);
			}
			return (T) map[original];
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies) {
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (!(c is Transform) && !c.destroyed) {
					Component component = (Component) c.Copy();
					component.gameObject = copy;
					copy.components.Add(component);
					copies.Add(component);
					map[c] = component;
				}
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, copy.transform, map, copies);
			}
			return copy;
		}

		static void PointIntoCopy (Component component, Dictionary<Object, Object> map) {
			for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(component);
					if (value is Object target && map.TryGetValue(target, out Object mapped)) {
						field.SetValue(component, mapped);
					} else if (value is Object[] array) {
						Array copy = (Array) array.Clone();
						for (int i = 0; i < array.Length; i++) {
							if (array[i] != null && map.TryGetValue(array[i], out Object element)) {
								copy.SetValue(element, i);
							}
						}
						field.SetValue(component, copy);
					}
				}
			}
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time { get { return (float) Engine.now; } }
		public static float deltaTime { get; internal set; } = Engine.FrameSeconds;
	}

	/// <summary>The host holds and releases keys; the scripts read them.</summary>
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static bool GetKey (KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains(key); }

		public static void Hold (KeyCode key) {
			if (held.Add(key)) {
				down.Add(key);
			}
		}

		public static void Release (KeyCode key) {
			if (held.Remove(key)) {
				up.Add(key);
			}
		}

		internal static void EndFrame () {
			down.Clear();
			up.Clear();
		}

		internal static void Clear () {
			held.Clear();
			EndFrame();
		}
	}

	/// <summary>
	/// Only these keys exist in this stub, far fewer than in Unity's KeyCode, and their numeric
	/// values differ from Unity's.
	/// </summary>
	public enum KeyCode {
		None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, D, F, R, S, W, Space, Escape, LeftShift, Mouse0, Mouse1
	}
}
