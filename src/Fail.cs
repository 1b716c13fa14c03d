using UnityEngine;

/// <summary>
/// The fail animation after a wrong atom or a timeout, at the wrong button or over the player's
/// cards; GameBaseController.OnFailFinished follows after Duration.
/// </summary>
public class Fail : MonoBehaviour
{
	public float Duration = 1.5f;
	public int PlayerIndex = -1;

	public void SetupFromTimer(int playerIndex)
	{
		Play(GameBaseController.Instance.Players[playerIndex].CardsUI.gameObject, playerIndex);
	}

	public void Setup(GameObject wrongButton, int playerIndex)
	{
		Play(wrongButton, playerIndex);
	}

	void Play(GameObject target, int playerIndex)
	{
		PlayerIndex = playerIndex;
		transform.position = target.transform.position;
		gameObject.SetActive(true);
		LeanTween.delayedCall(Duration, () => GameBaseController.Instance.OnFailFinished());
	}
}
