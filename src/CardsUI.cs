using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gentleman's cards: his hand, tea, comeback panel and pass button.
/// </summary>
public class CardsUI : MonoBehaviour
{
	public GameObject Pass;

	/// <summary>Used cards, tea and comeback stay off.</summary>
	public void SetInteractable(bool interactable)
	{
		foreach (Button button in GetComponentsInChildren<Button>(true))
		{
			bool used = (button is AtomButton && ((AtomButton)button).Used) || (button is GentelmanButton && ((GentelmanButton)button).Used);
			button.interactable = interactable && !used;
		}
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
	}
}
