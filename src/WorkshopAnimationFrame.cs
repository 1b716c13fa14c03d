using System;
using Google2u;
using UnityEngine;

/// <summary>The animated preview of the edited character in the workshop editor.</summary>
public class WorkshopAnimationFrame : MonoBehaviour
{
	public void SetupGentelman(string gentelmanID, string scheme, GentelmanSpritesheet spritesheet, GentelmenListRow gentelmanDesc, bool resetup)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void Ini()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}
}
