using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The speech bubbles and the notice in the middle of the screen (FIGHT, DRAW, THE END).
/// </summary>
public class SentenceUIController : MonoBehaviour
{
	public static SentenceUIController Instance;

	public Text MiddleText;
	public float MiddleDuration = 1.5f;
	public int MiddleFontSize = 40;

	void Awake()
	{
		Instance = this;
		MiddleText.gameObject.SetActive(false);
	}

	public void ClearSentences()
	{
		foreach (SentenceUI sentence in FindObjectsOfType<SentenceUI>())
		{
			sentence.Clear();
		}
	}

	/// <summary>
	/// Shows a notice in the middle, big or at half size; its end calls
	/// GameBaseController.OnMiddleNotificationFinished.
	/// </summary>
	public void Middle(string text, bool big)
	{
		MiddleText.text = text;
		MiddleText.fontSize = big ? MiddleFontSize : MiddleFontSize / 2;
		MiddleText.gameObject.SetActive(true);
		LeanTween.delayedCall(MiddleDuration, () =>
		{
			MiddleText.gameObject.SetActive(false);
			GameBaseController.Instance.OnMiddleNotificationFinished();
		});
	}
}
