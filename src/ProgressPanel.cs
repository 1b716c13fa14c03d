using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The progress of copying files, counted in bytes; Close cancels the copy.</summary>
public class ProgressPanel : MonoBehaviour
{
	public Button CloseButton;
	public long TotalBytes;
	public long CurrentBytes;

	public void Reset()
	{
		TotalBytes = 0;
		CurrentBytes = 0;
	}

	public void SetCloseButtonInteractable(bool value)
	{
		CloseButton.interactable = value;
	}

	/// <summary>A value of -1 (or an empty text) leaves that part as it is.</summary>
	public void UpdateProgress(string title, string fileName, float progress, int current, int total)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void SetFinished(bool success, string message)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}
}
