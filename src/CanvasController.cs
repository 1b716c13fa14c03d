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

	public void ShowElementFrameNotify(RectTransform target)
	{
		throw new System.NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}
}
