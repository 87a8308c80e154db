using UnityEngine;

/// <summary>
/// The ammo figures that the player's weapon sets: AmmoGui3 the rounds in the magazine, AmmoGui4 the reserve.
/// </summary>
public class AmmoText : MonoBehaviour {
	public static int AmmoGui3;
	public static int AmmoGui4;
}
