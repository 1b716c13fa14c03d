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

	public void ShowElementFrameNotify(RectTransform target)
	{
		throw new System.NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}
}
