using UnityEngine;

/// <summary>
/// The credits shown after the story's last stage.
/// </summary>
public class CreditsScreen : MonoBehaviour
{
	public CanvasGroup MyCanvasGroup;
	public float FadeTime = 0.5f;

	/// <summary>The credits fade away and close.</summary>
	public void FadeOut()
	{
		LeanTween.alphaCanvas(MyCanvasGroup, 0f, FadeTime).setOnComplete(() => gameObject.SetActive(false));
	}
}
