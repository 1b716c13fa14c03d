using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label among menu buttons that falls down and rises back in with them.
/// </summary>
public class MainMenuLabel : MonoBehaviour
{
	RectTransform Rect;
	float DefaultY;

	void Awake()
	{
		Ini();
	}

	void Ini()
	{
		if (Rect)
		{
			return;
		}
		Rect = GetComponent<RectTransform>();
		DefaultY = Rect.anchoredPosition.y;
	}

	public void SetupUnderCamera()
	{
		Ini();
		Vector2 pos = Rect.anchoredPosition;
		pos.y -= 200f;
		Rect.anchoredPosition = pos;
	}

	public void GetUp(float delay)
	{
		LeanTween.moveY(Rect, DefaultY, 0.5f).setDelay(delay).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve);
	}

	public void FallDown(float delay)
	{
		LeanTween.moveY(Rect, -200f, 0.4f).setDelay(delay);
	}

	public void SetText(string text)
	{
		GetComponentInChildren<Text>(true).text = text;
	}
}
