// The host's part: builds the demo scene in code (no scene files) and drives it with typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Holds the objects that later commands and Status reach by field; BuildScene fills them in, so
/// nothing here is usable before Build returns.
/// </summary>
public class DemoScene {

	public GameObject scripts, player, mainCamera, car, botCar;
	public GameObject door, prisonDoor, rollDoor, window, brick, mainBox, money, crate;
	public Text healthText, wantedText, moneyText, prisonText, ammoText;

	/// <summary>A fresh scene, ready for its first frame.</summary>
	public static DemoScene Build () {
		// Reset comes first: it empties the engine's lists and statics, so what an earlier Build
		// left behind is gone before new objects are made.
		Engine.Reset();
		Application.loadedLevelName = "City";
		DemoScene scene = new DemoScene();
		scene.BuildScene();
		return scene;
	}

	/// <summary>
	/// The parent is set before the position, so the position is a world position even for
	/// children; a null parent keeps the object at the root.
	/// </summary>
	static GameObject Make (string name, Vector3 position, Transform parent = null, string tag = "Untagged") {
		GameObject obj = new GameObject(name) { tag = tag };
		obj.transform.parent = parent;
		obj.transform.position = position;
		return obj;
	}

	/// <summary>A prefab: kept out of the running scene, copied live by Instantiate.</summary>
	static GameObject Prefab (string name, string tag = "Untagged") {
		// The object starts inactive, so the engine never starts or updates its components;
		// Engine.Instantiate copies it and activates the copy.
		GameObject obj = Make(name, Vector3.zero, null, tag);
		obj.SetActive(false);
		return obj;
	}

