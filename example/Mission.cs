// The start: it does the engine's part for one sniper mission, Scene1, built out of the game's own components as the
// scene would set them, and prints what the scene shows after each step. The tests build their scenes with it too.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Mission {
	/// <summary>The build list: the loading scene, the menu, the two level choices, then Scene1 to Scene20.</summary>
	public static readonly string[] Levels = new[] { "LoadingScreen", "MainMenu", "_SniperLevels", "AssualtLevels" }
		.Concat (Enumerable.Range (1, 20).Select (n => "Scene" + n)).ToArray ();

	/// <summary>Clears the scene with level loaded, and sets up General with its panels, gun view, zoom and bomb.</summary>
	public static General Sniper (string level, int counter) {
		Application.levels = Levels;
		Engine.Clear (level);
		var general = new GameObject ("General").AddComponent<General> ();
		general.completePanel = new GameObject ("CompletePanel");
		general.failPanel = new GameObject ("FailPanel");
		general.pausePanel = new GameObject ("PausePanel");
		general.showGun = new GameObject ("GunView");
		general.RF_Zoom = new GameObject ("RF_Zoom");
		general.RF_Zoom.AddComponent<Gun> ();
		general.bomb = new GameObject ("Bomb");
		general.counter = counter;
		return general;
	}

	/// <summary>The player that the enemies look for, tagged "Target", with a collider for their shots.</summary>
	public static FPSPlayer Player (Vector3 at) {
		var player = new GameObject ("Player") { tag = "Target", transform = { position = at } };
		player.AddComponent<Collider> ();
		return player.AddComponent<FPSPlayer> ();
	}

	/// <summary>An enemy at its first waypoint, with its health, agent, animator and the parts that it shoots with.</summary>
	public static EnemyBehavior Enemy (string name, Image healthBar, params Vector3[] waypoints) {
		var enemy = new GameObject (name) { tag = "Enemy", transform = { position = waypoints [0] } };
		enemy.AddComponent<Collider> ();
		enemy.AddComponent<NavMeshAgent> ();
		enemy.AddComponent<EnemyHealth> ().enemyRagdoll = new GameObject ("Ragdoll");
		var behavior = enemy.AddComponent<EnemyBehavior> ();
		behavior.soldierAnim = enemy.AddComponent<Animator> ();
		behavior.waypoints = waypoints.Select (p => new GameObject ("Waypoint") { transform = { position = p } }).ToArray ();
		behavior.muzzleFlash = new GameObject ("MuzzleFlash").AddComponent<Renderer> ().transform;
		behavior.rayCastEmitter = enemy.transform;
		behavior.shootSound = new GameObject ("Gunshot");
		behavior.HealthBar = healthBar;
		return behavior;
	}

	/// <summary>What the enemy's animator plays.</summary>
	public static string Action (EnemyBehavior enemy) {
		return new[] { "Walking", "Idle", "Run", "Attack" }.FirstOrDefault (enemy.soldierAnim.GetBool) ?? "nothing";
	}

	static General general;
	static EnemyBehavior[] enemies;
	static Image agentBar;
	static int seen;

	public static void Main () {
		// Each enemy logs every frame through Debug.Log; those lines are left out here.
		Console.SetError (TextWriter.Null);
		general = Sniper ("Scene1", 2);
		Player (new Vector3 (0, 0, 0));
		agentBar = new GameObject ("Agent").AddComponent<AgentHealth> ().Healthbar = new GameObject ("AgentHealthBar").AddComponent<Image> ();
		enemies = new[] {
			Enemy ("Enemy1", agentBar, new Vector3 (20, 0, 0), new Vector3 (20, 0, 8)),
			Enemy ("Enemy2", agentBar, new Vector3 (-20, 0, 10), new Vector3 (-12, 0, 10)),
		};
		Sdk.ready.Add ("Heyzap");
		Play ("The mission starts", 1);
		Play ("The enemies patrol for six seconds", 12);
		TouchControlsKit.InputManager.Press ("Pause");
		Play ("Pause is pressed", 1);
		general.ResumeButton ();
		Play ("Resume is pressed", 1);
		foreach (var enemy in enemies) {
			enemy.SendMessage ("ApplyDamage", 100f);
			Play ("The player shoots " + enemy.gameObject.name, 1);
		}
		while (!general.completePanel.activeSelf) {
			Engine.Frame (0.5f);
		}
		Play ("The mission is complete", 0);
	}

	/// <summary>Runs frames of half a second, then prints what the scene shows.</summary>
	static void Play (string step, int frames) {
		for (int i = 0; i < frames; i++) {
			Engine.Frame (0.5f);
		}
		string panel = general.completePanel.activeSelf ? "complete" : general.failPanel.activeSelf ? "fail"
			: general.pausePanel.activeSelf ? "pause" : "none";
		Console.WriteLine ($"{step} (at {Time.time} s):");
		Console.WriteLine ($"  panel: {panel}, time scale: {Time.timeScale}, zoom: {(general.RF_Zoom.GetComponent<Gun> ().Zooming ? "on" : "off")}, "
			+ $"agent health: {agentBar.fillAmount:F2}, kills: {EnemyHealth.counter} of {general.counter}, Level01: {PlayerPrefs.GetInt ("Level01")}");
		foreach (var enemy in enemies) {
			Console.WriteLine ($"  {enemy.gameObject.name}: " + (enemy ? $"{Action (enemy)} at {enemy.transform.position}" : "killed"));
		}
		var calls = Sdk.calls.Skip (seen).GroupBy (c => c).Select (g => g.Count () > 1 ? $"{g.Key} x{g.Count ()}" : g.Key);
		Console.WriteLine ("  ads and events: " + (calls.Any () ? string.Join (", ", calls) : "none"));
		seen = Sdk.calls.Count;
	}
}
