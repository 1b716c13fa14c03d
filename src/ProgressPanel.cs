using UnityEngine;
using UnityEngine.UI;

/// <summary>The progress of copying files, counted in bytes; Close cancels the copy, and once it is finished closes the panel.</summary>
public class ProgressPanel : MonoBehaviour
{
	public Button CloseButton;
	public Text TitleText;
	public Text FileNameText;
	public Text BytesText;
	public Scrollbar ProgressBar;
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
	/// <summary>Without a progress the bar shows the bytes copied; without a count, the bytes.</summary>
	public void UpdateProgress(string title, string fileName, float progress, int current, int total)
	{
		if (title.Length > 0)
		{
			TitleText.text = title;
		}
		if (fileName.Length > 0)
		{
			FileNameText.text = fileName;
		}
		ProgressBar.size = progress >= 0f ? progress : TotalBytes > 0 ? (float)CurrentBytes / TotalBytes : 0f;
		BytesText.text = current >= 0 ? current + " / " + total : CurrentBytes + " / " + TotalBytes + " bytes";
	}

	public void SetFinished(bool success, string message)
	{
		TitleText.text = message;
		if (success)
		{
			ProgressBar.size = 1f;
		}
		SetCloseButtonInteractable(true);
		CloseButton.onClick.AddListener(() => gameObject.SetActive(false));
	}
}
