using System;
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
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}
}
