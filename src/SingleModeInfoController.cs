using UnityEngine;

/// <summary>
/// The story mode's stage screen.
/// </summary>
public class SingleModeInfoController : MonoBehaviour
{
	public static SingleModeInfoController Instance;

	void Awake()
	{
		Instance = this;
	}

	public int GetCurrentStageElementID()
	{
		throw new System.NotImplementedException("Single player: against the computer, story stages, tutorial, results");
	}
}
