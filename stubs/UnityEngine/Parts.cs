// Stand-in for the Unity engine (not Unity's code): animator, sound, rendering, GUI, screen, cursor, UI text and the
// navmesh agent. Nothing is drawn or played; the host reads what was asked for.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	/// <summary>Clip data is set by the scene: when a bool turns true, its events are sent to the object later.</summary>
	public class Animator : Behaviour {
		Dictionary<string, float> values = new Dictionary<string, float>();
		List<(string parameter, float time, string function)> events = new List<(string, float, string)>();
		List<(double time, string function)> due = new List<(double, string)>();

		internal override void OnCopied () {
			values = new Dictionary<string, float>(values);
			due = new List<(double, string)>();
		}

		/// <summary>When the bool turns true, the function is sent to this object time seconds later, if still enabled.</summary>
		public void AddEvent (string parameter, float time, string functionName) {
			events.Add((parameter, time, functionName));
		}

		public bool GetBool (string name) { return values.TryGetValue(name, out float value) && value != 0; }

		public void SetFloat (string name, float value) { values[name] = value; }

		public void SetBool (string name, bool value) {
			if (value && !GetBool(name)) {
				foreach ((string parameter, float time, string function) in events) {
					if (parameter == name) {
						due.Add((Engine.now + time, function));
					}
				}
			}
			values[name] = value ? 1 : 0;
		}

		internal void SendDueEvents () {
			foreach ((double time, string function) e in due.ToArray()) {
				if (Engine.now >= e.time - 1e-6) {
					due.Remove(e);
					if (enabled) {
						gameObject.SendMessage(e.function);
					}
				}
			}
		}
	}

	public class AudioClip : Object {}

	/// <summary>Holds what it was asked to play.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying;
		public AudioClip lastOneShot;

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip, float volumeScale = 1) { lastOneShot = clip; }
	}

	public static class AudioListener {
		public static float volume = 1;
		public static bool pause;
	}

	public class Renderer : Behaviour {}

	public class Texture : Object {
		public int width;
		public int height;
	}

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture2D : Texture {
		public FilterMode filterMode;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}

		public void SetPixel (int x, int y, Color color) {}
		public void Apply () {}
	}

	public static class Resources {
		/// <summary>Resources/NAME.png beside the program, as a texture of that PNG's size; null where there is none.</summary>
		public static T Load<T> (string path) where T : Object {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file)) {
				return null;
			}
			byte[] png = File.ReadAllBytes(file);
			int width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
			int height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
			return new Texture2D(width, height) { name = path } as T;
		}
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	/// <summary>Keeps the frame's draws for the host to read.</summary>
	public static class GUI {
		public static Color color = Color.white;
		public static readonly List<(Rect rect, Texture texture, Color color)> drawn = new List<(Rect, Texture, Color)>();

		public static void DrawTexture (Rect position, Texture image) { drawn.Add((position, image, color)); }

		public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) {
			DrawTexture(position, image);
		}
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Application {
		public static string loadedLevelName = "";
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}
}

namespace UnityEngine.AI {

	/// <summary>No navmesh: while not stopped it goes straight toward its destination, facing its way.</summary>
	public class NavMeshAgent : Behaviour {
		public float speed;
		public bool isStopped;
		Vector3 destination;
		bool hasDestination;

		public bool SetDestination (Vector3 target) {
			destination = target;
			hasDestination = true;
			return true;
		}

		public void Stop () { isStopped = true; }
		public void Resume () { isStopped = false; }

		internal void Move (float dt) {
			if (isStopped || !hasDestination) {
				return;
			}
			Vector3 way = destination - transform.position;
			way.y = 0;
			if (way.sqrMagnitude > 1e-6f) {
				transform.rotation = Quaternion.LookRotation(way);
			}
			transform.position = Vector3.MoveTowards(transform.position, destination, speed * dt);
		}
	}
}
