using UnityEngine;

/// <summary>
/// The loading screen (the cut machine) over scene changes. ShowLoadingScreen asks the next
/// fade-out to show it; the next scene's controller asks it to hide (DoHideInNextFrame).
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public static LoadingScreen Instance;
	public static bool IsVisible { get; private set; }

	public RectTransform CutMachine;
	public bool ShowLoadingScreen;
	public bool ShowLoadingScreenAfterLevel;
	public bool CutMachineIsDuringHiding;
	public bool DoHideInNextFrame;
	public float HideDuration = 0.4f;

	void Awake()
	{
		Instance = this;
		IsVisible = false;
		CutMachine.gameObject.SetActive(false);
	}

	void Update()
	{
		if (DoHideInNextFrame)
		{
			DoHideInNextFrame = false;
			PrepareToHide();
		}
	}

	public void Show()
	{
		LeanTween.cancel(CutMachine.gameObject);
		CutMachine.anchoredPosition = Vector2.zero;
		CutMachine.gameObject.SetActive(true);
		CutMachineIsDuringHiding = false;
		IsVisible = true;
	}

	/// <summary>The cut machine slides up and away; the screen counts as free at once.</summary>
	public void PrepareToHide()
	{
		IsVisible = false;
		if (!CutMachine.gameObject.activeSelf)
		{
			return;
		}
		CutMachineIsDuringHiding = true;
		LeanTween.moveY(CutMachine, CutMachine.rect.height, HideDuration).setOnComplete(() =>
		{
			CutMachineIsDuringHiding = false;
			CutMachine.gameObject.SetActive(false);
		});
	}
}
