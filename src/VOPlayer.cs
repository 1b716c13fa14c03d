using UnityEngine;

/// <summary>
/// Plays the gentlemen's voice-over clips, one at a time.
/// </summary>
public class VOPlayer : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public static VOPlayer Instance;

	AudioSource Source;
	IAudioClipListener Listener;
	float FinishTime;

	void Awake()
	{
		Instance = this;
		Source = GetComponent<AudioSource>();
	}

	/// <summary>The clip (none: silence) plays after delay; the listener hears when it ends.</summary>
	public void PlayStereo(AudioClip clip, IAudioClipListener listener = null, float delay = 0f, float volume = 1f, float pitch = 1f, float pan = 0f)
	{
		SkipAudio();
		Listener = listener;
		FinishTime = Time.time + delay + (clip ? clip.length : 0f);
		Source.clip = clip;
		Source.volume = volume;
		Source.pitch = pitch;
		Source.Play();
	}

	void Update()
	{
		if (Listener != null && Time.time >= FinishTime)
		{
			SkipAudio();
		}
	}

	public bool IsAudioPlaying()
	{
		throw new System.NotImplementedException(Issue);
	}

	/// <summary>Ends the clip at once, as if it had played to its end.</summary>
	public void SkipAudio()
	{
		Source.Stop();
		IAudioClipListener listener = Listener;
		Listener = null;
		if (listener != null)
		{
			listener.OnAudioClipFinished();
		}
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
