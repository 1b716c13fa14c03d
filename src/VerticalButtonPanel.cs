/*
 * Abstract base for vertical menus of MainMenuButtons with hands. Subclasses implement the select,
 * deselect, click and hit callbacks and share the click and hand-movement flags. The static
 * Instance points at the live panel and is cleared when that panel is destroyed.
 */
using UnityEngine;

public abstract class VerticalButtonPanel : MonoBehaviour
{
	public static VerticalButtonPanel Instance;

	public MainMenuHands Hands;

	protected MainMenuButton ClickedButton;

	protected bool IgnoreClick;

	public bool DontMoveHands;

	public AnimationCurve ButtonsGetUpCurve;

	public AnimationCurve ShakeCurve;

	public AnimationCurve ShrinkingCurve;

	protected int SelectedIndex = -1;

	private void OnDestroy()
	{
		Instance = null;
	}

	public void Update()
	{
	}

	public void SetButtonsRaycastTarget(MainMenuButton[] buttons, bool value, MainMenuButton currentButton = null)
	{
		// With raycastTarget off, the button images stop receiving pointer hits; buttons without
		// an image are skipped.
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i].MyImage)
			{
				buttons[i].MyImage.raycastTarget = value;
			}
		}
		if (currentButton)
		{
		}
	}

	public abstract void OnSelect(int index, bool fromSelect = false);

	public abstract void OnDeselect(int index);

	public abstract void OnClick(int index);

	public abstract void OnHit();

	public abstract void OnHitFinished();
}
