using UnityEngine;

/// <summary>
/// The loading screen (the cut machine) over scene changes. ShowLoadingScreen asks the next
/// fade-out or scene load to show it.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	const string Issue = "Main menu: the start of the game";

	public static LoadingScreen Instance;

	public static bool IsVisible { get; private set; }

	public RectTransform CutMachine;

	public bool ShowLoadingScreen;

	public bool ShowLoadingScreenAfterLevel;

	public bool CutMachineIsDuringHiding;

	public bool DoHideInNextFrame;

	void Awake()
	{
		Instance = this;
	}

	public void Show()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void PrepareToHide()
	{
		throw new System.NotImplementedException(Issue);
	}
}
