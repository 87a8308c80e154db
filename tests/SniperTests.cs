/*
 * Tests the sniper and assault mission flow through the static GameTests helpers. Each test builds
 * a scene with Mission or GameTests.Assault, advances it with Engine.Frame or Frames, then checks
 * panels, static flags, PlayerPrefs keys and the SDK calls recorded in Sdk.calls. Mission1 adds a
 * waypoint character that starts disabled, so tests can see General start and stop it. Shows
 * reduces the recorded calls to the networks whose ads were shown. Much of the checked state is
 * static, so tests set it before a frame and assert on it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests;

public class SniperTests {
	/// <summary>Scene1 with a kill target of 2 and a waypoints character that stands still until General starts it.</summary>
	static General Mission1 (out GameObject character) {
		var general = Mission.Sniper ("Scene1", 2);
		general.isWaypoinsMission = true;
		// The same object becomes both General's Character and the caller's out value, so tests
		// can inspect what General does to it.
		general.Character = character = new GameObject ("Character");
		var walk = character.AddComponent<WayPoints> ();
		// A single waypoint straight ahead on z gives a movement that one coordinate can measure.
		walk.waypoints = new[] { new GameObject ("Waypoint") { transform = { position = new Vector3 (0, 0, 10) } }.transform };
		// Both components start disabled, so any later walking or animating shows that General
		// enabled them.
		walk.enabled = false;
		character.AddComponent<Animator> ().enabled = false;
		return general;
	}

	static string[] Shows () {
		// Keeps calls containing ".show" in any case and returns the text before the first dot.
		// For example, "StartApp.showAd" gives "StartApp", while "AdMob.Banner.BOTTOM_LEFT" is
		// dropped.
		return Sdk.calls.Where (c => c.Contains (".show", StringComparison.OrdinalIgnoreCase)).Select (c => c.Split ('.') [0]).ToArray ();
	}

	[Fact]
	public void StartHidesThePanelsResetsTheMissionAndWalksTheCharacter () {
		var general = Mission1 (out var character);
		// Every flag is set to the opposite of its expected start value, so the asserts after the
		// first frame prove that start-up resets each one.
		General.isMissionComplete = General.isMissionFailed = EnemyBehavior.alert = AudioListener.pause = true;
		EnemyHealth.counter = 5;
		general.showGun.SetActive (false);
		Time.timeScale = 0;
		Engine.Frame (0.5f);
		Assert.False (general.completePanel.activeSelf || general.failPanel.activeSelf || general.pausePanel.activeSelf);
		Assert.True (general.showGun.activeSelf);
		// The banner request is the only SDK call expected at start, and later tests rely on it
		// being first.
		Assert.Equal (new[] { "AdMob.Banner.BOTTOM_LEFT" }, Sdk.calls);
		Assert.False (General.isMissionComplete || General.isMissionFailed || EnemyBehavior.alert || AudioListener.pause);
		Assert.Equal (0, EnemyHealth.counter);
		Assert.Equal (1, Time.timeScale);
		Assert.True (character.GetComponent<Animator> ().enabled);
		Frames (2);
		// A z of 1 after two frames shows the character is moving toward the waypoint at z 10.
		Assert.Equal (1, character.transform.position.z, 3);
	}

	[Fact]
	public void PauseFreezesTheMissionStopsTheCharacterAndShowsOneAd () {
		var general = Mission1 (out var character);
		Frames (2);
		// Zooming is turned on first so the pause can be seen switching it off.
		general.RF_Zoom.GetComponent<Gun> ().Zooming = true;
		InputManager.Press ("Pause");
		Frames (1);
		Assert.True (general.pausePanel.activeSelf);
		Assert.False (general.showGun.activeSelf || general.RF_Zoom.GetComponent<Gun> ().Zooming);
		Assert.Equal (0, Time.timeScale);
		Assert.True (AudioListener.pause);
		Assert.False (character.GetComponent<WayPoints> ().enabled || character.GetComponent<Animator> ().enabled);
		// Skip (1) drops the start-up banner call, leaving only the calls that the pause caused.
		Assert.Equal (new[] { "StartApp.showAd", "StartApp.loadAd" }, Sdk.calls.Skip (1));
		// Time is restarted, so a character that still stays put is being held by its disabled
		// components rather than by the frozen clock.
		Time.timeScale = 1;
		var stopped = character.transform.position;
		Frames (2);
		Assert.Equal (stopped.z, character.transform.position.z);
	}

	[Theory]
	[InlineData ("pause", "UnityAds Heyzap AppLovin StartApp")]
	[InlineData ("complete", "UnityAds AppLovin Heyzap StartApp")]
	[InlineData ("failed", "Heyzap UnityAds AppLovin StartApp")]
	[InlineData ("assault pause", "UnityAds Heyzap StartApp")]
	[InlineData ("assault complete", "UnityAds Heyzap StartApp")]
	[InlineData ("assault failed", "Heyzap UnityAds StartApp")]
	public void EachEndShowsTheFirstReadyNetworkInItsOrderOncePerLoad (string trigger, string order) {
		// Each pass of the loop builds a fresh scene and expects networks[i] to be the one shown.
		var networks = order.Split (' ');
		for (int i = 0; i < networks.Length; i++) {
			if (trigger.StartsWith ("assault")) {
				GameTests.Assault ("Scene11", 1);
			} else {
				Mission.Sniper ("Scene1", 1);
			}
			// Readies networks[i] and every network after it, so networks[i] is the first ready
			// one in the order. For example, with i = 1 in the pause order, Heyzap, AppLovin and
			// StartApp are ready and Heyzap is expected.
			Sdk.ready.UnionWith (networks.Skip (i));
			Engine.Frame (0.5f);
			if (trigger.EndsWith ("pause")) {
				InputManager.Press ("Pause");
			}
			// Both General and AssualtGeneral flags are set, so the same steps drive either
			// mission kind.
			General.isMissionComplete = AssualtGeneral.isMissionComplete = trigger.EndsWith ("complete");
			General.isMissionFailed = AssualtGeneral.isMissionFailed = trigger.EndsWith ("failed");
			Frames (2);
			// A second end trigger after the first one: still seeing a single show proves the ad
			// is shown only once per load.
			General.isMissionFailed = AssualtGeneral.isMissionFailed = true;
			InputManager.Press ("Pause");
			Frames (2);
			Assert.Equal (new[] { networks [i] }, Shows ());
		}
	}

	[Fact]
	public void ButtonsResumeReloadAndOpenTheirPages () {
		var general = Mission1 (out var character);
		Frames (1);
		InputManager.Press ("Pause");
		Frames (1);
		general.ResumeButton ();
		Assert.False (general.pausePanel.activeSelf);
		Assert.True (general.showGun.activeSelf && general.RF_Zoom.GetComponent<Gun> ().Zooming);
		Assert.Equal (1, Time.timeScale);
		Assert.False (AudioListener.pause);
		Assert.True (character.GetComponent<WayPoints> ().enabled && character.GetComponent<Animator> ().enabled);
		var asked = new List<string> ();
		// Each button is pressed in turn, and the level it asks for is recorded.
		foreach (Action button in new Action[] { general.RestartButton, general.NextButton, general.Continue, general.MainMenuButton }) {
			button ();
			asked.Add (Application.levelAsked);
		}
		Assert.Equal (new[] { "Scene1", "_SniperLevels", "Scene2", "LoadingScreen" }, asked);
		general.RateUsButton ();
		Assert.StartsWith ("https://play.google.com/store/apps/details?id=", Application.urlOpened);
		// After MainMenuButton asks for LoadingScreen, the loading component is expected to ask
		// for MainMenu in its turn.
		Engine.Clear ("LoadingScreen");
		new GameObject ("Loading").AddComponent<LoadingScreen> ();
		Engine.Frame (0.5f);
		Assert.Equal ("MainMenu", Application.levelAsked);
	}

	[Fact]
	public void CompletesOnlyAfterTheKillTargetAndTheTimerThenUnlocksAndShowsTheAd () {
		var general = Mission.Sniper ("Scene1", 2);
		Mission.Player (new Vector3 (0, 0, 0));
		Mission.Enemy ("Enemy", new GameObject ("Bar").AddComponent<Image> (), new Vector3 (0, 0, 20));
		Sdk.ready.Add ("UnityAds");
		Frames (1);
		// One kill is below the target of two, so no completion may follow from it.
		EnemyHealth.counter = 1;
		Frames (8);
		EnemyHealth.counter = 2;
		// Even with the target reached, completion waits for a timer. It has not fired after five
		// frames but has after two more.
		Frames (5);
		Assert.False (General.isMissionComplete);
		Assert.Equal (0, PlayerPrefs.GetInt ("Level01"));
		Frames (2);
		Assert.True (general.completePanel.activeSelf);
		Assert.False (general.showGun.activeSelf || general.RF_Zoom.GetComponent<Gun> ().Zooming);
		Assert.True (AudioListener.pause);
		Assert.Equal (1, PlayerPrefs.GetInt ("Level01"));
		Assert.Equal (new[] { "UnityAds" }, Shows ());
		Assert.Contains ("Analytics.LevelCompleted", Sdk.calls);
		Assert.Equal (0, Time.timeScale);
		// An alert raised after completion must not turn the mission into a failure.
		EnemyBehavior.alert = true;
		Frames (4);
		Assert.False (General.isMissionFailed);
	}

	/// <summary>
	/// Supplies scene numbers 1 to 20, one per test case.
	/// </summary>
	public static IEnumerable<object[]> Scenes => Enumerable.Range (1, 20).Select (n => new object[] { n });

	[Theory]
	[MemberData (nameof (Scenes))]
	public void EachSceneUnlocksItsOwnKey (int n) {
		// Scenes 1 to 10 are sniper missions, and scenes 11 to 20 are assault missions.
		if (n <= 10) {
			Mission.Sniper ("Scene" + n, 1);
		} else {
			GameTests.Assault ("Scene" + n, 1);
		}
		Engine.Frame (0.5f);
		EnemyHealth.counter = 1;
		Frames (7);
		// Collects every unlock key currently set to 1, from Level01 to Level20 plus "Assualt".
		// For example, n = 7 must leave only "Level07".
		var keys = Enumerable.Range (1, 20).Select (k => $"Level{k:D2}").Append ("Assualt").Where (k => PlayerPrefs.GetInt (k) == 1);
		// Scene 5 is the one case expected to unlock a second key, "Assualt".
		Assert.Equal (n == 5 ? new[] { "Level05", "Assualt" } : new[] { $"Level{n:D2}" }, keys);
	}

	[Fact]
	public void FailureShowsTheFailPanelTheEventAndTheAd () {
		var general = Mission.Sniper ("Scene1", 2);
		// Heyzap comes before UnityAds in the failure order, so Heyzap is the expected show.
		Sdk.ready.UnionWith (new[] { "Heyzap", "UnityAds" });
		Frames (1);
		General.isMissionFailed = true;
		Frames (1);
		Assert.True (general.failPanel.activeSelf);
		Assert.False (general.completePanel.activeSelf || general.showGun.activeSelf);
		Assert.True (AudioListener.pause);
		Assert.Equal (new[] { "Heyzap" }, Shows ());
		Assert.Contains ("Analytics.LevelFailed", Sdk.calls);
	}

	[Fact]
	public void AnEnemyAtTheGuardedSpotFailsTheMission () {
		var general = Mission.Sniper ("Scene1", 2);
		Frames (1);
		// A collider without the Enemy tag is ignored at the guarded spot.
		general.SendMessage ("OnTriggerEnter", new GameObject ("Rock").AddComponent<Collider> ());
		Assert.False (General.isMissionFailed);
		general.SendMessage ("OnTriggerEnter", new GameObject ("Enemy") { tag = "Enemy" }.AddComponent<Collider> ());
		Assert.True (General.isMissionFailed);
	}

	[Fact]
	public void OnTheFifthMissionTheEnemyPlacesABombAndTheMissionFailsFiveSecondsLater () {
		var general = Mission.Sniper ("Scene5", 2);
		general.isFifthMission = true;
		// The bomb is expected at this x position, which ties the spawn point to General's own
		// transform.
		general.transform.position = new Vector3 (4, 0, 2);
		Frames (1);
		general.SendMessage ("OnTriggerEnter", new GameObject ("Enemy") { tag = "Enemy" }.AddComponent<Collider> ());
		Assert.Single (Engine.objects, o => o.name == "Bomb(Clone)" && o.transform.position.x == 4);
		// Nine frames leave the mission running, and the tenth fails it, matching the five seconds
		// in the test name.
		Frames (9);
		Assert.False (General.isMissionFailed);
		Frames (1);
		Assert.True (General.isMissionFailed);
	}

	[Fact]
	public void AgentHealthDrainsOverItsTimeAndFailsOnlyWhenEmpty () {
		Mission.Sniper ("Scene1", 2);
		var agent = new GameObject ("Agent").AddComponent<AgentHealth> ();
		agent.Healthbar = new GameObject ("Bar").AddComponent<UnityEngine.UI.Image> ();
		agent.waitTime = 4;
		Frames (7);
		// The expected 0.125 is the fraction of the four-second wait time still remaining after
		// seven frames, and the eighth frame empties the bar and fails the mission.
		Assert.Equal (0.125f, agent.Healthbar.fillAmount, 3);
		Assert.False (General.isMissionFailed);
		Frames (1);
		Assert.True (General.isMissionFailed);
	}

	[Fact]
	public void AlliesCountDownEveryFiveSecondsThenTheMissionFails () {
		Mission.Sniper ("Scene10", 2);
		var allies = new GameObject ("Allies").AddComponent<Level10Allies> ();
		allies.AlliesRemaining = new GameObject ("Text").AddComponent<UnityEngine.UI.Text> ();
		var shown = new List<string> ();
		for (int i = 0; i < 5; i++) {
			// Each Frames (1, 5) call is one countdown step, and the text is read after each step.
			Frames (1, 5);
			shown.Add (allies.AlliesRemaining.text);
			Assert.False (General.isMissionFailed);
		}
		Assert.Equal (new[] { 5, 4, 3, 2, 1 }.Select (n => "Allies Remaining: " + n), shown);
		// One more step after the count reaches 1 fails the mission.
		Frames (1, 5);
		Assert.True (General.isMissionFailed);
	}
}
