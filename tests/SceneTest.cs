using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The demo scene, fresh for each test, with Random seeded, after its first frame.</summary>
public abstract class SceneTest {
	protected readonly DemoScene scene = DemoScene.Build();

	protected SceneTest () {
		Random.InitState(7);
		Engine.Frame();
	}

	protected void Do (params string[] commands) {
		foreach (string command in commands) {
			scene.Command(command);
		}
	}

	protected void Shoot (int times) {
		for (int i = 0; i < times; i++) {
			Do("hold Mouse0", "wait 0.1");
		}
	}

	protected static Vector3 At (float x, float z) { return new Vector3(x, 0, z); }
	protected static bool Drew (string texture) { return GUI.drawn.Any(d => d.texture.name == texture); }
	protected static GameObject[] Tagged (string tag) { return GameObject.FindGameObjectsWithTag(tag); }
	protected static People[] Alive () { return Tagged("People").Select(p => p.GetComponent<People>()).Where(p => !p.GetIsDead()).ToArray(); }
	protected T Scripts<T> () where T : Component { return scene.scripts.GetComponent<T>(); }
	protected GameObject Weapon (int n) { return Scripts<Weapons>().weapons[n]; }

	/// <summary>A living person of the type (1 pedestrian, 2 bum, 3 cop), the first past skip, put at a place.</summary>
	protected static People Put (int type, Vector3 at, int skip = 0) {
		People person = Alive().Where(p => p.peopleType == type).ElementAt(skip);
		person.transform.position = at;
		return person;
	}
}
