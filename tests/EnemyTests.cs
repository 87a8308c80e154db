/*
 * Checks the enemy scripts in scenes built with Mission's helpers, stepping Engine.Frame by hand
 * and reading positions, animator bools, hit points and the objects left in the scene. Each test
 * begins with the Enemy helper here, which clears the engine and resets the static kill counter,
 * alert and failure flags that the enemy scripts share. That shared static state is why the
 * assembly switches off parallel test runs. Frames comes from GameTests through the static using.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EnemyTests {
	/// <summary>An empty scene with the player and one enemy at its first waypoint, nothing alerted.</summary>
	static EnemyBehavior Enemy (Vector3 player, params Vector3[] waypoints) {
		// Engine.Clear resets only the engine, so these static flags of the game scripts are
		// cleared here; otherwise a previous test's kill count or alert would carry over.
		Engine.Clear ("Scene1");
		EnemyHealth.counter = 0;
		EnemyBehavior.alert = General.isMissionFailed = AssualtGeneral.isMissionFailed = false;
		Mission.Player (player);
		return Mission.Enemy ("Enemy", new GameObject ("Bar").AddComponent<Image> (), waypoints);
	}

	static FPSPlayer Player () {
		// Mission.Player tags the player "Target", so this finds the one that the helper made.
		return GameObject.FindWithTag ("Target").GetComponent<FPSPlayer> ();
	}

	[Fact]
	public void KillingShotRemovesTheEnemyLeavesItsRagdollAndCountsOnce () {
		var enemy = Enemy (new Vector3 (0, 0, 0), new Vector3 (3, 0, 4)).gameObject;
		var health = enemy.GetComponent<EnemyHealth> ();
		// The first frame runs Start on every component before any damage arrives.
		Engine.Frame (0.1f);
		enemy.SendMessage ("ApplyDamage", 60f);
		Engine.Frame (0.1f);
		Assert.True (enemy);
		Assert.Equal (40, health.hitPoints);
		// Two more shots of 60 land with 40 left, and the test expects one kill counted, so the
		// second shot on a dying enemy must not count again.
		enemy.SendMessage ("ApplyDamage", 60f);
		enemy.SendMessage ("ApplyDamage", 60f);
		Engine.Frame (0.1f);
		Assert.False (enemy);
		Assert.Single (Engine.objects, o => o.name == "Ragdoll(Clone)" && o.transform.position.x == 3 && o.transform.position.z == 4);
		Assert.Equal (1, EnemyHealth.counter);
	}

	[Fact]
	public void PatrolIdlesAtEachWaypointThenGoesOnAndWraps () {
		var enemy = Enemy (new Vector3 (0, 0, 0), new Vector3 (0, 0, 20), new Vector3 (0, 0, 24));
		// Frames of 0.5 s make this idle last two frames.
		enemy.idleTimer = 1;
		Frames (2, 0.5f);
		Assert.Equal (("Idle", 1), (Mission.Action (enemy), enemy.currentindex));
		Frames (2, 0.5f);
		Assert.Equal ("Walking", Mission.Action (enemy));
		// The enemy starts on the first waypoint at z 20, so these frames cover its idle there and
		// then its first step toward z 24.
		Assert.Equal (20.5f, enemy.transform.position.z);
		Frames (6, 0.5f);
		// Index 0 means the enemy has reached the last waypoint at z 24 and wrapped around to the
		// first.
		Assert.Equal (("Idle", 0), (Mission.Action (enemy), enemy.currentindex));
		Frames (3, 0.5f);
		Assert.Equal ("Walking", Mission.Action (enemy));
		Assert.True (enemy.transform.position.z < 24);
	}

	[Fact]
	public void NoPatrolWhileTheTargetIsNearerThanTen () {
		// The player is 8 units from the enemy's start, inside ten, so the enemy is expected to
		// stand still with no animation.
		var enemy = Enemy (new Vector3 (0, 0, 12), new Vector3 (0, 0, 20), new Vector3 (0, 0, 30));
		enemy.idleTimer = 0.5f;
		Frames (4, 0.5f);
		Assert.Equal (("nothing", 20f), (Mission.Action (enemy), enemy.transform.position.z));
		// Moving the player to z -50 puts it 70 units away, which frees the patrol.
		Player ().transform.position = new Vector3 (0, 0, -50);
		Frames (4, 0.5f);
		Assert.Equal ("Walking", Mission.Action (enemy));
		Assert.True (enemy.transform.position.z > 20);
	}

	[Fact]
	public void AlertedEnemyShootsEveryHalfSecondDrainsTheBarToFailureAndStopsFiring () {
		var enemy = Enemy (new Vector3 (0, 0, 0), new Vector3 (0, 0, 20));
		EnemyBehavior.alert = true;
		Frames (1, 0.25f);
		Assert.Equal (100, Player ().hitPoints);
		Frames (1, 0.25f);
		// One shot is 5 hit points, and the bar falls to 0.75, so it loses 0.25 a shot.
		Assert.Equal (("Attack", 95f, 0.75f), (Mission.Action (enemy), Player ().hitPoints, enemy.HealthBar.fillAmount));
		// Forward maps to -z, so the enemy at z 20 has turned to face the player at the origin.
		Assert.Equal (-1, enemy.transform.TransformDirection (Vector3.forward).z, 3);
		Assert.True (enemy.shooting);
		Frames (5, 0.25f);
		Assert.False (General.isMissionFailed);
		// This is the fourth shot, one every second 0.25 s frame, which leaves 80 hit points and
		// would take a bar that loses 0.25 a shot to zero.
		Frames (1, 0.25f);
		Assert.Equal (80, Player ().hitPoints);
		Assert.True (General.isMissionFailed);
		Assert.Contains (Engine.objects, o => o.name == "Gunshot(Clone)");
		EnemyBehavior.alert = false;
		// Seven frames of 0.25 s give the enemy 1.75 s to stop firing.
		Frames (7, 0.25f);
		Assert.False (enemy.shooting || enemy.muzzleFlash.GetComponent<Renderer> ().enabled);
	}

	[Fact]
	public void OnTheEighthMissionEnemiesAttackFromTheStart () {
		var enemy = Enemy (new Vector3 (0, 0, 0), new Vector3 (0, 0, 20));
		enemy.isEighthMission = true;
		Frames (2, 0.25f);
		Assert.True (EnemyBehavior.alert);
		Assert.Equal (95, Player ().hitPoints);
	}

	[Fact]
	public void OnTheNinthMissionTheEnemyRunsToItsCoverAndAttacksFromThere () {
		var enemy = Enemy (new Vector3 (0, 0, 0), new Vector3 (0, 0, 24));
		enemy.isNinthMission = true;
		enemy.coverPoint = new GameObject ("Cover") { transform = { position = new Vector3 (6, 0, 20) } };
		// This position is set before the first frame, so the enemy starts 6.3 units from its
		// cover at (6, 0, 20).
		enemy.transform.position = new Vector3 (0, 0, 18);
		Frames (2, 0.5f);
		Assert.Equal ("Walking", Mission.Action (enemy));
		EnemyBehavior.alert = true;
		Frames (1, 0.5f);
		Assert.Equal ("Run", Mission.Action (enemy));
		Frames (8, 0.5f);
		// The bound of 1.001 allows one unit plus float error.
		Assert.True (Vector3.Distance (enemy.transform.position, enemy.coverPoint.transform.position) <= 1.001f);
		Assert.True (Player ().hitPoints < 100);
	}

	[Fact]
	public void AGunshotEveryEleventhStepAndTheMuzzleFlashOneStepInThree () {
		var enemy = Enemy (new Vector3 (0, 0, 0), new Vector3 (0, 0, 20));
		Frames (1, 0.1f);
		enemy.shooting = true;
		// With shooting forced on and no delay, the next 12 frames show the firing rhythm.
		enemy.shootingDelayTimer = 0;
		string flashes = "";
		for (int i = 0; i < 12; i++) {
			Engine.Frame (0.1f);
			flashes += enemy.muzzleFlash.GetComponent<Renderer> ().enabled ? "x" : ".";
		}
		Assert.Equal ("x..x..x..x..", flashes);
		// Two gunshots in twelve steps fit shots eleven steps apart, on the first step and the
		// twelfth.
		Assert.Equal (2, Engine.objects.FindAll (o => o.name == "Gunshot(Clone)").Count);
	}
}
