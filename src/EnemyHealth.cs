/*
 * Tracks one enemy's hit points. When they reach zero, it replaces the enemy with a ragdoll and
 * raises a kill count shared by every enemy.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour {

	public bool hit;
	public bool dead;
	public GameObject enemyRagdoll;
	public float totalHits=100;
	public float hitPoints =100;
	public static int counter=0;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void ApplyDamage (float damage){
			// Hit points are clamped at 0. For example, 70 hit points minus 80 damage gives 0,
			// which triggers Die.
			if (hitPoints - damage > 0){
				hitPoints -= damage;
			}else{
				hitPoints = 0;
			}
			if (hitPoints <= 0 && !dead){
				this.SendMessage("Die");
				}
		}
	public void Die(){
		Destroy (this.gameObject);
		Instantiate (enemyRagdoll, transform.position, transform.rotation);
		dead = true;
		// Static, so it counts kills across every enemy. AssualtGeneral reads it and resets it in
		// Start.
		counter++;
	}
}
