using Google2u;
using UnityEngine;

/// <summary>
/// Builds the gentlemen's animation atlases from their schemes and spritesheets, hands out
/// portraits, and pauses or stops every running animator.
/// </summary>
public class OSAnimationManager : MonoBehaviour
{
	const string Menu = "Main menu: the start of the game";
	const string Duel = "Local two-player duel";

	public static OSAnimationManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void LoadAllAnimators()
	{
		throw new System.NotImplementedException(Menu);
	}

	public void CreateCacheInMenuBackup()
	{
		throw new System.NotImplementedException(Menu);
	}

	public void LoadAnimator(string scheme, GentelmanSpritesheet spritesheet)
	{
		throw new System.NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public Sprite GetPortrait(GentelmenListRow gentelmanDesc)
	{
		throw new System.NotImplementedException(Duel);
	}

	public void Pause()
	{
		throw new System.NotImplementedException(Duel);
	}

	public void Resume()
	{
		throw new System.NotImplementedException(Duel);
	}

	public void StopAllAnimators()
	{
		throw new System.NotImplementedException(Duel);
	}
}
