using System;
using UnityEngine;

/// <summary>
/// A gentleman's cards: his hand, tea, comeback panel and pass button.
/// </summary>
public class CardsUI : MonoBehaviour
{
	public GameObject Pass;

	public void SetInteractable(bool interactable)
	{
		throw new NotImplementedException("Local two-player duel");
	}

	public void HideUI()
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
