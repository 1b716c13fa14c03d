using UnityEngine;

/// <summary>
/// The menu music, one object that outlives scene loads until Destroy.
/// </summary>
public class MainMenuMusic : MonoBehaviour
{
	static MainMenuMusic Instance;

	public float FadeInSpeed = 1f;

	public bool FadingPitch;

	public AudioSource Source;

	/// <summary>The music starts playing, looped, when it is first asked for.</summary>
	public static MainMenuMusic Get()
	{
		if (!Instance)
		{
			Instance = new GameObject("MainMenuMusic").AddComponent<MainMenuMusic>();
			DontDestroyOnLoad(Instance.gameObject);
			Instance.Source = Instance.gameObject.AddComponent<AudioSource>();
			Instance.Source.clip = Resources.Load<AudioClip>("Music/MainMenu");
			Instance.Source.loop = true;
			GameState.Instance.RefreshAudioSettings(Instance.Source);
			Instance.Source.Play();
		}
		return Instance;
	}

	/// <summary>Brings the volume (and with FadingPitch the pitch) up from 0 at FadeInSpeed a second.</summary>
	public void FadeIn()
	{
		float volume = Source.volume;
		LeanTween.value(gameObject, f =>
		{
			Source.volume = f * volume;
			if (FadingPitch)
			{
				Source.pitch = f;
			}
		}, 0f, 1f, 1f / FadeInSpeed);
	}

	public void Destroy()
	{
		Instance = null;
		Destroy(gameObject);
	}
}
