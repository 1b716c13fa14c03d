using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A gentleman's speech bubble: it types his sentence out at CharactersPerSecond and then hands
/// the turn on through its typing listener. The other gentleman's bubble expands while pointed
/// at; pressing on it slides it.
/// </summary>
public class SentenceUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public int PlayerIndex;
	public Text SentenceText;
	public float CharactersPerSecond = 60f;

	public NextTurnTypingListener typingListener;
	public NextTurnTypingListener typingListenerWhenExpanded;

	string FullText = string.Empty;
	float Typed;
	bool Expanded;
	bool Sliding;

	public string GetText()
	{
		return FullText;
	}

	public bool IsExpanding()
	{
		return Expanded;
	}

	public bool IsSlidingByMouse()
	{
		return Sliding;
	}

	public bool IsTyping()
	{
		return (int)Typed < FullText.Length;
	}

	public void Clear()
	{
		FullText = string.Empty;
		Typed = 0f;
		SentenceText.text = string.Empty;
	}

	/// <summary>Adds a part to the sentence, typed after what is still being typed.</summary>
	public void AddText(string toAdd, NextTurnTypingListener listener)
	{
		FullText = FullText.Length > 0 ? FullText + " " + toAdd : toAdd;
		if (listener != null)
		{
			if (Expanded)
				typingListenerWhenExpanded = listener;
			else
				typingListener = listener;
		}
	}

	void Update()
	{
		if (IsTyping())
		{
			Typed = Mathf.Min(FullText.Length, Typed + CharactersPerSecond * Time.deltaTime);
			SentenceText.text = FullText.Substring(0, (int)Typed);
			return;
		}
		NextTurnTypingListener listener = typingListener ?? typingListenerWhenExpanded;
		if (listener != null)
		{
			typingListener = null;
			typingListenerWhenExpanded = null;
			listener.OnTypingFinished();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (GameBaseController.Instance && GameBaseController.Instance.CanExpandOnHover(PlayerIndex))
			Expanded = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (GameBaseController.Instance && GameBaseController.Instance.CanHideOnHover(PlayerIndex))
			Expanded = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Sliding = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Sliding = false;
	}
}
