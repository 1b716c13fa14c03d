using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The duel's overlay canvas: the pause button and menu, and the frame that flashes around a
/// field that needs attention.
/// </summary>
public class CanvasController : MonoBehaviour
{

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
		Pause.interactable = enable;
	}

	/// <summary>The pause menu opens and the game stops.</summary>
	public void OnPause()
	{
		Menu.gameObject.SetActive(true);
		GameBaseController.Instance.Pause();
	}

	public void OnResume()
	{
		Menu.gameObject.SetActive(false);
		GameBaseController.Instance.Resume();
	}

	/// <summary>Back to the menu from the pause menu: the duel is left (as abandoned while it runs).</summary>
	public void OnMainMenu()
	{
		OnResume();
		EnablePause(false);
		GameBaseController.Instance.OnMainMenu();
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
