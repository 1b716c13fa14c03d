/*
 * Shows a scrolling log of scored phrases. AddPhrase clones one of two hidden template rows (the
 * sentence template for final entries, the phrase template otherwise) into the scroll content. It
 * then formats the points text, fades older rows and slides the new row in by tweening its top
 * padding. Each new row becomes the first child, so the newest is on top. Clear destroys the rows
 * and hides the scroll view, unless the call is automatic while the close button is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LogPanel : MonoBehaviour
{
	public static LogPanel _Instance;

	public static LogPanel Instance
	{
		get
		{
			// Logs an error but still returns null when no panel has woken.
			if (!_Instance) {
				Debug.LogError("No LogPanel Instance!");
			}
			return _Instance;
		}
	}

	public ScrollRect MainScrollRect;
	public GameObject SentenceContainerSourceObject;
	public GameObject PhraseContainerSourceObject;
	public Button CloseButton;
	public bool IsRightSide;

	float TotalPoints;
	List<PhraseContainer> Phrases = new List<PhraseContainer>();

	void Awake()
	{
		_Instance = this;

		if (PhraseContainerSourceObject) {
			// Templates stay hidden; AddPhrase enables one only around its Instantiate call.
			PhraseContainerSourceObject.SetActive(false);
		}

		if (SentenceContainerSourceObject) {
			SentenceContainerSourceObject.SetActive(false);
		}

		if (CloseButton) {
			CloseButton.onClick.AddListener(() => Clear(false));
		}
	}

	void Start()
	{
		MainScrollRect.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		ResetViewPort();
		TotalPoints = 0f;
	}

	public void ResetViewPort()
	{
		if (GameSettings.Instance.ShowOtherLogs) {
			Debug.Log("ResetViewPort");
		}

		RectTransform viewport = MainScrollRect.viewport;
		viewport.anchorMin = new Vector2(0f, 0f);
		viewport.anchorMax = new Vector2(1f, 1f);
		viewport.anchoredPosition = new Vector2(0f, 0f);
		// A zero size delta on stretched anchors makes the viewport exactly fill its parent.
		viewport.sizeDelta = new Vector2(0f, 0f);
	}

	/// <summary>
	/// Rounds up to four decimals. For example, 1.23451 gives CeilToInt(12345.1) = 12346, then
	/// 12346 * 0.0001 ≈ 1.2346.
	/// </summary>
	static float RoundUp(float value)
	{
		return Mathf.CeilToInt(value * 10000f) * 0.0001f;
	}

	void RebuildLayout()
	{
		if (GameSettings.Instance.ShowOtherLogs) {
			Debug.Log("Canvas.ForceRebuildLayoutImmediate()");
		}
		LayoutRebuilder.ForceRebuildLayoutImmediate(MainScrollRect.transform as RectTransform);
	}

	static void SetTopPadding(HorizontalLayoutGroup layout, int top)
	{
		RectOffset padding = new RectOffset(layout.padding.left, layout.padding.right, layout.padding.top, layout.padding.bottom);
		padding.top = top;
		layout.padding = padding;
	}

	public void AddPhrase(string text, float points, bool isFinal = false, float percentage = 1f, float baseScore = 0f, List<AtomManager.PhraseScoring.MulData> mul_list = null)
	{
		if (GameSettings.Instance.HideLogPanelInGame) {
			return;
		}

		// With Twitch enabled, rows are added only while a tutorial controller exists.
		if (GameSettings.Instance.TwitchEnabled && !TutorialGameController.TGCInstance) {
			return;
		}

		if (GameSettings.Instance.ShowOtherLogs) {
			Debug.Log("LogPanel.AddPhrase");
		}

		GameObject source = isFinal ? SentenceContainerSourceObject : PhraseContainerSourceObject;

		if (!source) {
			return;
		}

		if (!MainScrollRect.gameObject.GetActive()) {
			MainScrollRect.gameObject.SetActive(true);
		}

		ResetViewPort();

		// Enabling the template just for the clone makes the copy start active while the template
		// stays hidden.
		source.SetActive(true);
		GameObject instance = Instantiate(source, MainScrollRect.content);
		source.SetActive(false);

		PhraseContainer phrase = instance.GetComponent<PhraseContainer>();
		phrase.MainText.text = text;

		string pointsText = points.ToString();
		// Zero stays "0"; any other value is rounded up to four decimals.
		if (points != 0f) {
			pointsText = RoundUp(points).ToString();
		}

		if (isFinal) {
			phrase.PointsText.text = pointsText;
		}

		// Zero points or a zero percentage replace the text with a zero product and turn this row
		// and every earlier row red. TotalPoints is not increased.
		if (points == 0f || percentage == 0f) {
			if (IsRightSide) {
				phrase.PointsText.text = "... <size=11>×</size> 0";
			} else {
				phrase.PointsText.text = "0 <size=11>×</size> ...";
			}

			Color red = phrase.PointsText.color;
			red.r = 1f;
			red.g = 0f;
			red.b = 0f;
			phrase.PointsText.color = red;

			foreach (var previous in Phrases) {
				previous.PointsText.color = red;
			}
		} else if (!isFinal) {
			if (mul_list != null && mul_list.Count > 0) {
				string multipliers = string.Empty;

				foreach (var mul in mul_list) {
					string part = string.Empty;

					// A factor below 1 is shown as a divisor, so 0.5 becomes " / 2". A factor
					// above 1 is shown as a multiplication. Exactly 1 or 0 adds nothing.
					if (mul.value < 1f) {
						if (mul.value != 0f) {
							string divisor = RoundUp(1f / mul.value).ToString();
							part = IsRightSide ? divisor + " / " : " / " + divisor;
						}
					} else if (mul.value > 1f) {
						string factor = RoundUp(mul.value).ToString();
						part = IsRightSide ? factor + " <size=11>×</size> " : " <size=11>×</size> " + factor;
					}

					if (part.Length > 0) {
						string open = string.Empty;
						string close = "</color>";

						// Only "vulnerability" and "combo" get their own colour. For other sources
						// the closing tag is dropped, because no opening tag was written.
						if (mul.source == "vulnerability") {
							open = "<color=#9A463EFF>";
						} else if (mul.source == "combo") {
							open = "<color=#AA6A00>";
						} else {
							close = string.Empty;
						}

						multipliers = multipliers + open + part + close;
					}
				}

				multipliers = "<size=9><color=#504246>" + multipliers + "</color></size>";

				string baseText = RoundUp(baseScore).ToString();
				// Right-side panels put the multipliers before the base score, the mirror of the
				// left layout.
				string result = IsRightSide ? multipliers + baseText : baseText + multipliers;

				if (GameSettings.Instance.ShowFullScoreInLogPanels) {
					result = result + " = " + pointsText;
				}

				phrase.PointsText.text = result;
			} else if (percentage != 1f) {
				phrase.PointsText.text = pointsText + " (" + Mathf.CeilToInt(percentage * 100f) + "%)";
			} else {
				phrase.PointsText.text = pointsText;
			}

			TotalPoints += points;
		}

		if (phrase.MainText.text.Length <= 0 && phrase.PointsText.text.Length <= 0) {
			phrase.MainText.gameObject.SetActive(false);
			phrase.PointsText.gameObject.SetActive(false);
		}

		// The previous newest row fades to 0.6, then 0.4, 0.2 and 0.1 for older rows, and the
		// fifth row back is hidden. The list itself is never trimmed.
		if (Phrases.Count > 0) {
			Phrases[Phrases.Count - 1].FadeTo(0.6f);
		}
		if (Phrases.Count > 1) {
			Phrases[Phrases.Count - 2].FadeTo(0.4f);
		}
		if (Phrases.Count > 2) {
			Phrases[Phrases.Count - 3].FadeTo(0.2f);
		}
		if (Phrases.Count > 3) {
			Phrases[Phrases.Count - 4].FadeTo(0.1f);
		}
		if (Phrases.Count > 4) {
			Phrases[Phrases.Count - 5].gameObject.SetActive(false);
		}

		phrase.transform.SetAsFirstSibling();
		Phrases.Add(phrase);

		RebuildLayout();

		// Height is measured after a rebuild. Top padding becomes padding - (height - padding):
		// height 40 and padding 5 give -30. This raises the row by its content height, and the
		// tween below brings it back to 5.
		float defaultHeight = (phrase.transform as RectTransform).rect.height;
		float defaultPaddingTop = 0f;

		HorizontalLayoutGroup layout = phrase.GetComponent<HorizontalLayoutGroup>();
		if (layout) {
			defaultPaddingTop = layout.padding.top;
			SetTopPadding(layout, (int) (defaultPaddingTop - (defaultHeight - defaultPaddingTop)));
		}

		RebuildLayout();

		LeanTween.value(phrase.gameObject, (float factor) => {
			// The row may already be destroyed by Clear while the 0.25 s tween runs.
			if (phrase != null) {
				HorizontalLayoutGroup group = phrase.GetComponent<HorizontalLayoutGroup>();
				if (group) {
					SetTopPadding(group, (int) (defaultPaddingTop - (defaultHeight - defaultPaddingTop) * factor));
					RebuildLayout();
				}
			}
		}, 1f, 0f, 0.25f);

		// The newest row, which PhraseContainer.Awake set to alpha 0, fades to full.
		if (Phrases != null && Phrases.Count > 0) {
			Phrases[Phrases.Count - 1].FadeTo(1f);
		}
	}

	public void Clear(bool byAuto = false)
	{
		if (GameSettings.Instance.ShowOtherLogs) {
			Debug.Log("LogPanel.Clear() " + name);
		}

		TotalPoints = 0f;

		// TotalPoints is already reset even when an automatic clear is refused because the close
		// button is visible.
		if (byAuto && CloseButton && CloseButton.gameObject.GetActive()) {
			return;
		}

		Phrases.Clear();

		Transform content = MainScrollRect.content;
		// Iterates backwards over the children and keeps both templates if they sit in the
		// content.
		for (int i = content.childCount - 1; i >= 0; i--) {
			Transform child = content.GetChild(i);
			if (child && child.gameObject != PhraseContainerSourceObject && child.gameObject != SentenceContainerSourceObject) {
				Destroy(child.gameObject);
			}
		}

		if (MainScrollRect.gameObject.GetActive()) {
			MainScrollRect.gameObject.SetActive(false);
		}
	}
}
