using UnityEngine;

/// <summary>
/// Plays the gentlemen's voice-over clips, one at a time.
/// </summary>
public class VOPlayer : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public static VOPlayer Instance;

	void Awake()
	{
		Instance = this;
	}

	public void PlayStereo(AudioClip clip, IAudioClipListener listener = null, float delay = 0f, float volume = 1f, float pitch = 1f, float pan = 0f)
	{
		throw new System.NotImplementedException(Issue);
	}

	public bool IsAudioPlaying()
	{
		throw new System.NotImplementedException(Issue);
	}

	public void SkipAudio()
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
}
