/*
 * Shows a falling count of allies in a UI text over a 30-second timer, one ally every 5 seconds,
 * and flags the shared mission failure when the count runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level10Allies : MonoBehaviour {
    public Text AlliesRemaining;
    public float timer = 30f;

	void Start () {
	}

	void Update () {
        timer -= Time.deltaTime;
        // Example: timer at 12.3 falls in the 10–15 band and shows 2.
        if (timer >= 25 && timer < 30)
        {
            AlliesRemaining.text = "Allies Remaining: 5";
        }
        else if (timer >= 20 && timer < 25)
        {
            AlliesRemaining.text = "Allies Remaining: 4";
        }
        else if (timer >= 15 && timer < 20)
        {
            AlliesRemaining.text = "Allies Remaining: 3";
        }
        else if (timer >= 10 && timer < 15)
        {
            AlliesRemaining.text = "Allies Remaining: 2";
        }
        else if (timer >= 5 && timer < 10)
        {
            AlliesRemaining.text = "Allies Remaining: 1";
        }
        else
        {
            // Any timer outside the 5–30 range lands here, including below 5.
            General.isMissionFailed = true;
        }
    }
}
