using UnityEngine;

/// <summary>
/// Plays the gentlemen's voice-over clips, one at a time: a clip plays for its length, then its
/// listener hears OnAudioClipFinished. A new clip cuts the one playing.
/// </summary>
public class VOPlayer : MonoBehaviour
{
	public static VOPlayer Instance;

	public AudioClip Clip;
	IAudioClipListener Listener;
	float Delay;
	float Left;
	bool Paused;

	void Awake()
	{
		Instance = this;
	}

	public void PlayStereo(AudioClip clip, IAudioClipListener listener = null, float delay = 0f, float volume = 1f, float pitch = 1f, float pan = 0f)
	{
		Clip = clip;
		Listener = listener;
		Delay = delay;
		Left = clip ? clip.length / pitch : 0f;
	}

	public bool IsAudioPlaying()
	{
		return Clip && (Delay > 0f || Left > 0f);
	}

	public void SkipAudio()
	{
		if (IsAudioPlaying())
		{
			Finish();
		}
	}

	public void Pause()
	{
		Paused = true;
	}

	public void Resume()
	{
		Paused = false;
	}

	void Update()
	{
		if ((!IsAudioPlaying() && Listener == null) || Paused)
		{
			return;
		}
		if (Delay > 0f)
		{
			Delay -= Time.deltaTime;
			return;
		}
		Left -= Time.deltaTime;
		if (Left <= 0f)
		{
			Finish();
		}
	}

	void Finish()
	{
		IAudioClipListener listener = Listener;
		Clip = null;
		Listener = null;
		Delay = Left = 0f;
		if (listener != null)
		{
			listener.OnAudioClipFinished();
		}
	}
}
