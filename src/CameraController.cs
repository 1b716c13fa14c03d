using UnityEngine;

/// <summary>
/// On the main camera: screen fades, which call the scene's GameController OnFadedIn/OnFadedOut
/// when they end, and the pixel Multiplier of the current resolution.
/// </summary>
public class CameraController : MonoBehaviour
{
	const string Issue = "Main menu: the start of the game";

	public GameController GameController;

	public float Multiplier = 1f;

	public bool IsFadeOut;

	public void SetFadeInProgress(float progress, bool force = false)
	{
		throw new System.NotImplementedException(Issue);
	}

	public void FadeIn(float delay = 0f)
	{
		throw new System.NotImplementedException(Issue);
	}

	public void FadeOut(float delay)
	{
		throw new System.NotImplementedException(Issue);
	}
}
