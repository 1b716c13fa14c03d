using UnityEngine;

/// <summary>
/// The credits shown after the last unlock.
/// </summary>
public class CreditsScreen : MonoBehaviour
{
	public void FadeOut()
	{
		throw new System.NotImplementedException("Single player: against the computer, story stages, tutorial, results");
	}
}
