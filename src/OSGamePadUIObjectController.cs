using UnityEngine;

/// <summary>
/// A gamepad hint in a player's cards; it belongs to one player (-1 for both).
/// </summary>
public class OSGamePadUIObjectController : MonoBehaviour
{
	public int OnlyForPlayerIndex = -1;
}
