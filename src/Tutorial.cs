using System;
using UnityEngine;

/// <summary>
/// The tutorial's explanations before the fight; GameBaseController.OnTutorialFinished follows.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public void Play()
	{
		throw new NotImplementedException("Single player: against the computer, story stages, tutorial, results");
	}
}
