using UnityEngine;

/// <summary>
/// The game's input layer: menu keys (escape, menu, submit, cancel) and each duel player's keys.
/// UpdateEscape and UpdateMenu use up a press so that nothing else handles it in the same frame.
/// </summary>
public class OSInputController : MonoBehaviour
{
	const string Menu = "Main menu: the start of the game";
	const string Duel = "Local two-player duel";

	public static OSInputController Instance;

	public bool WasOnClickBySubmit;

	public AtomButton LastSelectedCloudButton;

	void Awake()
	{
		Instance = this;
	}

	public bool IsEscape(bool checkUpdated = false)
	{
		throw new System.NotImplementedException(Menu);
	}

	public void UpdateEscape(bool updated = false)
	{
		throw new System.NotImplementedException(Menu);
	}

	public bool IsMenu()
	{
		throw new System.NotImplementedException(Menu);
	}

	public void UpdateMenu()
	{
		throw new System.NotImplementedException(Menu);
	}

	public bool IsCancel(int playerIndex = -1, bool restricted = false)
	{
		throw new System.NotImplementedException(Menu);
	}

	public bool IsSubmit()
	{
		throw new System.NotImplementedException(Menu);
	}

	public void SetWasSubmit()
	{
		throw new System.NotImplementedException(Menu);
	}

	public bool IsHand(int playerIndex, bool left)
	{
		throw new System.NotImplementedException(Duel);
	}

	public bool IsEndSentence(int playerIndex)
	{
		throw new System.NotImplementedException(Duel);
	}

	public bool IsDrinkTea(int playerIndex)
	{
		throw new System.NotImplementedException(Duel);
	}

	public bool IsComeback(int playerIndex)
	{
		throw new System.NotImplementedException(Duel);
	}
}
