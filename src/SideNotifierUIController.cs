using UnityEngine;

/// <summary>
/// The notices at a gentleman's side of the screen: "waiting" while the other one still plays.
/// </summary>
public class SideNotifierUIController : MonoBehaviour
{
	public GameObject Waiting;

	public void ShowWaiting()
	{
		Waiting.SetActive(true);
	}

	public void HideWaiting()
	{
		Waiting.SetActive(false);
	}
}
