/*
 * Controls the frame around the wheel's centre slot: two hand images, an info button and a green
 * or blue frame. Awake records default sizes and positions and moves the frame and info button out
 * of view; OnSelect stretches the hand on the side of the chosen slot and rebinds the info button
 * to the selected element; OnApprove swaps to the OK hand sprites and hides the info button;
 * OnFallDownFinished restores the defaults for the next round. While driven by an input controller
 * and not approved, Update adds an idle pulse to both hands.
 */
using UnityEngine;
using UnityEngine.UI.Extensions.ExtendedToggleGroup;
using UnityEngine.UI;

public class WorkshopSelectionFrame : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake; other code reaches the frame through it.
	/// </summary>
	public static WorkshopSelectionFrame Instance;

	public Image LeftHand;
	public Image RightHand;
	public Button LeftButton;
	public Button RightButton;
	public Button InfoButton;
	public AnimationCurve InfoButtonRiseUpCurve;
	public Image BehindInfoButton;
	Vector2 DefaultInfoButtonAnchoredPosition;

	RectTransform ToResize;
	RectTransform ThisFrameRectTransform;
	public RectTransform GreenFrame, BlueFrame;

	public Vector2 DefaultFrameSize;
	public Sprite HandPointing;
	public Sprite HandOK;
	private float HandAnimationTime = 0;

	[System.Serializable]
	public class FrameSprites {
		public Sprite Frame;
		public Sprite HandPointing;
		public Sprite HandOK;
	}

	[HideInInspector]
	public bool IsSelectedByInputController = false;
	bool WasResetSize = false;
	float TimeToAnimate = 0;
	bool IsApproved = false;
	 
	/// <summary>
	/// The first OnSelect resets both hands even under input-controller control.
	/// </summary>
	bool IsFirstSelect = true;

	float DefaultSize;
	/// <summary>
	/// Width a hand stretches to on selection.
	/// </summary>
	float SelectSize = 65f;
	float ShowTime = 0.3f;
	float CurrentSize;

	public FrameSprites[] Frames;
	int FrameIndex = 0;

	void Awake()
	{
		Instance = this;
		// DefaultSize serves as both the hands' resting width and the x offset that hides them.
		DefaultSize = LeftHand.rectTransform.sizeDelta.x;
		ThisFrameRectTransform = GetComponent<RectTransform>();
		DefaultFrameSize = ThisFrameRectTransform.rect.size;
		ThisFrameRectTransform.anchoredPosition = new Vector2(0f, -300f);

		Vector2 pos = LeftHand.rectTransform.anchoredPosition;
		// Hands start pushed out by their width until ShowHands slides them to x 0.
		pos.x = DefaultSize;
		LeftHand.rectTransform.anchoredPosition = pos;
		RightHand.rectTransform.anchoredPosition = pos;

		DefaultInfoButtonAnchoredPosition = InfoButton.transform.AsRectTransform().anchoredPosition;
		// The info button starts 200 below its rest position, and its backing fades out instantly.
		InfoButton.transform.AsRectTransform().anchoredPosition = new Vector2(InfoButton.transform.AsRectTransform().anchoredPosition.x, DefaultInfoButtonAnchoredPosition.y + -200f);

		BehindInfoButton.CrossFadeAlpha(0.0f, 0.0f, false);
	}

	private void LateUpdate()
	{
	}

	/// <summary>
	/// Index 0 shows the green frame and any other index the blue; Frames must contain the index.
	/// </summary>
	public void SetFrameIndex(int index)
	{
		FrameIndex = index;

		HandPointing = Frames[FrameIndex].HandPointing;
		HandOK = Frames[FrameIndex].HandOK;
		if (FrameIndex == 0)
		{
			if (GreenFrame) GreenFrame.gameObject.SetActive(true);
			if (BlueFrame) BlueFrame.gameObject.SetActive(false);
		}
		else
		{
			if (GreenFrame) GreenFrame.gameObject.SetActive(false);
			if (BlueFrame) BlueFrame.gameObject.SetActive(true);
		}
		
		LeftHand.sprite = HandPointing;
		RightHand.sprite = HandPointing;

	}

	public void UpdateInfoButton(bool hideBefore = false)
	{
		WorkshopSelectionElement elem = WorkshopSelectionWheeler.Instance.GetSelected();
		InfoButton.onClick.RemoveAllListeners();
		// Clearing first stops listeners stacking; the lambda keeps the element selected at this
		// moment.
		InfoButton.onClick.AddListener(() => elem.OnClick());

		InfoButton.interactable = elem.AsGentelman;
		if(elem.AsGentelman)
		{
			if(hideBefore)
			{
				// With hideBefore the button dips only 4 units and then rises and re-enables,
				// giving a short bounce.
				HideInfoButton(()=>{ ShowInfoButton(); InfoButton.interactable = elem.AsGentelman; }, -4f);
			}
			else
			{
				ShowInfoButton();
			}
		}
		else
		{
			HideInfoButton();
		}
	}

	public void ShowInfoButton()
	{
		LeanTween.moveY(InfoButton.transform.AsRectTransform(), DefaultInfoButtonAnchoredPosition.y, 0.15f).setEase(InfoButtonRiseUpCurve);
		BehindInfoButton.CrossFadeAlpha(1.0f, 0.15f, false);
	}

	public void HideInfoButton(System.Action actionOnFinish = null, float offset = -200f)
	{
		InfoButton.interactable = false;
		// The button is disabled at once; the callback runs after the 0.15 s slide.
		LeanTween.moveY(InfoButton.transform.AsRectTransform(), DefaultInfoButtonAnchoredPosition.y + offset, 0.15f).setOnComplete(() => { if(actionOnFinish != null) { actionOnFinish();}});
		BehindInfoButton.CrossFadeAlpha(0.0f, 0.15f, false);
	}

	public void OnSelect(int index)
	{
		if (IsSelectedByInputController == false || IsFirstSelect == true)
		{
			IsFirstSelect = false;
			LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);
			RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);
		}
		HandAnimationTime = 0;
		TimeToAnimate = 0;

		// A non-negative index stretches the right hand, a negative one the left.
		ToResize = index >= 0 ? RightHand.rectTransform : LeftHand.rectTransform;
		if (IsSelectedByInputController == true)
		{
			ToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);
		}
		CurrentSize = ToResize.sizeDelta.x;

		// One ping-pong: the width grows to SelectSize and returns over 0.1 s each way.
		LeanTween.value(gameObject, OnUpdate, 0, 1, 0.1f).setLoopPingPong(1);
		UpdateInfoButton(hideBefore: true);
	}

	private void OnUpdate(float factor)
	{
		ToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentSize + (SelectSize - CurrentSize) * factor);
	}
	
	void Update()
	{
		if(LeftHand != null && RightHand != null)
		{
			if(IsSelectedByInputController == true && IsApproved == false)
			{
				TimeToAnimate += Time.deltaTime;
				if(TimeToAnimate >= 0.6f)
				{
					HandAnimationTime += Time.deltaTime * 2.0f;
					// After 0.6 s the target swings between DefaultSize and halfway to SelectSize
					// once per second, smoothed by the lerp; e.g. DefaultSize 40 and SelectSize 65
					// give 40 to 52.5.
					LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(LeftHand.rectTransform.sizeDelta.x, DefaultSize + (SelectSize - DefaultSize) * (0.25f + 0.25f *  Mathf.Sin(Mathf.PI * HandAnimationTime)), Time.deltaTime * 5f));
					RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(RightHand.rectTransform.sizeDelta.x, DefaultSize + (SelectSize - DefaultSize) * (0.25f + 0.25f * Mathf.Sin(Mathf.PI * HandAnimationTime)), Time.deltaTime * 5f));
					WasResetSize = false;
				}
			}
			else if(WasResetSize == false)
			{
				WasResetSize = true;
			}
		}
	}

	public void HideHands()
	{
		// Hands shrink from CurrentSize back to the default width while sliding out.
		System.Action<float> update = (factor) => {
			LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(CurrentSize, DefaultSize, factor));
			RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(CurrentSize, DefaultSize, factor));
		};
		LeanTween.value(gameObject, update, 0, 1, 0.1f);
		LeanTween.moveX(LeftHand.rectTransform, DefaultSize, ShowTime);
		LeanTween.moveX(RightHand.rectTransform, DefaultSize, ShowTime);
	}

	public void ShowHands()
	{
		LeanTween.moveX(LeftHand.rectTransform, 0.0f, ShowTime);
		LeanTween.moveX(RightHand.rectTransform, 0.0f, ShowTime);
	}

	public void OnApprove()
	{
		IsApproved = true;
		LeftHand.sprite = HandOK;
		RightHand.sprite = HandOK;
		
		HideInfoButton();
	}

	/// <summary>
	/// Puts the frame, hand sprites, hand positions and frame size back to their Awake values and
	/// clears approval.
	/// </summary>
	public void OnFallDownFinished()
	{
		Vector2 pos = ThisFrameRectTransform.anchoredPosition;
		pos.x = 0f;
		ThisFrameRectTransform.anchoredPosition = pos;
		
		LeftHand.sprite = HandPointing;
		RightHand.sprite = HandPointing;
		IsApproved = false;

		pos = LeftHand.rectTransform.anchoredPosition;
		pos.x = DefaultSize;
		LeftHand.rectTransform.anchoredPosition = pos;
		RightHand.rectTransform.anchoredPosition = pos;
		
		ThisFrameRectTransform.sizeDelta = DefaultFrameSize;
	}

	public void EnableHandButtons(bool enabled)
	{
		LeftButton.interactable = enabled;
		RightButton.interactable = enabled;
	}
}
