using UnityEngine;

/// <summary>
/// Blocks all input, for example while the game is quitting.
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
		throw new System.NotImplementedException("Main menu: the start of the game");
	}
}
