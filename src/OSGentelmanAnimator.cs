using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a gentleman's frame animations from his scheme and spritesheet into an Image.
/// </summary>
public class OSGentelmanAnimator : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	/// <summary>
	/// How hard a sentence hits, from low to critical.
	/// </summary>
	public enum SentenceForce
	{
		LOW,
		MEDIUM,
		HIGH,
		CRITICAL
	}

	public void Initialize(string scheme, GentelmanSpritesheet spritesheet, Image target, bool flag)
	{
		throw new System.NotImplementedException(Issue);
	}

	public void ResetupAnimator(string scheme, GentelmanSpritesheet spritesheet)
	{
		throw new System.NotImplementedException(Issue);
	}

	public void RemoveAnimator()
	{
		throw new System.NotImplementedException(Issue);
	}

	public Sprite GetPortrait()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void Pause()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void Resume()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void OnIdle()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void OnSelectAndApprove()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void OnLooseHit(SentenceForce force)
	{
		throw new System.NotImplementedException(Issue);
	}
}
