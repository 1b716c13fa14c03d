using System;
using UnityEngine.UI;

/// <summary>
/// A gentleman's tea cup or pass button.
/// </summary>
public class GentelmanButton : Button
{
	public void OnUsed()
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
