using System;
using UnityEngine;

/// <summary>
/// The notices at a gentleman's side of the screen, such as "waiting".
/// </summary>
public class SideNotifierUIController : MonoBehaviour
{
	public void HideWaiting()
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
