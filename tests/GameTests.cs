/*
 * Checks the assault mission manager, the weapon menu and the small effect scripts. Each test
 * builds its scene by hand, steps Engine.Frame, and then reads panels, Time.timeScale,
 * PlayerPrefs, the level asked for and the SDK calls that the stubs record. Assault is the assault
 * counterpart of Mission.Sniper, and Frames, which EnemyTests uses as well, runs a number of equal
 * frames. The first test sets the shared flags to wrong values before the first frame, to check
 * that starting the assault mission clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	/// <summary>An assault mission scene: AssualtGeneral with its three panels, its ammo text and a kill target.</summary>
	public static AssualtGeneral Assault (string level, int counter) {
		// This list must be set before Clear, which looks the level up in it: Scene11 is index 14,
		// because four scenes come before Scene1.
		Application.levels = Mission.Levels;
		Engine.Clear (level);
		var general = new GameObject ("AssualtGeneral").AddComponent<AssualtGeneral> ();
		general.completePanel = new GameObject ("CompletePanel");
		general.failPanel = new GameObject ("FailPanel");
		general.pausePanel = new GameObject ("PausePanel");
		general.AmmoText1 = new GameObject ("Ammo").AddComponent<Text> ();
		general.counter = counter;
		return general;
	}

	/// <summary>
	/// Each frame lasts 0.5 s unless stated otherwise, so a count of n frames advances Time.time by
	/// n times the seconds while timeScale is 1.
	/// </summary>
	public static void Frames (int count, float seconds = 0.5f) {
		for (int i = 0; i < count; i++) {
			Engine.Frame (seconds);
		}
	}

	[Fact]
	public void AssaultStartsShowsTheAmmoAndPausesWithAnAd () {
		var general = Assault ("Scene11", 2);
		AssualtGeneral.isMissionComplete = AssualtGeneral.isMissionFailed = EnemyBehavior.alert = AudioListener.pause = true;
		EnemyHealth.counter = 5;
		Time.timeScale = 0;
		AmmoText.AmmoGui3 = 7;
		AmmoText.AmmoGui4 = 30;
		// timeScale is 0 when this frame begins, so its deltaTime is 0 and Time.time stays at 0.
		Frames (1);
		Assert.False (general.completePanel.activeSelf || general.failPanel.activeSelf || general.pausePanel.activeSelf);
		Assert.False (AssualtGeneral.isMissionComplete || AssualtGeneral.isMissionFailed || EnemyBehavior.alert || AudioListener.pause);
		Assert.Equal ((0, 1f), (EnemyHealth.counter, Time.timeScale));
		// The text is built from AmmoGui3 (7) and AmmoGui4 (30).
		Assert.Equal ("Ammo :7/30", general.AmmoText1.text);
		// The press counts only in the next frame, so one frame has to run before the pause shows.
		InputManager.Press ("Pause");
		Frames (1);
		Assert.True (general.pausePanel.activeSelf && AudioListener.pause);
		Assert.Equal (0, Time.timeScale);
		// Engine.Clear emptied Sdk.ready, so no interstitial network is ready, and only the AdMob
		// banner and the StartApp calls are expected.
		Assert.Equal (new[] { "AdMob.Banner.TOP_LEFT", "StartApp.showAd", "StartApp.loadAd" }, Sdk.calls);
		// The button is called directly with no frame, so it must restore the pause panel, the
		// audio and timeScale by itself.
		general.ResumeButton ();
		Assert.False (general.pausePanel.activeSelf || AudioListener.pause);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void AssaultCompletesByTheKillCountAndFreezesTime () {
		var general = Assault ("Scene12", 2);
		Frames (1);
		// The kill count is set after the first frame, so the reset done on start does not undo
		// it.
		EnemyHealth.counter = 2;
		Frames (5);
		// At 3.0 s the level is not yet saved, and by 4.0 s it is, so completion follows the kills
		// only after a delay.
		Assert.Equal (0, PlayerPrefs.GetInt ("Level12"));
		Frames (2);
		Assert.True (general.completePanel.activeSelf && AudioListener.pause);
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (1, PlayerPrefs.GetInt ("Level12"));
	}

	[Fact]
	public void AssaultFailsWhenTheEnemiesKillThePlayer () {
		var general = Assault ("Scene11", 2);
		var player = Mission.Player (new Vector3 (0, 0, 0));
		player.hitPoints = 10;
		// A null health bar and SniperMission false route the damage to FPSPlayer, which sets
		// AssualtGeneral.isMissionFailed.
		Mission.Enemy ("Enemy", null, new Vector3 (0, 0, 20)).SniperMission = false;
		Frames (1, 0.25f);
		EnemyBehavior.alert = true;
		Frames (2, 0.25f);
		// One 5-point shot leaves 5 of the 10 hit points; the next takes 5 - 5 to 0, which is not
		// above zero, so FPSPlayer marks the mission failed.
		Assert.Equal (5, player.hitPoints);
		Assert.False (AssualtGeneral.isMissionFailed);
		Frames (3, 0.25f);
		Assert.True (general.failPanel.activeSelf);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void AssaultButtonsLoadTheirLevels () {
		var general = Assault ("Scene11", 2);
		var asked = new List<string> ();
		foreach (Action button in new Action[] { general.RestartButton, general.NextButton, general.Continue, general.MainMenuButton }) {
			button ();
			asked.Add (Application.levelAsked);
		}
		// Restart reloads Scene11, Next goes to the level choice, Continue goes to Scene12, and
		// the main menu goes through scene 0, which LoadingScreen points at index 1, MainMenu.
		Assert.Equal (new[] { "Scene11", "AssualtLevels", "Scene12", "LoadingScreen" }, asked);
		Assert.Equal (1, LoadingScreen.leveltoload);
		general.RateUsButton ();
		Assert.StartsWith ("https://play.google.com/store/apps/details?id=", Application.urlOpened);
	}

	[Fact]
	public void WeaponChoiceLocksTheAssaultUntilUnlockedAndLoadsTheChosenMode () {
		Engine.Clear ("MainMenu");
		var menu = new GameObject ("Menu").AddComponent<WeaponSelectionManager> ();
		menu.weaponPanel = new GameObject ("WeaponPanel");
		menu.ActionCamera = new GameObject ("ActionCamera");
		menu.ActionCamera.SetActive (false);
		menu.AssualtL = new GameObject ("AssaultLock");
		// No "Assualt" key exists after Clear, so GetInt gives 0 and the assault lock is expected
		// to show.
		FPSInputControllerMobile.SniperWeapon = false;
		Frames (1);
		Assert.False (menu.weaponPanel.activeSelf);
		Assert.True (menu.AssualtL.activeSelf);
		PlayerPrefs.SetInt ("Assualt", 1);
		Frames (1);
		Assert.False (menu.AssualtL.activeSelf);
		menu.weaponPanel.SetActive (true);
		menu.Sniper ();
		Assert.Equal ("_SniperLevels", Application.levelAsked);
		Assert.True (FPSInputControllerMobile.SniperWeapon && menu.ActionCamera.activeSelf);
		Assert.False (menu.weaponPanel.activeSelf);
		menu.Assualt ();
		Assert.Equal ("AssualtLevels", Application.levelAsked);
	}

	[Fact]
	public void BulletsSpinAndFlyUntilTheyHitOrTwoSecondsPass () {
		Engine.Clear ("Scene1");
		var bullet = new GameObject ("Bullet").AddComponent<Destroyer> ();
		bullet.isBullet = true;
		bullet.bulletSpeed = 60;
		var other = new GameObject ("Shell").AddComponent<Destroyer> ().gameObject;
		Frames (3);
		// A speed of 60 over three frames of 0.5 s gives 90 along z.
		Assert.Equal (90, bullet.transform.position.z, 3);
		// Right mapping to -y means the bullet has rolled about its forward axis.
		Assert.Equal (-1, bullet.transform.TransformDirection (Vector3.right).y, 3);
		Frames (1);
		// Both objects are alive at 2.0 s and gone at 2.5 s, which fits a two-second Destroy
		// started in the first frame at 0.5 s.
		Assert.True (bullet && other);
		Frames (1);
		Assert.False (bullet || other);
		var hitting = new GameObject ("Bullet").AddComponent<Destroyer> ();
		hitting.isBullet = true;
		Frames (1);
		// Destroy only marks a time, and the object is removed in the last pass of the next
		// Engine.Frame, so a frame must run before the check.
		hitting.SendMessage ("OnCollisionEnter", new Collision ());
		Frames (1);
		Assert.False (hitting);
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void EffectsAreRemovedOrDeactivatedOnceTheirParticlesAreDone (bool onlyDeactivate) {
		Engine.Clear ("Scene1");
		var effect = new GameObject ("Effect").AddComponent<CFX_AutoDestructShuriken> ();
		effect.OnlyDeactivate = onlyDeactivate;
		// The ParticleSystem is already there because AddComponent also adds the types named by
		// RequireComponent attributes.
		effect.GetComponent<ParticleSystem> ().duration = 1.2f;
		Frames (3, 0.5f);
		// The particles were enabled at 0.5 s, so they live until 1.7 s, and at 1.5 s they are
		// still alive.
		Assert.True (effect && effect.gameObject.activeSelf);
		Frames (1, 0.5f);
		// At 2.0 s they are done: with OnlyDeactivate the object survives but is inactive, and
		// without it the object is destroyed.
		Assert.Equal (onlyDeactivate, (bool)effect);
		Assert.False (effect.gameObject.activeSelf && effect);
	}

	[Fact]
	public void LightFlickersEveryTimeSeconds () {
		Engine.Clear ("Scene1");
		var flicker = new GameObject ("Light").AddComponent<WFX_LightFlicker> ();
		flicker.time = 0.5f;
		string seen = "";
		for (int i = 0; i < 8; i++) {
			Engine.Frame (0.25f);
			seen += flicker.GetComponent<Light> ().enabled ? "x" : ".";
		}
		// With time 0.5 and frames of 0.25 s, the light changes state every two frames, starting
		// off.
		Assert.Equal ("..xx..xx", seen);
	}
}
