/*
 * Each animator adds itself to OSAnimationManager.LiveAnimators on setup and leaves the list on
 * RemoveAnimator or destroy, so the manager's pause and stop reach it. Play resets the frame
 * count. Update advances it twelve times a second and sends any animation other than Idle back to
 * Idle after eight frames.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a gentleman's frame animations from his scheme and spritesheet into an Image.
/// </summary>
public class OSGentelmanAnimator : MonoBehaviour
{
	const float FrameTime = 1f / 12f;
	const int OneShotFrames = 8;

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

	public string Animation = string.Empty;
	public int Frame;
	/// <summary>The Image the frames go to.</summary>
	public Image Target;
	string Scheme;
	GentelmanSpritesheet Spritesheet;
	Sprite FrameSprite;
	bool Paused;
	float FrameElapsed;

	public void Initialize(string scheme, GentelmanSpritesheet spritesheet, Image target, bool onRight)
	{
		Target = target;
		ResetupAnimator(scheme, spritesheet);
	}

	public void ResetupAnimator(string scheme, GentelmanSpritesheet spritesheet)
	{
		// The Contains check keeps a single entry when the animator is set up again.
		if (!OSAnimationManager.Instance.LiveAnimators.Contains(this))
		{
			OSAnimationManager.Instance.LiveAnimators.Add(this);
		}
		enabled = true;
		Scheme = scheme;
		Spritesheet = spritesheet;
		OSAnimationManager.Instance.LoadAnimator(scheme, spritesheet);
		Texture2D atlas = OSAnimationManager.Instance.Animators[scheme + "/" + spritesheet.Spritesheet];
		// The sprite covers the whole atlas, and is null when the atlas did not load.
		FrameSprite = atlas ? Sprite.Create(atlas, new Rect(0, 0, atlas.width, atlas.height), new Vector2(0.5f, 0.5f)) : null;
		OnIdle();
	}

	public void RemoveAnimator()
	{
		OSAnimationManager.Instance.LiveAnimators.Remove(this);
		enabled = false;
	}

	public Sprite GetPortrait()
	{
		return OSAnimationManager.Instance.GetPortrait(GentelmenListManager.GetGentelmanList().Find(row => row._AnimationScheme == Scheme && row._Spritesheet == Spritesheet.Spritesheet));
	}

	public void Pause()
	{
		Paused = true;
	}

	public void Resume()
	{
		Paused = false;
	}

	public void OnIdle()
	{
		Play("Idle");
	}

	public void OnSelectAndApprove()
	{
		Play("SelectAndApprove");
	}

	public void OnLooseHit(SentenceForce force)
	{
		// The name comes from the enum value, for example "LooseHit_HIGH".
		Play("LooseHit_" + force);
	}

	void Play(string animation)
	{
		Animation = animation;
		Frame = 0;
		FrameElapsed = 0f;
		ShowFrame();
	}

	void ShowFrame()
	{
		if (Target)
		{
			Target.sprite = FrameSprite;
		}
	}

	void OnDestroy()
	{
		RemoveAnimator();
	}

	void Update()
	{
		if (Paused)
		{
			return;
		}
		FrameElapsed += Time.deltaTime;
		if (FrameElapsed < FrameTime)
		{
			return;
		}
		// Subtracting keeps the leftover time. For example, with a delta of 0.1 the elapsed time
		// passes 0.0833 and 0.0167 carries over, so there is at most one frame step per Update.
		FrameElapsed -= FrameTime;
		Frame++;
		if (Animation != "Idle" && Frame >= OneShotFrames)
		{
			OnIdle();
			return;
		}
		ShowFrame();
	}
}
