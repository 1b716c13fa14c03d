using UnityEngine;

/// <summary>
/// The game's input layer: menu keys (escape, menu, submit, cancel) and each duel player's keys.
/// UpdateEscape and UpdateMenu use up a press so that nothing else handles it in the same frame.
/// </summary>
public class OSInputController : MonoBehaviour
{

	public static OSInputController Instance;

	public bool WasOnClickBySubmit;

	public AtomButton LastSelectedCloudButton;

	int EscapeUsedFrame = -1;
	int MenuUsedFrame = -1;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Escape pressed this frame; with checkUpdated, not if UpdateEscape already used it.</summary>
	public bool IsEscape(bool checkUpdated = false)
	{
		return Input.GetKeyDown(KeyCode.Escape) && !(checkUpdated && EscapeUsedFrame == Time.frameCount);
	}

	public void UpdateEscape(bool updated = false)
	{
		EscapeUsedFrame = Time.frameCount;
	}

	/// <summary>The pad's Start button.</summary>
	public bool IsMenu()
	{
		return Input.GetKeyDown(KeyCode.JoystickButton7) && MenuUsedFrame != Time.frameCount;
	}

	public void UpdateMenu()
	{
		MenuUsedFrame = Time.frameCount;
	}

	/// <summary>Backspace or the pad's B button; restricted ignores it once escape was used this frame.</summary>
	public bool IsCancel(int playerIndex = -1, bool restricted = false)
	{
		return (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.JoystickButton1)) && !(restricted && EscapeUsedFrame == Time.frameCount);
	}

	/// <summary>Return or the pad's A button.</summary>
	public bool IsSubmit()
	{
		return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0);
	}

	public void SetWasSubmit()
	{
		WasOnClickBySubmit = true;
	}

	/// <summary>
	/// The duel keys of each player on one keyboard: left hand, right hand, end sentence, tea,
	/// comeback are Q W E R T for the first player and Y U I O P for the second.
	/// </summary>
	static readonly KeyCode[,] DuelKeys = { { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T }, { KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P } };

	bool IsDuelKey(int playerIndex, int key)
	{
		return Input.GetKeyDown(DuelKeys[playerIndex, key]);
	}

	public bool IsHand(int playerIndex, bool left)
	{
		return IsDuelKey(playerIndex, left ? 0 : 1);
	}

	public bool IsEndSentence(int playerIndex)
	{
		return IsDuelKey(playerIndex, 2);
	}

	public bool IsDrinkTea(int playerIndex)
	{
		return IsDuelKey(playerIndex, 3);
	}

	public bool IsComeback(int playerIndex)
	{
		return IsDuelKey(playerIndex, 4);
	}
}
