using UnityEngine;

/// <summary>
/// On the main camera: screen fades, which call the scene's GameController OnFadedIn/OnFadedOut
/// when they end, and the pixel Multiplier of the current resolution.
/// </summary>
public class CameraController : MonoBehaviour
{
	public GameController GameController;
	public float Multiplier = 1f;
	public bool IsFadeOut;
	/// <summary>The screen height that one pixel of art fills at Multiplier 1.</summary>
	public float ReferenceHeight = 360f;
	public float FadeDuration = 0.5f;
	/// <summary>0 is black, 1 is the scene fully shown.</summary>
	public float FadeProgress = 1f;
	int FadeTweenId = -1;

	void Start()
	{
		Multiplier = Mathf.Max(1f, Mathf.Floor(Screen.height / ReferenceHeight));
		if (GameController)
		{
			GameController.OnResolutionMutliplayerCalculated(Multiplier);
		}
	}

	/// <summary>Sets the fade at once; force also stops a fade under way.</summary>
	public void SetFadeInProgress(float progress, bool force = false)
	{
		if (force)
		{
			LeanTween.cancel(FadeTweenId);
		}
		FadeProgress = progress;
	}

	public void FadeIn(float delay = 0f)
	{
		IsFadeOut = false;
		Fade(1f, delay, OnFadedIn);
	}

	public void FadeOut(float delay)
	{
		IsFadeOut = true;
		Fade(0f, delay, OnFadedOut);
	}

	void Fade(float to, float delay, System.Action onComplete)
	{
		LeanTween.cancel(FadeTweenId);
		FadeTweenId = LeanTween.value(gameObject, p => FadeProgress = p, FadeProgress, to, FadeDuration).setDelay(delay).setOnComplete(onComplete).id;
	}

	void OnFadedIn()
	{
		GameController.OnFadedIn();
	}

	void OnFadedOut()
	{
		if (LoadingScreen.Instance && LoadingScreen.Instance.ShowLoadingScreen)
		{
			LoadingScreen.Instance.Show();
		}
		GameController.OnFadedOut();
	}
}
