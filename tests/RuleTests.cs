/*
 * Checks gameplay rules in the demo scene that SceneTest builds fresh for each test: wanted-level
 * thresholds, damage after death, spawning limits, empty weapons, and how people are knocked down,
 * killed, replaced or react to a burp. Each test drives the scene through script calls or command
 * strings passed to Do, advances simulated time with "wait" commands, then asserts on tagged
 * objects, UI text, animator flags and audio. The tests expect the fresh scene to hold 15 people.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : SceneTest {

	[Fact]
	public void WantedUpLevelsAt10_30_80_200AndStaysAbove200 () {
		PlayerParams player = Scripts<PlayerParams>();
		(int points, int level)[] table = { (0, 0), (10, 1), (11, 2), (30, 2), (31, 3), (80, 3), (81, 4), (200, 4), (201, 4) };
		int total = 0;
		foreach ((int points, int level) in table) {
			// WantedUp takes an increment, so only the gain since the last row is passed. For
			// example, the step from 10 to 11 points calls WantedUp(1) and moves the level from 1
			// to 2.
			player.WantedUp(points - total);
			total = points;
			Assert.Equal(level, player.GetWantedLevel());
		}
	}

	[Fact]
	public void DamageWhileDeadChangesNothing () {
		PlayerParams player = Scripts<PlayerParams>();
		// 200 damage kills the player, and the camera velocity is recorded so the second hit can
		// be shown to leave it unchanged.
		player.Damage(200, Vector3.forward);
		Vector3 tumble = scene.mainCamera.GetComponent<Rigidbody>().velocity;
		player.Damage(20, Vector3.forward);
		Assert.Equal("0%", scene.healthText.text);
		Assert.Equal(tumble, scene.mainCamera.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void SpawnPeopleOfType4SpawnsNothingAndACopNeedsANode50To100Away () {
		PeopleSpawner spawner = Scripts<PeopleSpawner>();
		spawner.SpawnPeople(4, 5);
		Assert.Equal(15, Tagged("People").Length);
		// With the player at (500,0), the test expects no node 50 to 100 away, so no cop is added.
		scene.Place(At(500, 0), 0);
		spawner.SpawnPeople(3, 50);
		Assert.Equal(15, Tagged("People").Length);
		scene.Place(Vector3.zero, 0);
		spawner.SpawnPeople(3, 50);
		GameObject cop = Tagged("People").Last();
		Assert.Equal(3, cop.GetComponent<People>().peopleType);
		Assert.InRange(Vector3.Distance(cop.transform.position, Vector3.zero), 50, 100);
	}

	[Fact]
	public void AGunWithAnEmptyMagazineOnlyClicks () {
		scene.Place(At(30, 10), 90);
		Do("hold Alpha3", "wait 0.02");
		// Alpha3 selected weapon index 2, whose magazine is then emptied.
		Weapon(2).GetComponent<Gun>().ammoNow = 0;
		Do("hold Mouse0", "wait 0.02");
		Assert.Equal("Trigger", Weapon(2).GetComponent<AudioSource>().lastOneShot.name);
		Assert.Equal("0 / 36", scene.ammoText.text);
		Assert.Equal(0, Scripts<TestRecoil>().recoilAccel);
	}

	[Fact]
	public void NoBallIsThrownAt0Balls () {
		scene.Place(At(30, 10), 90);
		Do("hold Alpha4");
		// Fifteen throws are expected to use up every ball, and the wait lets the last throw land.
		for (int i = 0; i < 15; i++) {
			Do("hold Mouse0", "wait 0.02");
		}
		Do("wait 0.3");
		Assert.Equal("0", scene.ammoText.text);
		Assert.Equal(15, Tagged("Ball").Length);
		Do("hold Mouse0", "wait 0.3");
		Assert.Equal(15, Tagged("Ball").Length);
	}

	[Fact]
	public void AStrongHitKnocksAPersonDownWhoGetsUpAndWalksOn () {
		// Putting a pedestrian where the car stands makes the car hit it.
		People walker = Put(1, scene.car.transform.position);
		Do("wait 0.02");
		Assert.False(walker.GetComponent<Animator>().enabled);
		Do("wait 2.2");
		Assert.True(walker.GetComponent<Animator>().enabled);
		Do("wait 1");
		Assert.True(walker.GetComponent<Animator>().GetBool("isWalk"));
		Vector3 risen = walker.transform.position;
		Do("wait 0.5");
		Assert.NotEqual(risen, walker.transform.position);
	}

	[Fact]
	public void AKilledPersonDropsMoneyIsReplacedAndRemoved () {
		People walker = Put(1, At(30, 10));
		int money = Tagged("Money").Length;
		// Reseeding fixes the random drop at two money objects.
		Random.InitState(2);
		walker.HitMe(100, true, false, scene.player);
		Assert.True(walker.GetIsDead());
		Assert.False(walker.GetComponent<Animator>().enabled);
		Assert.Equal(money + 2, Tagged("Money").Length);
		Do("wait 35.1");
		// Unity's == reports a destroyed object as null.
		Assert.True(walker == null);
		Assert.Equal(15, Alive().Count(p => p.peopleType != 3));
	}

	[Fact]
	public void APersonPast100IsReplaced () {
		People walker = Alive()[0];
		walker.transform.position = At(0, 150);
		Do("wait 0.02");
		Assert.True(walker == null);
		Assert.Equal(14, Tagged("People").Length);
		Do("wait 5");
		Assert.Equal(15, Tagged("People").Length);
		Assert.All(Tagged("People"), p => Assert.True(p.transform.position.magnitude < 100));
	}

	[Fact]
	public void BurpReactionLaughsOrOneInFiveReactsAsIfHit () {
		People[] people = Alive().Where(p => p.peopleType == 1).ToArray();
		foreach (People p in people) {
			p.BurpReaction(scene.player);
		}
		Do("wait 1.1");
		int reacted = people.Count(p => p.GetComponent<Animator>().GetBool("isRun"));
		// The null-conditional covers people who played no sound.
		int laughed = people.Count(p => p.GetComponent<AudioSource>().lastOneShot?.name == "Laugh");
		Assert.Equal(people.Length, reacted + laughed);
		Assert.InRange(reacted, 1, people.Length / 2);
	}
}