	/// <summary>
	/// Generic over the collider type, so the same size and trigger setup serves the box, mesh,
	/// wheel and character colliders below; trigger defaults to false.
	/// </summary>
	static T Box<T> (GameObject obj, Vector3 size, bool trigger = false) where T : Collider, new() {
		T box = obj.AddComponent<T>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Rigidbody Body (GameObject obj, bool kinematic) {
		Rigidbody body = obj.AddComponent<Rigidbody>();
		body.isKinematic = kinematic;
		return body;
	}

	/// <summary>
	/// A clip carries only its name, with no sound data.
	/// </summary>
	static AudioClip Clip (string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// Each (time, function) pair is handed to AddEvent under the given parameter; with no pairs
	/// the object just gets an Animator.
	/// </summary>
	static Animator Animator (GameObject obj, string parameter, params (float time, string function)[] events) {
		Animator animator = obj.AddComponent<Animator>();
		foreach ((float time, string function) e in events) {
			animator.AddEvent(parameter, e.time, e.function);
		}
		return animator;
	}

	/// <summary>
	/// The ground coordinates come first and the height last, so At(10, -16, 2) is the point (10,
	/// 2, -16).
	/// </summary>
	static Vector3 At (float x, float z, float y = 0) { return new Vector3(x, y, z); }

	void BuildScene () {
		// PlayerParams, Crosshair and Weapons share this one object, because Weapons reads the
		// other two through its own GetComponent calls.
		scripts = Make("Scripts", Vector3.zero, null, "Scripts");
		scripts.AddComponent<Pause>();
		scripts.AddComponent<ScreenFade>();
		PlayerParams playerParams = scripts.AddComponent<PlayerParams>();
		PeopleSpawner peopleSpawner = scripts.AddComponent<PeopleSpawner>();
		BirdsSpawner birdsSpawner = scripts.AddComponent<BirdsSpawner>();
		scripts.AddComponent<GlassManager>();
		scripts.AddComponent<TestRecoil>();
		scripts.AddComponent<Crosshair>();
		Weapons weapons = scripts.AddComponent<Weapons>();
		playerParams.prisonAudio = scripts.AddComponent<AudioSource>();
		playerParams.prisonOpen = Clip("PrisonOpen");

		GameObject hud = Make("HUD", Vector3.zero);
		Text HudText (string name, string text) {
			Text t = Make(name, Vector3.zero, hud.transform).AddComponent<Text>();
			t.text = text;
			return t;
		}
		// The same Text goes to PlayerParams and to this scene, so Status prints whatever
		// PlayerParams writes into it.
		playerParams.healthText = healthText = HudText("Health", "100%");
		playerParams.wantedText = wantedText = HudText("Wanted", "0/4");
		playerParams.moneyText = moneyText = HudText("Money", "100$");
		playerParams.prisonText = prisonText = HudText("Prison", "");
		ammoText = HudText("Ammo", "");

		// Prefabs
		GameObject moneyPrefab = Prefab("Money", "Money");
		moneyPrefab.AddComponent<Money>();
		Body(moneyPrefab, false);
		Box<BoxCollider>(moneyPrefab, new Vector3(0.3f, 0.1f, 0.3f));
		GameObject blood = Prefab("Blood", "Blood");
		GameObject hitParticle = Prefab("HitParticle", "HitParticle");
		GameObject explosion = Prefab("Explosion", "Explosion");
		// Builds an inactive person prefab: a trigger box on the root and, under a Body child, the
		// hit boxes that carry the factors.
		GameObject Person (string name, int type) {
			GameObject root = Prefab(name, "People");
			root.layer = 2;
			People people = root.AddComponent<People>();
			people.peopleType = type;
			people.money = moneyPrefab;
			people.punches = new[] { Clip("Punch") };
			people.screams = new[] { Clip("Scream") };
			people.policeScreams = new[] { Clip("PoliceScream") };
			people.laughs = new[] { Clip("Laugh") };
			root.AddComponent<UnityEngine.AI.NavMeshAgent>();
			Animator(root, "isHit", (0.4f, "PlayerDamage"), (0.8f, "EndAttack"));
			root.AddComponent<AudioSource>();
			root.AddComponent<RagdollHelper>();
			Box<BoxCollider>(root, new Vector3(1, 2, 1), true);
			people.peopleBody = Make("Body", Vector3.zero, root.transform);
			// Two hit boxes per person: the torso at height 0 with factor 1 and the head at height
			// 0.7 with factor 2, each a kinematic body with a cube collider of the given edge.
			foreach ((string limb, float y, float size, float factor) in new[] { ("Torso", 0f, 0.6f, 1f), ("Head", 0.7f, 0.3f, 2f) }) {
				GameObject hitBox = Make(limb, At(0, 0, y), people.peopleBody.transform, "HitBox");
				hitBox.AddComponent<HitBox>().hitBoxFactor = factor;
				Body(hitBox, true);
				Box<BoxCollider>(hitBox, new Vector3(size, size, size));
			}
			return root;
		}
		peopleSpawner.people = new[] { Person("Pedestrian", 1), Person("Walker", 1) };
		peopleSpawner.cop = Person("Cop", 3);
		GameObject bird = Prefab("Bird", "Bird");
		bird.AddComponent<Bird>();
		birdsSpawner.bird = bird;
		// The ball and the grenade are built the same way and differ only in name and tag.
		GameObject Ball (string name, string tag) {
			GameObject ball = Prefab(name, tag);
			Ball b = ball.AddComponent<Ball>();
			b.explosionSystem = explosion;
			b.ballHit = Clip("BallHit");
			b.explosion = Clip("Explosion");
			Body(ball, false);
			Box<BoxCollider>(ball, new Vector3(0.2f, 0.2f, 0.2f));
			ball.AddComponent<Renderer>();
			ball.AddComponent<AudioSource>();
			return ball;
		}
		GameObject ballPrefab = Ball("Ball", "Ball");
		GameObject grenadePrefab = Ball("Grenade", "Grenade");

		// Nodes: people from 5 to under 100 from the spawn, birds in the air, cars in a loop
		for (int i = 0; i < 20; i++) {
			// For the first twelve nodes the radius grows by 3 (from 8 to 41), then by 5 (from 55
			// to 90). % binds as tightly as *, so the angle is 100 + (i*37 mod 160) degrees; for
			// example i = 5 gives 185 % 160 = 25, which makes 125°. Every node therefore lies
			// between 100° and 259°.
			float radius = i < 12 ? 8 + i * 3 : 55 + (i - 12) * 5;
			double angle = (100 + i * 37 % 160) * Math.PI / 180;
			Make("PeopleNode" + i, At(radius * (float) Math.Cos(angle), radius * (float) Math.Sin(angle)), null, "PeopleNode");
		}
		for (int i = 0; i < 10; i++) {
			// Ten nodes, 36° apart, make a full circle; the radius runs from 20 to 137, and all of
			// them sit at a height of 30.
			double angle = i * 36 * Math.PI / 180;
			float radius = 20 + i * 13;
			Make("AirNode" + i, At(radius * (float) Math.Cos(angle), radius * (float) Math.Sin(angle), 30), null, "AirNode");
		}
		// The four corners of a square; each node points to the next one, and the modulo sends
		// node 3 back to node 0.
		Vector3[] loop = { At(30, -30), At(30, -50), At(50, -50), At(50, -30) };
		CarNode[] carNodes = loop.Select((p, i) => Make("CarNode" + i, p, null, "CarNode").AddComponent<CarNode>()).ToArray();
		for (int i = 0; i < carNodes.Length; i++) {
			carNodes[i].nextNodes = new[] { carNodes[(i + 1) % carNodes.Length].gameObject };
		}

		// Cars, before the player, so that the car door takes F before the player's Toggler does
		car = Car("Car", At(10, -10), false);
		// The door is 1.5 left of the car's centre, just outside its body, which is 2 wide.
		GameObject carDoor = Make("CarDoor", At(8.5f, -10), car.transform, "DoorTrigger");
		Box<BoxCollider>(carDoor, new Vector3(0.2f, 1, 1));
		DoorTrigger doorTrigger = carDoor.AddComponent<DoorTrigger>();
		doorTrigger.car = car;
		doorTrigger.playerSpawn = Make("Seat", At(10, -10), car.transform);
		// The camera point is 6 behind the seat and 2 up.
		doorTrigger.cameraPos = Make("CameraPoint", At(10, -16, 2), car.transform).transform;
		botCar = Car("BotCar", At(30, -40), true);
		// The bot starts at (30, -40), halfway between node 0 at (30, -30) and node 1 at (30,
		// -50), so it heads for node 1 first.
		botCar.GetComponent<Car>().nextNode = carNodes[1].gameObject;

		// Doors, glass, bricks, boxes, money and a crate to drag
		door = Door("Door", At(20, 0));
		prisonDoor = Door("PrisonDoor", At(20, 14));
		playerParams.prisonDoor = prisonDoor;
		// PlayerParams gets both the prison door and the spot beside it.
		playerParams.prisonSpawn = Make("PrisonSpawn", At(22, 14)).transform;
		rollDoor = Make("RollDoor", At(20, 22));
		rollDoor.AddComponent<RollDoor>().zOffset = 3;
		GameObject rollDoorTrigger = Make("RollDoorTrigger", At(17, 22));
		Box<BoxCollider>(rollDoorTrigger, new Vector3(2, 2, 2), true);
		rollDoorTrigger.AddComponent<RollDoorTrigger>().rollDoors = new[] { rollDoor };
		window = Make("Window", At(20, 4));
		window.AddComponent<Renderer>();
		GameObject glass = Make("Glass", At(20, 4), window.transform);
		for (int i = 0; i < 2; i++) {
			// Two pieces, at z 3.7 and 4.3, make up the pane; each is a kinematic body tagged
			// GlassPiece.
			GameObject piece = Make("GlassPiece" + i, At(20, 3.7f + i * 0.6f), glass.transform, "GlassPiece");
			Box<MeshCollider>(piece, new Vector3(0.1f, 1, 0.6f));
			piece.AddComponent<Renderer>();
			Body(piece, true);
		}
		brick = Make("Brick", At(20, 7), null, "BrickPiece");
		Box<MeshCollider>(brick, new Vector3(0.5f, 0.5f, 0.5f));
		brick.AddComponent<Renderer>();
		Body(brick, true);
		mainBox = Make("MainBox", At(20, 9), null, "MainBox");
		Box<MeshCollider>(mainBox, Vector3.one);
		mainBox.AddComponent<Renderer>();
		Body(mainBox, true);
		// Its renderer starts disabled, so a show of its tag lists it as hidden until something
		// enables it.
		Make("BoxPiece", At(20, 9), mainBox.transform).AddComponent<Renderer>().enabled = false;
		// A live copy of the prefab: active, named "Money(Clone)" and placed at (20, 0, 30). The
		// prefab itself stays inactive.
		money = Instantiate(moneyPrefab, At(20, 30));
		crate = Make("Crate", At(20, 34), null, "DragObj");
		Body(crate, true);
		Box<BoxCollider>(crate, new Vector3(0.5f, 0.5f, 0.5f));

		// The player, its camera and the weapons under it
		player = Make("Player", Vector3.zero, null, "Player");
		// Box serves the controller too, sizing it 1 by 2 by 1.
		Box<CharacterController>(player, new Vector3(1, 2, 1));
		player.AddComponent<FirstPersonController>();
		playerParams.firstSpawn = Make("FirstSpawn", Vector3.zero).transform;
		mainCamera = Make("Main Camera", Vector3.zero, player.transform, "MainCamera");
		Box<BoxCollider>(mainCamera, new Vector3(0.4f, 0.4f, 0.4f), true);
		Body(mainCamera, true);
		// Status lists drawn textures by name, so this texture shows up there as "Hint".
		mainCamera.AddComponent<Toggler>().toggler = new Texture2D(16, 16) { name = "Hint" };
		// At puts 1.5 on z, so the joint sits 1.5 in front of the camera, not above it.
		GameObject joint = Make("Joint", At(0, 1.5f), mainCamera.transform);
		joint.AddComponent<SpringJoint>();
		joint.AddComponent<HingeJoint>();
		mainCamera.AddComponent<DragRigidbody>().joint = joint;
		mainCamera.AddComponent<UltimateOrbitCamera>().enabled = false;

		GameObject hands = Make("Hands", Vector3.zero, mainCamera.transform);
		hands.AddComponent<Hand>().slap = Clip("Slap");
		Animator(hands, "isSlap", (0.2f, "PlaySlap"));
		hands.AddComponent<AudioSource>();
		GameObject gun = Make("Gun", Vector3.zero, mainCamera.transform);
		Gun g = gun.AddComponent<Gun>();
		g.blood = blood;
		g.hitParticle = hitParticle;
		g.shot = Clip("Shot");
		g.trigger = Clip("Trigger");
		g.magazineOut = Clip("MagazineOut");
		g.magazineIn = Clip("MagazineIn");
		// Together these fields set the gun's ammunition: ammoAllMax 36 and ammoNowMax 12.
		g.ammoAllMax = 36;
		g.ammoNowMax = 12;
		g.gunPower = 10;
		g.ammoText = ammoText;
		gun.AddComponent<GunShake>();
		Animator(gun, "isReload", (0.3f, "MagazineOut"), (0.8f, "MagazineIn"), (1.2f, "ReloadEnd"));
		gun.AddComponent<AudioSource>();
		GameObject BallHands (string name, GameObject toy) {
			GameObject ballHands = Make(name, Vector3.zero, mainCamera.transform);
			HandsBall handsBall = ballHands.AddComponent<HandsBall>();
			handsBall.handsToy = Make("Toy", Vector3.zero, ballHands.transform);
			handsBall.handsToy.AddComponent<Renderer>();
			handsBall.newToy = toy;
			handsBall.ammoText = ammoText;
			Animator(ballHands, "isDrop", (0.2f, "DropToy"), (0.6f, "RendererOn"));
			return ballHands;
		}
		// The order is what the keys pick: Weapons maps Alpha1 + i to entry i, so 1 is
		// empty-handed, 2 the hands, 3 the gun, 4 the ball and 5 the grenade.
		weapons.weapons = new[] { Make("Empty", Vector3.zero, mainCamera.transform), hands, gun, BallHands("BallHands", ballPrefab), BallHands("GrenadeHands", grenadePrefab) };
	}

	static GameObject Instantiate (GameObject prefab, Vector3 position) {
		return UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
	}

	static GameObject Car (string name, Vector3 position, bool isBot) {
		GameObject obj = Make(name, position);
		Car c = obj.AddComponent<Car>();
		c.isBot = isBot;
		// These are the car's fixed tuning values: carSpeed 300, a body mass of 1000 and three
		// audio sources.
		c.carSpeed = 300;
		c.carHit = Clip("CarHit");
		for (int i = 0; i < 3; i++) {
			obj.AddComponent<AudioSource>();
		}
		Body(obj, false).mass = 1000;
		Box<BoxCollider>(obj, new Vector3(2, 1.5f, 4));
		for (int i = 0; i < 4; i++) {
			// An even i gives x -0.9 and i below 2 gives z -1.4, so for a car at (10, 0, -10)
			// wheel 0 lands at (9.1, 0, -11.4). The arrays are indexed, not assigned, so Car must
			// already hold four slots in each.
			Vector3 wheel = position + At(i % 2 == 0 ? -0.9f : 0.9f, i < 2 ? -1.4f : 1.4f);
			c.wheelColliders[i] = Make("Wheel" + i, wheel, obj.transform).transform;
			Box<WheelCollider>(c.wheelColliders[i].gameObject, new Vector3(0.3f, 0.6f, 0.6f));
			c.wheelMeshes[i] = Make("WheelMesh" + i, wheel, obj.transform).transform;
		}
		// A trigger tagged Car, a little larger than the body (2.2 by 4.2 against 2 by 4).
		Box<BoxCollider>(Make("CarTrigger", position, obj.transform, "Car"), new Vector3(2.2f, 1.5f, 4.2f), true);
		return obj;
	}

	static GameObject Door (string name, Vector3 position) {
		GameObject obj = Make(name, position, null, "Door");
		obj.transform.rotation = Quaternion.Euler(270, 0, 0);
		Door d = obj.AddComponent<Door>();
		d.doorOpen = Clip("DoorOpen");
		d.doorClose = Clip("DoorClose");
		obj.AddComponent<AudioSource>();
		Box<BoxCollider>(obj, new Vector3(0.2f, 2, 1.2f));
		Body(obj, true);
		return obj;
	}

	/// <summary>Turns the player to a yaw and tilts the camera, as the mouse would.</summary>
	public void Turn (float yaw, float pitch = 0) {
		// Both rotations are set outright, not added, so a missing pitch levels the camera.
		player.transform.rotation = Quaternion.Euler(0, yaw, 0);
		mainCamera.transform.localRotation = Quaternion.Euler(pitch, 0, 0);
	}

	/// <summary>Puts the player at a place, facing a yaw.</summary>
	public void Place (Vector3 position, float yaw) {
		player.transform.position = position;
		Turn(yaw);
	}

	/// <summary>Runs one typed command: hold KEY[,KEY...] [FRAMES], wait SECONDS, turn YAW [PITCH], show TAG. A command
	/// that can't be read gives the commands line.</summary>
	public string Command (string line) {
		// Repeated spaces produce no empty words.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Two spare slots, so numbers[2] exists even for "turn 90", whose four slots give a pitch
		// of 0.
		float[] numbers = new float[words.Length + 2];
		bool Numbers (int from) {
			// Each word from index from onward is parsed into numbers[from + i], always with a dot
			// for decimals. Select is lazy, so All stops at the first word that fails; with no
			// words at all it returns true, which is why "hold W" passes.
			return words.Skip(from)
				.Select((word, i) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[from + i]))
				.All(read => read);
		}
		switch (words.FirstOrDefault()) {
		// Each comma-separated name must match a KeyCode name exactly, as in "hold W,LeftShift
		// 50".
		case "hold" when words.Length > 1 && words[1].Split(',').All(Enum.GetNames<KeyCode>().Contains) && Numbers(2):
			KeyCode[] keys = words[1].Split(',').Select(Enum.Parse<KeyCode>).ToArray();
			foreach (KeyCode key in keys) {
				Input.Hold(key);
			}
			// The frame count is truncated, so "hold W 2.7" runs 2 frames, and a missing count
			// runs 1. A count of 0 runs none, so the next frame sees the key both go down and come
			// up without it ever being held.
			for (int i = words.Length > 2 ? (int) numbers[2] : 1; i > 0; i--) {
				Engine.Frame();
			}
			// Release comes after the frames, so GetKeyDown is true only in the first of them, and
			// GetKeyUp shows up in the frame that runs next.
			foreach (KeyCode key in keys) {
				Input.Release(key);
			}
			return "";
		case "wait" when words.Length > 1 && Numbers(1):
			// Run rounds seconds/0.02 to even: "wait 1" runs 50 frames, "wait 0.03" runs 2 and
			// "wait 0.01" runs none.
			Engine.Run(numbers[1]);
			return "";
		case "turn" when words.Length > 1 && Numbers(1):
			// A pitch that is not given reads as 0, the array's default; any words after it are
			// parsed but unused.
			Turn(numbers[1], numbers[2]);
			return "";
		case "show" when words.Length > 1:
			// One line per object with the tag, giving its name, position and Euler angles, plus "
			// hidden" when it has a disabled Renderer; no match gives an empty string.
			return string.Concat(GameObject.FindGameObjectsWithTag(words[1]).Select(o => o.name + " " + o.transform.position + " " + o.transform.eulerAngles
				+ (o.GetComponent<Renderer>() && !o.GetComponent<Renderer>().enabled ? " hidden" : "") + "\n"));
		default:
			// Any line that can't be read ends up here, including an empty one, where
			// FirstOrDefault yields null.
			return "commands: hold KEY[,KEY...] [FRAMES] | wait SECONDS | turn YAW [PITCH] | show TAG\n";
		}
	}

	/// <summary>The HUD texts, the player's position and the textures drawn in the last frame.</summary>
	public string Status () {
		// GUI.drawn is cleared before each OnGUI pass, so this holds only the last frame's draws
		// with some alpha; a texture with an empty name is printed as Fade.
		string drawn = string.Join(" ", GUI.drawn.Where(d => d.color.a > 0).Select(d => d.texture.name == "" ? "Fade" : d.texture.name));
		return "health " + healthText.text + " | wanted " + wantedText.text + " | money " + moneyText.text + " | prison " + prisonText.text
			+ " | ammo " + ammoText.text + " | at " + player.transform.position + " | drew " + drawn;
	}
}
