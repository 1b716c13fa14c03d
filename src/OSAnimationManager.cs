using System.Collections.Generic;
using Google2u;
using UnityEngine;

/// <summary>
/// Builds the gentlemen's animation atlases from their schemes and spritesheets, hands out
/// portraits, and pauses or stops every running animator.
/// </summary>
public class OSAnimationManager : MonoBehaviour
{
	const int PortraitSize = 43;

	public static OSAnimationManager Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Each loaded animator's atlas, by scheme and spritesheet.</summary>
	public Dictionary<string, Texture2D> Animators = new Dictionary<string, Texture2D>();
	Dictionary<string, Texture2D> AnimatorsInMenuBackup = new Dictionary<string, Texture2D>();
	/// <summary>The animators playing now, so pausing and stopping reach them all.</summary>
	public List<OSGentelmanAnimator> LiveAnimators = new List<OSGentelmanAnimator>();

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
		Animators[key] = GentelmenListManager.LoadGentelmanTexture(GentelmenListManager.GetSpritesheetPath(spritesheet.Spritesheet));
	}

	public Sprite GetPortrait(GentelmenListRow gentelmanDesc)
	{
		LoadAnimator(gentelmanDesc._AnimationScheme, new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY));
		Texture2D atlas = Animators[gentelmanDesc._AnimationScheme + "/" + gentelmanDesc._Spritesheet];
		return Sprite.Create(atlas, new Rect(gentelmanDesc._PortaitOffsetX, atlas.height - gentelmanDesc._PortaitOffsetY - PortraitSize, PortraitSize, PortraitSize), new Vector2(0.5f, 0.5f), 50f);
	}

	public void Pause()
	{
		LiveAnimators.ForEach(animator => animator.Pause());
	}

	public void Resume()
	{
		LiveAnimators.ForEach(animator => animator.Resume());
	}

	public void StopAllAnimators()
	{
		new List<OSGentelmanAnimator>(LiveAnimators).ForEach(animator => animator.RemoveAnimator());
	}
}
