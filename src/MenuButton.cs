using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button that remembers the pointer over it and can run OnPointerClickAction inside the click
/// event itself, even while it is not interactable (its onClick runs only while it is).
/// </summary>
public class MenuButton : Button
{
	public Action OnPointerClickAction;

	protected PointerEventData MyPointerEventData;

	public override void OnPointerEnter(PointerEventData eventData)
	{
		MyPointerEventData = eventData;
		base.OnPointerEnter(eventData);
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		if (OnPointerClickAction != null)
		{
			OnPointerClickAction();
		}
	}
}
