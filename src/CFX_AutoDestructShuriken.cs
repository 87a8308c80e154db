/*
 * Removes a finished particle effect: every half second it checks whether the system and its
 * children are still emitting, then deactivates or destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        // Disabling the object stops its coroutines, so the check starts again each time the
        // object is enabled. This lets deactivated, reused effects be watched again.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if(OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy(this.gameObject);
                // Ends the loop once the object has been deactivated or destroyed.
                break;
            }
        }
    }
}
