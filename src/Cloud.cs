using UnityEngine;

/// <summary>
/// The shared cloud of atoms that both gentlemen may pick from.
/// </summary>
public class Cloud : MonoBehaviour
{
	public static Cloud Instance;

	public AtomButton[] CloudButtons;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Used buttons stay off.</summary>
	public void SetInteractable(bool interactable)
	{
		foreach (AtomButton button in CloudButtons)
		{
			button.interactable = interactable && !button.Used;
		}
	}

	/// <summary>The labels follow the plural of the next ender; the texts have no gendered forms.</summary>
	public void RefreshCloudToMatch(bool isPluralEnder, bool isMale)
	{
		foreach (AtomButton button in CloudButtons)
		{
			button.RefreshToMatch(isPluralEnder);
		}
	}

	public void OnCloudButton(int index)
	{
		OSInputController.Instance.LastSelectedCloudButton = CloudButtons[index];
		GameBaseController.Instance.OnCloudButton(index);
	}

	/// <summary>The duel is over: the cloud closes.</summary>
	public void OnSpeak()
	{
		SetInteractable(false);
		foreach (AtomButton button in CloudButtons)
		{
			button.gameObject.SetActive(false);
		}
	}
}
