/*
 * Menu button for one stage that swaps its frame and two ornament sprites to match its selection
 * state, on top of the base Selectable transition. DoStateTransition runs the base transition
 * first and then picks one of four sprite sets. RefreshState makes that choice again at once.
 * While interactable, the button whose StageIndex equals SingleModeInfoController's current stage
 * element ID keeps the highlighted set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageButton : MenuButton
{
	/// <summary>
	/// Sprites for one visual state; SetSpriteSet copies all three onto the button's images.
	/// </summary>
	[Serializable]
	public class SpriteSet
	{
		public Sprite FrameSprite;

		public Sprite LeftOrnamentSprite;

		public Sprite RightOrnamentSprite;
	}

	public Image ButtonFrameImage;

	public Image ButtonLeftOrnamentImage;

	public Image ButtonRightOrnamentImage;

	public Image BottomArrowImage;

	public SpriteSet SpriteSetNormal;

	public SpriteSet SpriteSetHighlighted;

	public SpriteSet SpriteSetPressed;

	public SpriteSet SpriteSetDisabled;

	public int StageIndex = -1;

	public void SetSpriteSet(SpriteSet newSet)
	{
		ButtonFrameImage.sprite = newSet.FrameSprite;
		ButtonLeftOrnamentImage.sprite = newSet.LeftOrnamentSprite;
		ButtonRightOrnamentImage.sprite = newSet.RightOrnamentSprite;
	}

	public void RefreshState()
	{
		// Runs the transition again for the state the button is already in, so the sprites follow
		// the current stage and the interactable flag without waiting for a state change.
		DoStateTransition(base.currentSelectionState, instant: true);
	}

	protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
	{
		// While a press or drag that began on another object is still active, Highlighted is
		// ignored, so hovering over this button mid-drag leaves it unchanged.
		if (Application.isPlaying && GameSettings.Instance && base.interactable && state == Selectable.SelectionState.Highlighted && MyPointerEventData != null && (MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null) && MyPointerEventData.pointerPress != base.gameObject)
		{
			return;
		}
		base.DoStateTransition(state, instant);
		if (!Application.isPlaying)
		{
			return;
		}
		// This check comes first, so the current stage's button stays highlighted even in the
		// Normal or Pressed state.
		if (base.interactable && SingleModeInfoController.Instance && SingleModeInfoController.Instance.GetCurrentStageElementID() == StageIndex)
		{
			// Sets are told apart by their frame sprite alone, and a set is applied only when the
			// frame differs.
			if (ButtonFrameImage.sprite != SpriteSetHighlighted.FrameSprite)
			{
				SetSpriteSet(SpriteSetHighlighted);
			}
		}
		else if (!base.interactable || state == Selectable.SelectionState.Disabled)
		{
			if (ButtonFrameImage.sprite != SpriteSetDisabled.FrameSprite)
			{
				SetSpriteSet(SpriteSetDisabled);
			}
		}
		else if (state == Selectable.SelectionState.Normal)
		{
			if (ButtonFrameImage.sprite != SpriteSetNormal.FrameSprite)
			{
				SetSpriteSet(SpriteSetNormal);
			}
		}
		else if (state == Selectable.SelectionState.Highlighted)
		{
			if (ButtonFrameImage.sprite != SpriteSetHighlighted.FrameSprite)
			{
				SetSpriteSet(SpriteSetHighlighted);
			}
		}
		else if (state == Selectable.SelectionState.Pressed && ButtonFrameImage.sprite != SpriteSetPressed.FrameSprite)
		{
			SetSpriteSet(SpriteSetPressed);
		}
	}
}
