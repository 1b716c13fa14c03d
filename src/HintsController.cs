using UnityEngine;

/// <summary>
/// The hint shown before a duel begins.
/// </summary>
public class HintsController : MonoBehaviour
{
	public static HintsController Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
