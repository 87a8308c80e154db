/*
 * Makes a light flicker by switching it on or off each time the interval set by time elapses.
 */
using UnityEngine;
using System.Collections;
 
[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{
  private float timer;
  
  //Set the time for each flicker
  public float time = 0.05f;
 
  void Start()
  {
    timer = time;
    StartCoroutine("Flicker");
  }
 
  IEnumerator Flicker()
  {
    while(true)
    {
      GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
      
      // Waits at least one frame per toggle. With the default 0.05 seconds at 60 fps, that is
      // roughly three frames.
      do
      {
        timer -= Time.deltaTime;
        yield return null;
      }
      while(timer > 0);
      
      timer = time;
    }
  }
}
