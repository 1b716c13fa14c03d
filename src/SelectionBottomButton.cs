using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bottom button of the selection and result screens: a click runs OnClickAction, then
/// OnHitFinishedAction when the hand's hit is over.
/// </summary>
public class SelectionBottomButton : Button
{
	public Action OnClickAction;
	public Action OnHitFinishedAction;
	public bool CanOnClick = true;
	/// <summary>The hand that points at the button while a key presses it.</summary>
	public GameObject Hand;

	protected override void Awake()
	{
		base.Awake();
		onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		if (OnClickAction != null)
		{
			OnClickAction();
		}
		if (OnHitFinishedAction != null)
		{
			OnHitFinishedAction();
		}
	}

	public Text GetLabel()
	{
		return GetComponentInChildren<Text>(true);
	}

	public void ShowHandIfCan()
	{
		if (Hand && IsInteractable())
		{
			Hand.SetActive(true);
		}
	}
}
