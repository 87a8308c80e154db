using UnityEngine;

/// <summary>
/// The sniper gun's view; Zooming is on while the scope is up.
/// </summary>
public class Gun : MonoBehaviour {
	public bool Zooming;
}
