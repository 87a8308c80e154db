/*
 * Moves and spins bullets, and removes any object that has this component two seconds after it
 * starts updating.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
	public bool isBullet;
	public float bulletSpeed=1500;
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {
		if (!isBullet) {
						Destroy (this.gameObject, 2);
				}
		if (isBullet) {
			// The spin is about the local z axis, so it does not change the forward direction and
			// the bullet still flies straight.
			transform.Rotate(Vector3.back, Time.deltaTime * bulletSpeed);
			transform.Translate (Vector3.forward * bulletSpeed * Time.deltaTime);
			
			Destroy (this.gameObject, 2);
				}
		}
	void OnCollisionEnter(Collision collision) {
		if (isBullet) {
			Destroy (this.gameObject);
				}		
				}
}
