using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button whose OnPointerClickAction runs on every pointer click, even while it is not
/// interactable, so that the handler can point at what is missing.
/// </summary>
public class SimpleButton : Button
{
	public Action OnPointerClickAction;
	public bool CanOnClick = true;

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		if (OnPointerClickAction != null)
		{
			OnPointerClickAction();
		}
	}

	public void SetInteractable(bool value)
	{
		interactable = value;
	}
}
