/*
 * Runs one assault mission's flow: it shows the ammo count, handles pausing, and watches for
 * mission completion or failure. It sets up the panels in Start and polls in Update. Other scripts
 * drive it through two shared static values: they set isMissionFailed, and each kill raises
 * EnemyHealth.counter. When that kill count reaches the inspector's counter, a short countdown
 * runs, the mission is flagged complete, and the scene's unlock key is saved. Pause, complete and
 * fail each show their panel, freeze time, mute audio and try to show one interstitial ad. The
 * button methods are meant for the UI panels and either resume play or load another scene.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using Heyzap;
using StartApp;
using admob;
using UnityEngine.UI;
public class AssualtGeneral: MonoBehaviour {
	public GameObject completePanel,failPanel,pausePanel;
	public static bool isMissionComplete =false;
	public static bool isMissionFailed =false;
	public Text AmmoText1;
	public int counter;
	private bool once;
	public float completeTimer=3;
	/// <summary>
	/// Static flags and counters keep their values across scene loads, so Start clears them here,
	/// along with the time scale the panels left at 0, before any Update can read stale values.
	/// </summary>
	void Start(){
		completePanel.SetActive (false);
		failPanel.SetActive (false);
		pausePanel.SetActive (false);
		isMissionComplete = false;
		isMissionFailed = false;
		Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.TOP_LEFT, 0);
		Time.timeScale = 1;
		EnemyBehavior.alert = false;
		AudioListener.pause = false;
		EnemyHealth.counter=0;
	}
	void Update(){
		AmmoText1.text = "Ammo :" + AmmoText.AmmoGui3 + "/" + AmmoText.AmmoGui4; 

		// Update still runs while Time.timeScale is 0, so the pause button keeps working while
		// play is frozen.
		if (TouchControlsKit.InputManager.GetButtonDown ("Pause")) {
			pausePanel.SetActive (true);
			Time.timeScale = 0;
			AudioListener.pause = true;
			// The once flag is shared by pause, complete and fail, so only one interstitial
			// appears per scene load, whichever panel comes first.
			if(!once)
			{ 
				if(Advertisement.IsReady())
				{
					Advertisement.Show();
					once=true;
				}
				else if(HZInterstitialAd.IsAvailable())
				{
					HZInterstitialAd.Show(); 
					HZInterstitialAd.Fetch();
					once=true;
				}
				else
				{
					StartAppWrapper.showAd();
					StartAppWrapper.loadAd();
					once=true;
				}
			}
		}
		if (isMissionComplete) {
			completePanel.SetActive (true);
			Time.timeScale = 0;
			AudioListener.pause = true;
			if(!once)
			{ 
				if(Advertisement.IsReady())
				{
					Advertisement.Show();
					once=true;
				}
				else if(HZInterstitialAd.IsAvailable())
				{
					HZInterstitialAd.Show(); 
					HZInterstitialAd.Fetch();
					once=true;
				}
				else
				{
					StartAppWrapper.showAd();
					StartAppWrapper.loadAd();
					once=true;
				}
			}
		}
		if (isMissionFailed) {
			failPanel.SetActive (true);
			AudioListener.pause = true;
			Time.timeScale = 0;
			if(!once)
			{ 
				// On failure the ad providers are tried in a different order than on pause or
				// completion. StartApp is the fallback in every case.
				if(HZInterstitialAd.IsAvailable())
				{
					HZInterstitialAd.Show(); 
					HZInterstitialAd.Fetch();
					once=true;
				}
				else if(Advertisement.IsReady())
				{
					Advertisement.Show();
					once=true;
				}
				else
				{
					StartAppWrapper.showAd();
					StartAppWrapper.loadAd();
					once=true;
				}
			}
		}
		// For example, with counter set to 5, the fifth EnemyHealth.Die starts this countdown, and
		// with completeTimer at 3 the mission completes about three seconds later.
		if (EnemyHealth.counter >= counter) {
			completeTimer -=Time.deltaTime;
			if(completeTimer<=0)
			{
				isMissionComplete =true;
				// Only scenes Scene11 to Scene20 write an unlock key. Any other scene completes
				// without saving anything.
				if(Application.loadedLevelName=="Scene11"){
					PlayerPrefs.SetInt ("Level11",1);
				}
				if(Application.loadedLevelName=="Scene12"){
					PlayerPrefs.SetInt ("Level12",1);
				}
				if(Application.loadedLevelName=="Scene13"){
					PlayerPrefs.SetInt ("Level13",1);
				}
				if(Application.loadedLevelName=="Scene14"){
					PlayerPrefs.SetInt ("Level14",1);
				}
				if(Application.loadedLevelName=="Scene15"){
					PlayerPrefs.SetInt ("Level15",1);
				}
				if(Application.loadedLevelName=="Scene16"){
					PlayerPrefs.SetInt ("Level16",1);
				}
				if(Application.loadedLevelName=="Scene17"){
					PlayerPrefs.SetInt ("Level17",1);
				}
				if(Application.loadedLevelName=="Scene18"){
					PlayerPrefs.SetInt ("Level18",1);
				}
				if(Application.loadedLevelName=="Scene19"){
					PlayerPrefs.SetInt ("Level19",1);
				}
				if(Application.loadedLevelName=="Scene20"){
					PlayerPrefs.SetInt ("Level20",1);
				}
			}
		}
	}
	public void ResumeButton(){
		pausePanel.SetActive (false);
		Time.timeScale = 1;
		AudioListener.pause = false;
	}
	public void RestartButton(){
		Application.LoadLevel (Application.loadedLevel);
	}
	public void MainMenuButton(){
		// Sets the loading screen's target before loading scene 0.
		LoadingScreen.leveltoload = 1;
		Application.LoadLevel (0);
	}
	public void NextButton(){
		Application.LoadLevel ("AssualtLevels");
	}
	public void Continue(){
		// Loads the next scene by build index, so it depends on the order of scenes in the build
		// settings.
		Application.LoadLevel (Application.loadedLevel + 1);
	}
	public void RateUsButton(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.sniperassault");
	}
}
