/*
 * Plays the scene through scripted input and checks each job's result: weapons and shooting,
 * thrown balls and grenades, doors, money, carrying, driving, the bot car, people and cops,
 * prison, birds, pause and gun sway. Most tests place and turn the player, feed key holds and
 * waits, then assert on object state, text fields, audio and the GUI draws that the stubs record.
 * Where a key must stay held across a turn, or one frame matters, a test drives Input.Hold,
 * Input.Release, Engine.Frame and Engine.Run directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>One test a job of ../shared/jobs.md, driven as a player would.</summary>
public class JobTests : SceneTest {

	[Fact]
	public void J01_KeysDrawOneWeaponAtATimeButNotInACar () {
		for (int n = 0; n < 5; n++) {
			Do("hold Alpha" + (n + 1));
			// Key n + 1 leaves exactly one of the five weapons active, the one at index n.
			Assert.Equal(new[] { n }, Enumerable.Range(0, 5).Where(i => Weapon(i).activeSelf));
			// Only the third weapon, index 2, draws the raised crosshair, while every weapon draws
			// the dot.
			Assert.Equal(n == 2, Drew("CrosshairUp"));
			Assert.True(Drew("Crosshair_Dot"));
		}
		// Pressing F at this spot seats the player in the car, as J12 checks, and after that
		// Alpha3 leaves weapon 0 out instead of drawing weapon 2.
		scene.Place(At(7.5f, -10), 90);
		Do("hold F", "hold Alpha3");
		Assert.True(Weapon(0).activeSelf);
		Assert.False(Weapon(2).activeSelf);
	}

	[Fact]
	public void J02_ShotsHurtPeopleBreakGlassPushBodiesRecoilAndReload () {
		scene.Place(At(30, 10), 90);
		People bum = Put(2, At(33, 10));
		Do("hold Alpha3", "hold Mouse0");
		Assert.Equal(20, Scripts<TestRecoil>().recoilAccel);
		// The raised crosshair must sit above mid-screen by more than 8 plus 30 pixels: with the
		// stub's 720-pixel screen, its top must be under 360 - 8 - 30 = 322.
		Assert.True(GUI.drawn.First(d => d.texture.name == "CrosshairUp").rect.y < Screen.height / 2 - 8 - 30);
		// A single blood object spawns within half a unit of the person who was hit.
		Assert.True(Vector3.Distance(Tagged("Blood").Single().transform.position, bum.transform.position) < 0.5f);
		Do("wait 0.1");
		// One round fired from a full magazine of 12, with 36 in reserve.
		Assert.Equal("11 / 36", scene.ammoText.text);
		Assert.True(bum.GetComponent<Animator>().GetBool("isHit"));
		Shoot(3);
		Assert.False(bum.GetIsDead());
		Shoot(1);
		Assert.True(bum.GetIsDead());

		scene.Place(At(18, 4), 90);
		Shoot(1);
		Assert.False(scene.window.GetComponent<Renderer>().enabled);
		Assert.All(Tagged("GlassPiece"), g => Assert.False(g.GetComponent<Rigidbody>().isKinematic));
		scene.Place(At(18.5f, 30), 90);
		Shoot(1);
		// A shot pushes the money's body along the firing direction, +x after turning to 90.
		Assert.True(scene.money.GetComponent<Rigidbody>().velocity.x > 10);
		Assert.NotEmpty(Tagged("HitParticle"));

		Do("hold R", "wait 1");
		// Six rounds in all have been fired (1 + 3 + 1 + 1 + 1 + 1... that is 1, 3, 1, 1 and 1
		// across the calls), so 12 - 7 = 5 are left and the reserve is still 36 during the reload.
		Assert.Equal("5 / 36", scene.ammoText.text);
		Do("wait 0.3");
		// Reloading moves 7 rounds: 5 + 7 = 12 in the magazine and 36 - 7 = 29 in reserve.
		Assert.Equal("12 / 29", scene.ammoText.text);
		Do("hold R");
		// R with a full magazine must not start the reload animation.
		Assert.False(Weapon(2).GetComponent<Animator>().GetBool("isReload"));
	}

	[Fact]
	public void J03_SlapMakesAPersonAheadReact () {
		scene.Place(At(30, 10), 90);
		People walker = Put(1, At(31.5f, 10));
		// The slap, weapon index 1, makes the person 1.5 units ahead run and plays the Slap clip.
		Do("hold Alpha2", "hold Mouse0", "wait 0.3");
		Assert.True(walker.GetComponent<Animator>().GetBool("isRun"));
		Assert.Equal("Slap", Weapon(1).GetComponent<AudioSource>().lastOneShot.name);
	}

	[Fact]
	public void J04_BallKnocksDownBreaksGlassAndIsGoneAfter20s () {
		scene.Place(At(30, 10), 90);
		People walker = Put(1, At(33, 10));
		Do("hold Alpha4", "hold Mouse0", "wait 0.5");
		// One ball is thrown, so the ball count reads 14.
		Assert.Equal("14", scene.ammoText.text);
		// A disabled animator shows that the ball knocked the walker down without killing it.
		Assert.False(walker.GetComponent<Animator>().enabled);
		Assert.False(walker.GetIsDead());

		scene.Place(At(30, -20), 90);
		People bum = Put(2, At(33, -20));
		Do("hold Alpha3");
		Shoot(3);
		// Three shots leave the bum alive, and a ball thrown afterwards finishes it.
		Do("hold Alpha4", "hold Mouse0", "wait 0.5");
		Assert.True(bum.GetIsDead());

		scene.Place(At(17, 4), 90);
		Do("hold Mouse0", "wait 0.5");
		Assert.False(scene.window.GetComponent<Renderer>().enabled);
		// Twenty seconds after it was thrown, the ball is removed.
		Do("wait 20");
		Assert.Empty(Tagged("Ball"));
	}

	[Fact]
	public void J05_GrenadeExplodesAfter3s () {
		scene.Place(At(16, 2), 0);
		scene.Turn(0, 90);
		Do("hold Alpha5", "hold Mouse0", "wait 2.9");
		// At 2.9 s nothing has exploded yet. The people are placed after the throw, so they are
		// present when it blows.
		Assert.Empty(Tagged("Explosion"));
		People near = Put(1, At(17, 2));
		People far = Put(1, At(45, 2), 1);
		// The extra 0.6 s brings the time to 3.5 s, past the 3 s fuse. The near person is 1 unit
		// from the player's start and dies; the far one is 29 units away and survives.
		Do("wait 0.6");
		Assert.True(near.GetIsDead());
		Assert.False(far.GetIsDead());
		Assert.False(scene.door.GetComponent<Door>().enabled);
		Assert.False(scene.window.GetComponent<Renderer>().enabled);
		Assert.False(scene.brick.GetComponent<Rigidbody>().isKinematic);
		Assert.False(scene.mainBox.GetComponent<Renderer>().enabled);
		Assert.True(scene.car.GetComponent<Rigidbody>().velocity.magnitude > 50);
	}

	[Fact]
	public void J06_GlassAndBricksAreHiddenAndConvexAtStart () {
		Assert.All(Tagged("GlassPiece").Append(scene.brick), g => {
			Assert.False(g.GetComponent<Renderer>().enabled);
			Assert.True(g.GetComponent<MeshCollider>().convex);
		});
		Assert.True(scene.brick.GetComponent<MeshCollider>().isTrigger);
	}

	[Fact]
	public void J07_FSwingsADoorOpenAndShutUnlessLocked () {
		scene.Place(At(18.5f, 0), 90);
		Do("hold F", "wait 2");
		// Open and shut poses are compared by angle, within 1 degree, because the quaternions may
		// differ in sign or rounding.
		Assert.True(Quaternion.Angle(scene.door.transform.localRotation, Quaternion.Euler(270, 90, 0)) < 1);
		Do("hold F", "wait 2");
		Assert.True(Quaternion.Angle(scene.door.transform.localRotation, Quaternion.Euler(270, 0, 0)) < 1);
		scene.door.GetComponent<Door>().LockDoor();
		Do("hold F", "wait 2");
		// A locked door keeps its shut pose when F is pressed.
		Assert.True(Quaternion.Angle(scene.door.transform.localRotation, Quaternion.Euler(270, 0, 0)) < 1);
	}

	[Fact]
	public void J08_RollDoorOpensWhileThePlayerIsInItsTrigger () {
		scene.Place(At(14.5f, 22), 90);
		Do("hold W 25", "wait 2");
		float opened = scene.rollDoor.transform.localPosition.y;
		// While the player stands in its trigger, the roll door rises to between 0.85 and 0.99.
		Assert.InRange(opened, 0.85f, 0.99f);
		Do("hold S 25", "wait 1");
		// After the player walks back out, the door must have dropped more than 0.3 below its open
		// height.
		Assert.True(scene.rollDoor.transform.localPosition.y < opened - 0.3f);
	}

	[Fact]
	public void J09_FTakesMoney () {
		scene.Place(At(18.5f, 30), 90);
		Do("hold F", "wait 0.1");
		// The == comparison uses the stub's operator, which is true once the money object has been
		// destroyed.
		Assert.True(scene.money == null);
		Assert.InRange(int.Parse(scene.moneyText.text.TrimEnd('$')), 102, 119);
	}

	[Fact]
	public void J10_HintShowsOnlyFacingSomethingToUse () {
		scene.Place(At(18.5f, 0), 90);
		Do("wait 0.02");
		// The hint shows while facing the door, hides when turned away, and stays hidden while
		// paused.
		Assert.True(Drew("Hint"));
		scene.Turn(270);
		Do("wait 0.02");
		Assert.False(Drew("Hint"));
		scene.Turn(90);
		Do("hold Escape");
		Assert.False(Drew("Hint"));
	}

	[Fact]
	public void J11_RightMouseCarriesACrateOrABody () {
		Transform joint = scene.mainCamera.GetComponent<DragRigidbody>().joint.transform;
		scene.Place(At(30, 10), 90);
		People walker = Put(1, At(31, 10));
		Do("hold Mouse1");
		// A body is carried on the hinge joint, using the first rigidbody in the person's
		// hierarchy.
		Assert.True(joint.GetComponent<HingeJoint>().connectedBody == walker.GetComponentsInChildren<Rigidbody>()[0]);
		Do("wait 0.02");

		scene.Place(At(18.5f, 34), 90);
		Input.Hold(KeyCode.Mouse1);
		// The held key spans the turn, so the crate stays on the spring joint; Physics.Step pins
		// it exactly to the joint's position.
		Engine.Frame();
		scene.Turn(0);
		Engine.Run(0.1f);
		Assert.Equal(joint.position, scene.crate.transform.position);
		Input.Release(KeyCode.Mouse1);
		Engine.Frame();
		// Releasing the button frees the crate, so after the turn the crate no longer follows the
		// joint.
		Assert.True(joint.GetComponent<SpringJoint>().connectedBody == null);
		scene.Turn(90);
		Engine.Run(0.1f);
		Assert.NotEqual(joint.position, scene.crate.transform.position);

		scene.Turn(0);
		Input.Hold(KeyCode.Mouse1);
		Engine.Frame();
		Assert.True(joint.GetComponent<SpringJoint>().connectedBody == scene.crate.GetComponent<Rigidbody>());
		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		// Console.Error is captured while the player enters the car with a crate held, and
		// restored before any assert, so a failing assert cannot leave it redirected. The car must
		// drop the crate and log nothing.
		Console.SetError(errors);
		scene.Place(At(7.5f, -10), 90);
		Input.Hold(KeyCode.F);
		Engine.Frame();
		Console.SetError(console);
		Assert.True(joint.GetComponent<SpringJoint>().connectedBody == null);
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void J12_FSeatsThePlayerWhoDrivesAndGetsOut () {
		scene.Place(At(7.5f, -10), 90);
		Do("hold Alpha3", "hold F");
		Assert.True(Weapon(0).activeSelf);
		Assert.False(scene.player.GetComponent<FirstPersonController>().enabled);
		UltimateOrbitCamera orbit = scene.mainCamera.GetComponent<UltimateOrbitCamera>();
		Assert.True(orbit.enabled && orbit.target.name == "CameraPoint");
		WheelCollider[] wheels = scene.car.GetComponentsInChildren<WheelCollider>();
		Vector3 seat = scene.player.transform.position;
		Do("hold W 100");
		// With W held, every wheel gets -300 motor torque, and the seated player moves with the
		// car.
		Assert.All(wheels, w => Assert.Equal(-300, w.motorTorque));
		Assert.True(Vector3.Distance(seat, scene.player.transform.position) > 1);
		Do("wait 0.02", "hold S");
		// S while moving forward brakes with 1500. Once the car has stopped, S drives in reverse
		// with +300, and W then brakes again.
		Assert.All(wheels, w => Assert.Equal(1500, w.brakeTorque));
		Do("wait 2", "hold S 10");
		Assert.All(wheels, w => Assert.Equal(300, w.motorTorque));
		Do("hold W");
		Assert.All(wheels, w => Assert.Equal(1500, w.brakeTorque));
		Do("wait 0.02", "hold A");
		// A steers the front wheel at index 0 to -40, and D steers the one at index 1 to +40.
		Assert.Equal(-40, wheels[0].steerAngle);
		Do("wait 0.02", "hold D");
		Assert.Equal(40, wheels[1].steerAngle);
		Do("wait 0.02", "hold Space");
		// Space applies the handbrake torque of 2000 to all wheels.
		Assert.All(wheels, w => Assert.Equal(2000, w.brakeTorque));
		Do("wait 0.02", "hold F");
		Assert.True(scene.player.GetComponent<FirstPersonController>().enabled);
		// F again restores walking and unparents the player from the car.
		Assert.Null(scene.player.transform.parent);
	}

	[Fact]
	public void J13_BotCarSteersAndDrivesFromNodeToNode () {
		Car bot = scene.botCar.GetComponent<Car>();
		WheelCollider[] wheels = scene.botCar.GetComponentsInChildren<WheelCollider>();
		Assert.Equal(0, wheels[0].steerAngle);
		// At the start the bot car runs straight with a torque of -30.
		Assert.Equal(-30, wheels[0].motorTorque);
		scene.botCar.transform.position = At(30, -46);
		Do("wait 0.04");
		Assert.Equal("CarNode2", bot.nextNode.name);
		Assert.Equal(-40, wheels[0].steerAngle);
		// Once placed near its first node, the bot car aims at CarNode2 with a full -40 steer and
		// -200 torque, checked to 3 decimals.
		Assert.Equal(-200, wheels[0].motorTorque, 3);
		Do("wait 6");
		Assert.Equal("CarNode3", bot.nextNode.name);
	}

	[Fact]
	public void J14_PeopleSpawnWalkAndBumsHitComeAndPunch () {
		People[] people = Alive();
		Assert.Equal(15, people.Length);
		Vector3[] before = people.Select(p => p.transform.position).ToArray();
		Do("wait 1");
		// Each of the 15 spawned people walks more than one unit in the first second.
		Assert.All(people.Zip(before), p => Assert.True(Vector3.Distance(p.First.transform.position, p.Second) > 1));
		scene.Place(At(30, 10), 90);
		People bum = Put(2, At(37, 10));
		Do("hold Alpha3", "hold Mouse0", "wait 3");
		// A bum that has been shot comes within 4.5 units of the player and lowers their health.
		Assert.True(Vector3.Distance(bum.transform.position, scene.player.transform.position) < 4.5f);
		Assert.NotEqual("100%", scene.healthText.text);
	}

	[Fact]
	public void J15_AKillMakesThePlayerWantedAndACopComesToPunch () {
		scene.Place(At(30, 10), 90);
		People bum = Put(2, At(33, 10));
		Do("hold Alpha3");
		Shoot(5);
		Assert.True(bum.GetIsDead());
		// A single kill sets the wanted level to one of four.
		Assert.Equal("1/4", scene.wantedText.text);
		People cop = null;
		// Frames are stepped one at a time, at most 300, until a cop spawns. If none appears, cop
		// stays null and the distance check below fails with a null reference.
		for (int i = 0; i < 300 && cop == null; i++) {
			Engine.Frame();
			cop = Alive().FirstOrDefault(p => p.peopleType == 3);
		}
		// The cop spawns between 50 and 100 units from the player.
		Assert.InRange(Vector3.Distance(cop.transform.position, scene.player.transform.position), 50, 100);
		string health = scene.healthText.text;
		Do("wait 25");
		// After 25 s there is still exactly one cop, and it has reached the player and hurt them.
		Assert.Single(Alive().Where(p => p.peopleType == 3));
		Assert.True(Vector3.Distance(cop.transform.position, scene.player.transform.position) < 4.5f);
		Assert.NotEqual(health, scene.healthText.text);
	}

	[Fact]
	public void J16_AWantedPlayerWhoDiesFadesOutAndWakesInPrison () {
		scene.Place(At(30, 10), 90);
		// The first bum is killed to make the player wanted. A second bum is shot once so that it
		// keeps punching.
		Put(2, At(33, 10));
		Do("hold Alpha3");
		Shoot(5);
		Put(2, At(33, 10));
		Shoot(1);
		// Frames are stepped, up to 1000, until the player is dead.
		for (int i = 0; i < 1000 && !Scripts<PlayerParams>().IsDead(); i++) {
			Engine.Frame();
		}
		Assert.Equal("0%", scene.healthText.text);
		Do("hold Alpha3");
		// A dead player cannot draw a weapon, and the camera is detached so that it falls under
		// physics.
		Assert.True(Weapon(0).activeSelf);
		Assert.Null(scene.mainCamera.transform.parent);
		Assert.False(scene.mainCamera.GetComponent<Rigidbody>().isKinematic);
		Do("wait 4");
		// Four seconds after death, the fade overlay is nearly opaque and the sound is turned down
		// below 0.3.
		Assert.True(GUI.drawn.Single(d => d.texture.name == "").color.a > 0.9f);
		Assert.True(AudioListener.volume < 0.3f);
		Do("wait 4.3");
		// After 8.3 s the player wakes at the prison spot, with health and wanted level reset,
		// full volume and no cops left.
		Assert.Equal(new Vector3(22, 0, 14), scene.player.transform.position);
		Assert.Equal("100%", scene.healthText.text);
		Assert.Equal("0/4", scene.wantedText.text);
		Assert.Equal(1, AudioListener.volume);
		Assert.Empty(Alive().Where(p => p.peopleType == 3));
		Assert.True(scene.prisonDoor.GetComponent<Door>().isClosed);
		int days = int.Parse(scene.prisonText.text.Split(' ')[0]);
		Do("wait 1");
		// The prison day count shown decreases as time passes.
		Assert.True(int.Parse(scene.prisonText.text.Split(' ')[0]) < days);
		Do("wait 32");
		// After 32 more seconds, the prison door opens.
		Assert.False(scene.prisonDoor.GetComponent<Door>().isClosed);
	}

	[Fact]
	public void J17_BirdsFlyAndAreReplacedFarAway () {
		GameObject[] birds = Tagged("Bird");
		Assert.Equal(8, birds.Length);
		Vector3 before = birds[0].transform.position;
		Do("wait 1");
		// Each bird flies more than 10 units in a second.
		Assert.True(Vector3.Distance(before, birds[0].transform.position) > 10);
		birds[0].transform.position = new Vector3(0, 30, 300);
		Do("wait 0.02");
		// A bird moved 300 units away is destroyed at once, leaving 7, and a replacement arrives
		// within 4 s.
		Assert.True(birds[0] == null);
		Assert.Equal(7, Tagged("Bird").Length);
		Do("wait 4");
		Assert.Equal(8, Tagged("Bird").Length);
	}

	[Fact]
	public void J18_EscapePausesAndResumes () {
		FirstPersonController walking = scene.player.GetComponent<FirstPersonController>();
		Do("hold Escape");
		// Pausing stops time, frees and shows the cursor, pauses audio, disables walking and skips
		// all GUI draws.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None && AudioListener.pause);
		Assert.False(walking.enabled);
		Assert.Empty(GUI.drawn);
		float time = Time.time;
		Do("hold W 10");
		Assert.Equal(time, Time.time);
		// While paused, holding W neither advances time nor moves the player from the origin.
		Assert.Equal(Vector3.zero, scene.player.transform.position);
		Do("hold Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.True(!Cursor.visible && Cursor.lockState == CursorLockMode.Locked && !AudioListener.pause);
		Assert.True(walking.enabled);
	}

	[Fact]
	public void J19_WalkingSwaysTheGunWhichReturnsToRest () {
		Transform gun = Weapon(2).transform;
		Do("hold Alpha3", "hold W 25");
		// Walking sways the gun away from its rest pose, and 3 s after stopping it is exactly back
		// at zero.
		Assert.NotEqual(Vector3.zero, gun.localPosition);
		Do("wait 3");
		Assert.Equal(Vector3.zero, gun.localPosition);
	}
}
