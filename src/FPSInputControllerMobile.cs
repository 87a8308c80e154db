using UnityEngine;

/// <summary>
/// SniperWeapon is set by the weapon choice menu and tells the mission scene to arm the player with the sniper.
/// </summary>
public class FPSInputControllerMobile : MonoBehaviour {
	public static bool SniperWeapon;
}
