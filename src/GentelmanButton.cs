using UnityEngine.UI;

/// <summary>
/// A gentleman's tea cup or pass button: once used it stays off until Resetup.
/// </summary>
public class GentelmanButton : Button
{
	public bool Used;

	public void OnUsed()
	{
		Used = true;
		interactable = false;
	}

	public void Resetup()
	{
		Used = false;
		interactable = true;
	}
}
