using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Blocks all input, for example while the game is quitting: the event system stops taking
/// pointer and key input.
/// </summary>
public class ScreenLocker : MonoBehaviour
{
	public static ScreenLocker Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Show()
	{
		EventSystem.current.enabled = false;
	}
}
