using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The duel's overlay canvas: the pause button and menu, and the frame that flashes around a
/// field that needs attention.
/// </summary>
public class CanvasController : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public static CanvasController Instance;

	public RectTransform Menu;

	public Button Pause;

	public Image ElementFrameNotify;

	void Awake()
	{
		Instance = this;
	}

	public void EnablePause(bool enable)
	{
		throw new System.NotImplementedException(Issue);
	}

	public void OnPause()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void OnResume()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void OnMainMenu()
	{
		throw new System.NotImplementedException(Issue);
	}

	/// <summary>The frame shows around the target and fades out over a second.</summary>
	public void ShowElementFrameNotify(RectTransform target)
	{
		RectTransform frame = ElementFrameNotify.rectTransform;
		frame.position = target.position;
		frame.sizeDelta = target.rect.size;
		ElementFrameNotify.color = Color.white;
		ElementFrameNotify.gameObject.SetActive(true);
		LeanTween.cancel(frame.gameObject);
		LeanTween.color(frame, Color.clear, 1f).setOnComplete(() => ElementFrameNotify.gameObject.SetActive(false));
	}
}
