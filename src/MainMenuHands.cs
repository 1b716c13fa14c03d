using UnityEngine;

/// <summary>
/// The pair of hands that point at the selected menu button and hit the clicked one.
/// </summary>
public class MainMenuHands : MonoBehaviour
{
	const string Issue = "Main menu: the start of the game";

	public static MainMenuHands Instance;

	public bool IsShowed;

	void Awake()
	{
		Instance = this;
	}

	public void Show(GameObject button)
	{
		throw new System.NotImplementedException(Issue);
	}

	public void Hide()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void Hit()
	{
		throw new System.NotImplementedException(Issue);
	}
}
