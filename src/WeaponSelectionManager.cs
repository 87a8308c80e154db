/*
 * Runs a weapon menu: the panel starts hidden, the AssualtL object is hidden each frame while the
 * saved "Assualt" preference equals 1, and each button loads its own scene.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;


public class WeaponSelectionManager : MonoBehaviour {

    public GameObject weaponPanel;
    public static int gun = 0;
    public GameObject ActionCamera;
    public GameObject AssualtL;

    void Start () {

        weaponPanel.SetActive (false);
    }
	void Update()
	{
		if (PlayerPrefs.GetInt ("Assualt") == 1) {
			AssualtL.SetActive (false);
		} else {
			AssualtL.SetActive (true);
		}
	}

    public void Sniper()
	{
		

		// Being static, the flag keeps its value through the scene load that follows.
		FPSInputControllerMobile.SniperWeapon = true;
        SceneManager.LoadScene(2);
        gun = 0;
        ActionCamera.SetActive(true);
        weaponPanel.SetActive(false);
    }
    
    public void Assualt()
    {
        SceneManager.LoadScene(3);
        weaponPanel.SetActive(false);
    }
}
