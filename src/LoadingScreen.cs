using UnityEngine;

/// <summary>
/// The component of scene 0. The mission scripts set leveltoload before they load scene 0, and it loads that level.
/// </summary>
public class LoadingScreen : MonoBehaviour {
	public static int leveltoload = 1;

	void Start () {
		Application.LoadLevel (leveltoload);
	}
}
