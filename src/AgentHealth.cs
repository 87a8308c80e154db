using UnityEngine;
using UnityEngine.UI;

public class AgentHealth : MonoBehaviour {

	public Image Healthbar;
	public float waitTime=40;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// With waitTime at 40, a full bar empties in 40 seconds.
		Healthbar.fillAmount -=(1.0f / waitTime) * Time.deltaTime;
		if (Healthbar.fillAmount <=0) {
			General.isMissionFailed=true;
		}
	}
}
