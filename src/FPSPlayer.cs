using UnityEngine;

/// <summary>
/// The player. Enemy shots take hitPoints down, and at zero the assault mission fails.
/// </summary>
public class FPSPlayer : MonoBehaviour {
	public float hitPoints = 100;

	public void ApplyDamage (float damage){
		if (hitPoints - damage > 0){
			hitPoints -= damage;
		}else{
			hitPoints = 0;
			AssualtGeneral.isMissionFailed = true;
		}
	}
}
