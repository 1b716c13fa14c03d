using UnityEngine;

/// <summary>
/// The pair of hands that point at the selected menu button and hit the clicked one. The hit
/// lands at HitTime (the panel's OnHit) and the hands draw back at HitDuration (OnHitFinished).
/// </summary>
public class MainMenuHands : MonoBehaviour
{
	public static MainMenuHands Instance;

	public bool IsShowed;
	public CanvasGroup MyCanvasGroup;
	public float HitTime = 0.15f;
	public float HitDuration = 0.35f;

	void Awake()
	{
		Instance = this;
		MyCanvasGroup.alpha = 0f;
	}

	public void Show(GameObject button)
	{
		IsShowed = true;
		LeanTween.alphaCanvas(MyCanvasGroup, 1f, 0.1f);
	}

	public void Hide()
	{
		IsShowed = false;
		LeanTween.alphaCanvas(MyCanvasGroup, 0f, 0.1f);
	}

	public void Hit()
	{
		LeanTween.delayedCall(HitTime, () => VerticalButtonPanel.Instance.OnHit());
		LeanTween.delayedCall(HitDuration, () => VerticalButtonPanel.Instance.OnHitFinished());
	}
}
