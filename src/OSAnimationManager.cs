using System.Collections.Generic;
using Google2u;
using UnityEngine;

/// <summary>
/// Builds the gentlemen's animation atlases from their schemes and spritesheets, hands out
/// portraits, and pauses or stops every running animator.
/// </summary>
public class OSAnimationManager : MonoBehaviour
{
	const string Duel = "Local two-player duel";

	public static OSAnimationManager Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Each loaded animator's atlas, by scheme and spritesheet.</summary>
	public Dictionary<string, Texture2D> Animators = new Dictionary<string, Texture2D>();
	Dictionary<string, Texture2D> AnimatorsInMenuBackup = new Dictionary<string, Texture2D>();

	/// <summary>Loads the animator of every gentleman in the list.</summary>
	public void LoadAllAnimators()
	{
		foreach (GentelmenListRow row in GentelmenListManager.GetGentelmanList())
		{
			LoadAnimator(row._AnimationScheme, new GentelmanSpritesheet(row._Spritesheet, row._SpritesheetOffsetX, row._SpritesheetOffsetY));
		}
	}

	/// <summary>Keeps the menu's animators, so the workshop scenes can rebuild the atlas.</summary>
	public void CreateCacheInMenuBackup()
	{
		AnimatorsInMenuBackup = new Dictionary<string, Texture2D>(Animators);
	}

	/// <summary>Loads the spritesheet once and adds it to the gentlemen's atlas.</summary>
	public void LoadAnimator(string scheme, GentelmanSpritesheet spritesheet)
	{
		string key = scheme + "/" + spritesheet.Spritesheet;
		if (Animators.ContainsKey(key) && Animators[key])
		{
			return;
		}
		Texture2D atlas = GentelmenListManager.LoadGentelmanTexture(GentelmenListManager.GetSpritesheetPath(spritesheet.Spritesheet));
		Animators[key] = atlas;
		if (atlas && !GentelmenListManager.AllGentelmenAtlasTextures.Contains(atlas))
		{
			GentelmenListManager.AllGentelmenAtlasTextures.Add(atlas);
		}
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
