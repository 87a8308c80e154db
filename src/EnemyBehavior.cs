/*
 * Controls one enemy soldier. While not alerted, it patrols waypoints on a NavMeshAgent. Once the
 * static alert flag is set, every enemy switches to attacking. On the ninth mission it runs to a
 * cover point first. An attack sets the animator flags, turns toward the target, raycasts damage
 * at the player and sets shooting. FixedUpdate reads shooting to play gunshot sounds and muzzle
 * flashes until stopFire clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class EnemyBehavior : MonoBehaviour {

	public GameObject[] waypoints;
	public GameObject target;
	public GameObject shootSound;
	private int currentFrame = 0;
	private int shootFrames = 10;
	public int currentindex = 0;
	public float idleTimer=3;
	private float variableIdleTimer=0;
	[HideInInspector]public Color muzzleFlashColor=new Color (1,1,1,0);
	public float dmgAmt=5;
	public float shootingDelayTimer=1;
	public bool shooting;
	public bool isEighthMission;
	public bool isNinthMission;
	private int muzzleCurrentFrame=0;
	private int muzzleShootFrames=2;
	public Animator soldierAnim;
	private NavMeshAgent agent;
	public Transform rayCastEmitter;
	public Transform muzzleFlash;
	public Transform aimPoint;
	public GameObject coverPoint;
	public RaycastHit hit;
	public Image HealthBar;
	public bool SniperMission = true;
	private float WaitTime=1f;
	public float Damagetimer=3;
	/// <summary>
	/// Static, so it is shared by every enemy. One enemy on the eighth mission alerts all of them,
	/// and AssualtGeneral.Start resets it.
	/// </summary>
	public static bool alert=false;
	void Start () {
		agent = GetComponent<NavMeshAgent>();
		variableIdleTimer = idleTimer;
		muzzleFlash.GetComponent<Renderer>().enabled = false;
		target = GameObject.FindWithTag ("Target");
		shooting = false;
		Time.timeScale = 1;
		Application.targetFrameRate = 100;
		
	}
	
	// Update is called once per frame
	void Update () {
		if (!alert) {
						if (isEighthMission) {
								alert = true;
						}
			Debug.Log ("Alert:" + alert);
						float dis = Vector3.Distance (transform.position, target.transform.position);
						// Patrol runs only while the target is at least 10 units away. Closer than
						// that, the agent keeps its last destination.
						if (dis >= 10 && !alert) {
								agent.SetDestination (waypoints [currentindex].transform.position);
								agent.stoppingDistance = 0;
								agent.speed = 1.0f;
								if (agent.remainingDistance > 1.0f) {
										Walk ();
					Debug.Log ("Walking");
								}
								if (agent.remainingDistance <= 1.0f) {
										Idle ();
					Debug.Log ("Idle");
								}

						}
				}
		if (alert) {
			if(isNinthMission){
				Debug.Log ("Alert:" + alert);
				target=coverPoint;
				Run();
			}
			if(!isNinthMission){
				Damagetimer -=Time.deltaTime;
				// With the default Damagetimer of 3, the timer drops to 2.5 after about half a
				// second, one attack fires, and the timer resets to 3. That gives one attack
				// roughly every half second.
				if(Damagetimer<=2.5&&Damagetimer>=2){
					Debug.Log ("Alert:" + alert);
					Attack ();
					PlayerDamage ();
					StartCoroutine (stopFire ());
					Damagetimer=3;
				}
			}
		}
		}
	void FixedUpdate(){
		if (shooting) {
			shootingDelayTimer-=Time.deltaTime;
			if(shootingDelayTimer<=0){
			EnemyGunShots();
				StartCoroutine(stopFire());
				}
		}
		if (!shooting) {
			muzzleFlash.GetComponent<Renderer>().enabled = false;
				}
	}
			void Walk (){
		soldierAnim.SetBool("Run",false);
				soldierAnim.SetBool("Walking", true);
				soldierAnim.SetBool("Attack", false);
				soldierAnim.SetBool("Idle",false);
				agent.destination = waypoints[currentindex].transform.position;
		}
			void Attack (){
				target = GameObject.FindWithTag ("Target");
		soldierAnim.SetBool("Run",false);
				soldierAnim.SetBool("Attack", true);
				soldierAnim.SetBool("Walking", false);
				soldierAnim.SetBool("Idle",false);
				
				Debug.Log ("Gun Attack");
				shooting = true;
				agent.speed = 0;
				agent.updateRotation = true;
			transform.LookAt(target.transform.position);
				if (SniperMission) {
						// Each call removes deltaTime / WaitTime of the bar. With WaitTime 1 at 60
						// fps, that is 1/60 of the bar.
						HealthBar.fillAmount -=(1.0f / WaitTime) * Time.deltaTime;
						if (HealthBar.fillAmount==0) {
								General.isMissionFailed=true;
						}
				}
		}
		void Idle (){
				soldierAnim.SetBool("Run",false);
				soldierAnim.SetBool("Idle", true);
				soldierAnim.SetBool("Walking", false);
				soldierAnim.SetBool("Attack", false);
				variableIdleTimer -=Time.deltaTime;
				if (variableIdleTimer <=0) {
						// After idling for idleTimer seconds, the enemy moves to the next waypoint
						// and wraps from the last waypoint back to index 0.
						if (currentindex < waypoints.Length -1) {
								currentindex++;
								} else {
								currentindex = 0;
						}
						variableIdleTimer = idleTimer;
				}
		}
		void Run(){
				soldierAnim.SetBool("Run",true);
				soldierAnim.SetBool("Idle",false);
				soldierAnim.SetBool("Walking",false);
				soldierAnim.SetBool("Attack",false);		
				agent.stoppingDistance=1;
				agent.speed=2.2f;
				agent.SetDestination (target.transform.position);
				// Attacks from cover only start once the agent is within 1.5 units of the cover
				// point.
				if (agent.remainingDistance <1.5f) {
			Damagetimer -=Time.deltaTime;
			if(Damagetimer<=2.5&&Damagetimer>=2){
					Attack();
					soldierAnim.SetBool("Run",false);
			PlayerDamage();
					StartCoroutine (stopFire ());
			Damagetimer=3;
			}

				}
		

				}
		/// <summary>
		/// Clears shooting after 3 seconds on the ninth mission and after 1.5 seconds otherwise.
		/// FixedUpdate then hides the muzzle flash.
		/// </summary>
		public IEnumerator stopFire(){
		if (isNinthMission) {
						yield return new WaitForSeconds (3);
				} else if (!isNinthMission) {
						yield return new WaitForSeconds (1.5f);
				}
				shooting = false;
		}

	void PlayerDamage (){
				Vector3 dir = rayCastEmitter.transform.TransformDirection (Vector3.forward * 100);
				// The ray's length is not limited, so damage lands only if the first collider
				// straight ahead of the emitter has an FPSPlayer component.
				if (Physics.Raycast (rayCastEmitter.transform.position, dir , out hit)) {
						if (hit.collider.gameObject.GetComponent<FPSPlayer> ()) {
								Debug.DrawRay (rayCastEmitter.transform.position, Vector3.forward, Color.red);
								hit.collider.gameObject.GetComponent<FPSPlayer> ().ApplyDamage (dmgAmt);					
						}
				}
		}
	void EnemyGunShots (){
		// The sound plays when the counter is 0, then waits while it counts down from 10, so it
		// plays once every 11 calls.
		if (currentFrame == 0) {
			Instantiate (shootSound, transform.position,transform.rotation);
			currentFrame = shootFrames;
		}
		else {
			currentFrame = currentFrame - 1;
		}
		// The muzzle flash turns on, then stays off for two calls while the counter runs down from
		// 2, so it is lit on one call in three.
		if (muzzleCurrentFrame == 0 && shooting) {
			muzzleFlash.GetComponent<Renderer>().enabled = true;
			muzzleCurrentFrame = muzzleShootFrames;
		}
		else {
			muzzleCurrentFrame = muzzleCurrentFrame - 1;
			muzzleFlash.GetComponent<Renderer>().enabled = false;
		}

				
			}
	}
