using UnityEngine;

/// <summary>
/// A scene marker that shows whose turn it is: it faces the current player.
/// </summary>
public class Indicator : MonoBehaviour
{
	public int PlayerIndex = -1;

	public void OnRoundBegin(int playerIndex)
	{
		gameObject.SetActive(true);
		Face(playerIndex);
	}

	public void Switch()
	{
		Face((PlayerIndex + 1) % 2);
	}

	public void Disable()
	{
		PlayerIndex = -1;
		gameObject.SetActive(false);
	}

	void Face(int playerIndex)
	{
		PlayerIndex = playerIndex;
		transform.localScale = new Vector3(playerIndex == 0 ? -1f : 1f, 1f, 1f);
	}
}
