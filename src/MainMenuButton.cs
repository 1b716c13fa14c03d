/*
 * A Button subclass for menu entries that report hover, selection and clicks to
 * VerticalButtonPanel by Index. Entries widen when selected, and drop away or rise back with
 * tweens. Update blocks clicks on any frame where the button moved, and for as long as it is
 * fallen; OnPointerClick and OnClick both check CanOnClick. Visual states are mirrored as Animator
 * triggers. A highlight caused by a pointer that is pressing or dragging another object is
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using System.Collections.Generic;
using I2.Loc;

public class MainMenuButton : Button
{
	/// <summary>
	/// Width multiplier while selected: a default width of 200 tweens to 240.
	/// </summary>
	static float SelectedScale = 1.2f;

	RectTransform Rect;
	float DefaultWidth;
	float DefaultY;

	public Text LabelText;
	Localize Localization;

	public int Index;
	public Sprite Normal;
	public Sprite Selected;

    Color ActiveColor;
    Color DisabledColor;
    Color ActiveIconColor;
    Color DisabledIconColor;

	public List<Image> Icons = new List<Image>();

    public Image MyImage;
	public Animator MyAnimator;


	protected override void Awake ()
	{
		Rect = GetComponent<RectTransform> ();

		if (!LabelText) {
			LabelText = GetComponentInChildren <Text> ();
		}

		if (LabelText) {
			Localization = LabelText.GetComponent<Localize> ();
		}

		
		MyImage = GetComponent<Image>();
		MyAnimator = GetComponent<Animator>();


		DefaultWidth = Rect.sizeDelta.x;

		DefaultY = Rect.localPosition.y;
		// GetUp tweens back to this anchored Y.
		DefaultY = Rect.anchoredPosition.y;

		if (LabelText != null)
		{
			// These are half-alpha copies. With several icons, the last non-null icon sets both
			// icon colours.
			DisabledColor = ActiveColor = LabelText.color;
			DisabledColor.a = 0.5f;
		}

		if (Icons.Count > 0)
		{
			foreach (var icon in Icons)
			{
				if (icon)
				{
					DisabledIconColor = ActiveIconColor = icon.color;
					DisabledIconColor.a = 0.5f;	
				}
			}
		}

		CanOnClick = true;
	}

	Vector2 PrevPos = Vector2.zero;
	public bool CanOnClick = true;
	bool IsDown;

	void Update()
	{
		// Any movement since the last frame blocks clicks for that frame, and a fallen button stays
		// blocked until it is up again.
		if (PrevPos != ((RectTransform) transform).anchoredPosition)
		{
			CanOnClick = false;
			PrevPos = ((RectTransform) transform).anchoredPosition;
		}
		else
		{
			CanOnClick = !IsDown;
		}
	}

	 protected override void DoStateTransition(SelectionState state, bool instant)
    {
		// Highlight is skipped while the pointer is pressing or dragging something other than this
		// button.
		if (Application.isPlaying && GameSettings.Instance && interactable && state == SelectionState.Highlighted && MyPointerEventData != null &&
			(MyPointerEventData.eligibleForClick || MyPointerEventData.pointerDrag != null) &&
			MyPointerEventData.pointerPress != gameObject)
		{
			return;
		}

		base.DoStateTransition(state, instant);


        // Animator triggers follow the base transition; being non-interactable counts as Disabled
        // whatever the state.
        if (!interactable || state == SelectionState.Disabled)
        {
            if(MyAnimator)
            {
                MyAnimator.SetTrigger("Disabled");
            }
        }
        else if(state == SelectionState.Normal)
        {
            if(MyAnimator)
            {
                MyAnimator.SetTrigger("Normal");
            }
        }
        else if(state == SelectionState.Highlighted)
        {
            if(MyAnimator)
            {
                MyAnimator.SetTrigger("Highlighted");
            }
        }
        else if(state == SelectionState.Pressed)
        {
            if (MyAnimator)
            {
                MyAnimator.SetTrigger("Pressed");
            }
        }
    }



	public void SetupUnderCamera()
	{
		if(!Rect) { Rect = GetComponent<RectTransform>(); }
		Vector2 pos = Rect.anchoredPosition;
		// Shifts the button 200 units below its current anchored position at once, without a
		// tween.
		pos.y -= 200f;
		Rect.anchoredPosition = pos;
	}

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (CanOnClick)
        {
            // The disabled sound plays only when clicks are not blocked by movement or falling.
            if (!interactable)
            {
                SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
                return;
            }
            base.OnPointerClick(eventData);
        }
    }

    protected PointerEventData MyPointerEventData;

    public override void OnPointerEnter(PointerEventData eventData)
    {
        MyPointerEventData = eventData;

        if (!interactable) { return; }
        
        base.OnPointerEnter(eventData);
        // The panel is told only when the pointer is not mid-press or dragging, or when the press
        // began on this button.
        if ((!MyPointerEventData.eligibleForClick && MyPointerEventData.pointerDrag == null) || MyPointerEventData.pointerPress == gameObject)
        {
            VerticalButtonPanel.Instance.OnSelect(Index);
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        VerticalButtonPanel.Instance.OnDeselect(Index);
	}
	public override void OnSelect(BaseEventData eventData)
	{	
		base.OnSelect (eventData);
		VerticalButtonPanel.Instance.OnSelect(Index, true);

		LeanTween.value(gameObject, ScaleMe, 1, SelectedScale, 0.1f);
		SoundManager.Instance.PlayMenuSound("ButtonHighlight");
	}

	public void OnDeselect() {
		// Skips shrinking while the image has raycastTarget off; OnGetUp turns it back on.
		if (!MyImage || MyImage.raycastTarget)
		{
			LeanTween.value(gameObject, ScaleMe, SelectedScale, 1, 0.1f);
		}
	}

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
		OnDeselect();
    }
	/// <summary>
	/// Changes only the width, keeping the current anchors; height is untouched.
	/// </summary>
	void ScaleMe(float factor)
	{
		Rect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, DefaultWidth * factor);
	}

	public void OnClick()
	{
        if (CanOnClick)
        {
            VerticalButtonPanel.Instance.OnClick(Index);
            SoundManager.Instance.PlayMenuSound("ButtonClick");
	    }
	}

	public void FallDown(float delay)
	{
		CanOnClick = false;
		// IsDown keeps Update holding CanOnClick false until OnGetUp clears it.
		IsDown = true;
		LeanTween.moveY(Rect, -200f, 0.4f).setDelay(delay);
	}

	public void GetUp(float delay)
	{
		// Flags change only when the tween completes, so clicks stay blocked during the rise.
		LeanTween.moveY(Rect, DefaultY, 0.5f).setDelay(delay).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve).setOnComplete(OnGetUp);
	}

	void OnGetUp()
	{
		IsDown = false;
		CanOnClick = true;
		if (MyImage)
		{
			MyImage.raycastTarget = true;
		}
	}

	public void Shrink()
	{
		LeanTween.value(gameObject, ScaleMe, SelectedScale, 1f, 0.2f).setEase(VerticalButtonPanel.Instance.ShrinkingCurve);
	}

	public void SetText(string text)
	{
		LabelText.text = text;
	}
	
	public void SetTextAndIcon(string text, Sprite sprite)
	{
		LabelText.text = text;

		SetIcon(sprite);
	}

	public void SetIcon(Sprite sprite)
	{
		if (Icons.Count > 0)
		{
			foreach (var icon in Icons)
			{
				if (icon)
				{
					icon.sprite = sprite;
				}
			}
		}
	}
	/// <summary>
	/// Uses the Localize component when it is present and enabled; otherwise writes the translated
	/// term directly.
	/// </summary>
	public void SetTerm(string term)
	{
		if (Localization && Localization.enabled)
		{
			Localization.SetTerm(term);
		}
		else if (LabelText)
		{
			SetText(ScriptLocalization.Get(term));
		}
	}

	/// <summary>
	/// This hides rather than overrides the base property, so code holding the object as a Button
	/// or Selectable sets the value without this immediate refresh.
	/// </summary>
	public new bool interactable 
	{
		get{
			return base.interactable;
		}
		set
		{
			base.interactable = value;
			if(!base.interactable)
			{
				DoStateTransition(SelectionState.Disabled, instant: true);
			}
			else
			{
				DoStateTransition(currentSelectionState, instant: true);
			}
		}
	}

	public void SetInteractable(bool interactableToSet)
	{
		interactable = interactableToSet;
	}
}
