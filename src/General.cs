/*
 * Runs a mission's flow: it resets shared static state on start, checks each frame for pause,
 * completion and failure, shows at most one interstitial ad per scene load and saves level unlocks
 * in PlayerPrefs. Other scripts drive it through the static flags isMissionComplete and
 * isMissionFailed and through EnemyHealth.counter, which is compared with the counter field. Once
 * enough enemies are down, completeTimer counts down before completion is flagged. An Enemy-tagged
 * collider entering this object's trigger fails the mission, either at once or after a bomb and a
 * five-second wait.
 */
using System.Collections;
using admob;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class General : MonoBehaviour
{

    /// <summary>
    /// Static so other scripts can set it; Start resets it because static values outlive a scene
    /// reload.
    /// </summary>
    public static bool isMissionComplete = false;
    public static bool isMissionFailed;
    public GameObject completePanel;
    public GameObject failPanel;
    public GameObject pausePanel;
    public GameObject RF_Zoom;
    public GameObject showGun;
    public GameObject bomb;
    public GameObject Character;
    public bool isFifthMission;
    public bool isWaypoinsMission;
    /// <summary>
    /// Set after the first ad is shown and never cleared, so a later pause, completion or failure
    /// in the same scene shows no further ad.
    /// </summary>
    private bool once;
    /// <summary>
    /// Number of kills needed, checked against the shared EnemyHealth.counter.
    /// </summary>
    public int counter;
    public float completeTimer=3;

    void Start()
    {
        completePanel.SetActive(false);
        failPanel.SetActive(false);
        pausePanel.SetActive(false);
        showGun.SetActive(true);
        isMissionComplete = false;
        isMissionFailed = false;
        // Pause and completion set the global time scale to 0, and that value carries into the
        // next loaded scene, so it is put back here.
        Time.timeScale = 1;

        Admob.Instance().showBannerRelative (AdSize.Banner, AdPosition.BOTTOM_LEFT, 0);

        // These statics count across scenes, so they are zeroed before this mission's enemies
        // start reporting.
        EnemyHealth.counter = 0;
        EnemyBehavior.alert =false;
        AudioListener.pause = false;
        if (isWaypoinsMission)
        {
            Character.GetComponent<WayPoints>().enabled = true;
            Character.GetComponent<Animator>().enabled = true;
        }
    }
    void Update()
    {
        if (TouchControlsKit.InputManager.GetButtonDown("Pause"))
        {
            // Pausing freezes game time and audio, hides the gun overlay and stops zoom;
            // ResumeButton undoes each of these.
            pausePanel.SetActive(true);
            showGun.SetActive(false);
            RF_Zoom.GetComponent<Gun>().Zooming = false;
            Time.timeScale = 0;
            AudioListener.pause = true;
            if (isWaypoinsMission)
            {
                Character.GetComponent<WayPoints>().enabled = false;
                Character.GetComponent<Animator>().enabled = false;
            }
            // Ad networks are tried in a fixed order; the last branch shows an ad without checking
            // availability and then loads the next one.
            if (!once)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    once = true;
                }
                else if (Heyzap.HZInterstitialAd.isAvailable())
                {
                    Heyzap.HZInterstitialAd.show();
                    once = true;
                }
                else 
                 if (AppLovin.HasPreloadedInterstitial())
                {
                    AppLovin.ShowInterstitial();
                    // Preloads the next interstitial so one is ready the next time
                    // HasPreloadedInterstitial is checked.
                    AppLovin.PreloadInterstitial();
                    once = true;
                }
                else
                {
                    StartApp.StartAppWrapper.showAd();
                    StartApp.StartAppWrapper.loadAd();
                    once = true;
                }
            }
        }
        // Stays true once set, so this block runs on every later frame until the scene changes.
        if (isMissionComplete)
        {
            Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object>());
            completePanel.SetActive(true);
            Time.timeScale = 0;
            AudioListener.pause = true;
            RF_Zoom.GetComponent<Gun>().Zooming = false;
            showGun.SetActive(false);
            if (!once)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    once = true;
                }
                else if (AppLovin.HasPreloadedInterstitial())
                {
                    AppLovin.ShowInterstitial();
                    AppLovin.PreloadInterstitial();
                    once = true;
                }
                else
                if (Heyzap.HZInterstitialAd.isAvailable())
                {
                    Heyzap.HZInterstitialAd.show();
                    once = true;
                }
                else
                {
                    StartApp.StartAppWrapper.showAd();
                    StartApp.StartAppWrapper.loadAd();
                    once = true;
                }
            }
        }
        // Tries the ad networks in a different order from pause and completion, and leaves
        // Time.timeScale as it is.
        if (isMissionFailed)
        {
            Analytics.CustomEvent("LevelFailed", new Dictionary<string, object>());
            failPanel.SetActive(true);
            AudioListener.pause = true;
            showGun.SetActive(false);
            RF_Zoom.GetComponent<Gun>().Zooming = false;
            if (!once)
            {
                if (Heyzap.HZInterstitialAd.isAvailable())
                {
                    Heyzap.HZInterstitialAd.show();
                    once = true;
                }
                else
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    once = true;
                }
                else 
                 if (AppLovin.HasPreloadedInterstitial())
                {
                    AppLovin.ShowInterstitial();
                    AppLovin.PreloadInterstitial();
                    once = true;
                }
                else
                {
                    StartApp.StartAppWrapper.showAd();
                    StartApp.StartAppWrapper.loadAd();
                    once = true;
                }
            }
        }
        // Example: counter 5 and completeTimer 3 means that after the fifth kill, about 3 seconds
        // of scaled time pass before completion. A counter of 0 starts the countdown on the first
        // frame. Once completion sets timeScale to 0, deltaTime is 0, so the timer stays at or
        // below zero.
        if (EnemyHealth.counter >= counter)
        {
            completeTimer -= Time.deltaTime;
            if (completeTimer <= 0)
            {
                isMissionComplete = true;
                // Each scene name maps to its own unlock key; Scene5 also sets the "Assualt" key.
                if (Application.loadedLevelName == "Scene1")
                {
                    PlayerPrefs.SetInt("Level01", 1);
                }
                if (Application.loadedLevelName == "Scene2")
                {
                    PlayerPrefs.SetInt("Level02", 1);
                }
                if (Application.loadedLevelName == "Scene3")
                {
                    PlayerPrefs.SetInt("Level03", 1);
                }
                if (Application.loadedLevelName == "Scene4")
                {
                    PlayerPrefs.SetInt("Level04", 1);
                }
                if (Application.loadedLevelName == "Scene5")
                {
                    PlayerPrefs.SetInt("Level05", 1);
                    PlayerPrefs.SetInt("Assualt", 1);
                }
                if (Application.loadedLevelName == "Scene6")
                {
                    PlayerPrefs.SetInt("Level06", 1);
                }
                if (Application.loadedLevelName == "Scene7")
                {
                    PlayerPrefs.SetInt("Level07", 1);
                }
                if (Application.loadedLevelName == "Scene8")
                {
                    PlayerPrefs.SetInt("Level08", 1);
                }
                if (Application.loadedLevelName == "Scene9")
                {
                    PlayerPrefs.SetInt("Level09", 1);
                }
                if (Application.loadedLevelName == "Scene10")
                {
                    PlayerPrefs.SetInt("Level10", 1);
                }
            }
        }
    }

    /// <summary>
    /// Runs only for trigger contacts on this object's collider; the tag decides whether the
    /// contact counts as being caught.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
       if (col.tag == "Enemy")
        {
            // In the fifth mission a bomb is spawned here and failure waits for Delay.
            if (isFifthMission)
            {
                Instantiate(bomb, transform.position, transform.rotation);
                StartCoroutine(Delay());
            }

            if (!isFifthMission)
            {
                isMissionFailed = true;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a pause holds this five-second wait.
    /// </summary>
    public IEnumerator Delay()
    {
        yield return new WaitForSeconds(5);
        isMissionFailed = true;
    }

    #region Buttons
    /// <summary>
    /// Reverses what the pause branch of Update did; it does not clear once.
    /// </summary>
    public void ResumeButton()
    {
        pausePanel.SetActive(false);
        showGun.SetActive(true);
        RF_Zoom.GetComponent<Gun>().Zooming = true;
        Time.timeScale = 1;
        AudioListener.pause = false;
        if (isWaypoinsMission)
        {
            Character.GetComponent<WayPoints>().enabled = true;
            Character.GetComponent<Animator>().enabled = true;
        }

    }
    public void RestartButton()
    {
        // Reloads the current scene by build index, and Start then resets all mission state.
        Application.LoadLevel(Application.loadedLevel);
    }
    public void MainMenuButton()
    {
        LoadingScreen.leveltoload = 1;
        Application.LoadLevel(0);
    }
    public void NextButton()
    {
        Application.LoadLevel("_SniperLevels");
    }

    public void Continue()
    {
        // Loads the next scene in build order; for example, from index 4 it loads index 5.
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void RateUsButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.shooter");
    }
    #endregion
}
