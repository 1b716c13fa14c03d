using System;
using UnityEngine;

/// <summary>
/// The fail animation after a wrong atom or a timeout; GameBaseController.OnFailFinished follows.
/// </summary>
public class Fail : MonoBehaviour
{
	public void SetupFromTimer(int playerIndex)
	{
		throw new NotImplementedException("Local two-player duel");
	}

	public void Setup(GameObject wrongButton, int playerIndex)
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
