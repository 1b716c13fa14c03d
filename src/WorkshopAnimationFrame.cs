using Google2u;
using UnityEngine;

/// <summary>The animated preview of the edited character in the workshop editor.</summary>
public class WorkshopAnimationFrame : MonoBehaviour
{
	/// <summary>Plays into the frame's Image (its Target).</summary>
	public OSGentelmanAnimator GentelmanAnimator;

	public void SetupGentelman(string gentelmanID, string scheme, GentelmanSpritesheet spritesheet, GentelmenListRow gentelmanDesc, bool resetup)
	{
		GentelmanAnimator.ResetupAnimator(scheme, spritesheet);
	}

	/// <summary>The gentleman greets from the frame, then idles.</summary>
	public void Ini()
	{
		GentelmanAnimator.OnSelectAndApprove();
	}
}
