using UnityEngine;

/// <summary>
/// Walks this object along its waypoints in order while enabled, and stops at the last one.
/// </summary>
public class WayPoints : MonoBehaviour {
	public Transform[] waypoints;
	public float speed = 1;
	private int current = 0;

	void Update () {
		if (current < waypoints.Length) {
			transform.position = Vector3.MoveTowards (transform.position, waypoints [current].position, speed * Time.deltaTime);
			if (Vector3.Distance (transform.position, waypoints [current].position) == 0) {
				current++;
			}
		}
	}
}
