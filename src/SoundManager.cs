using UnityEngine;

/// <summary>
/// Plays the menu, duel and scene sounds by name.
/// </summary>
public class SoundManager : MonoBehaviour
{

	public static SoundManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public AudioSource MenuSource;

	/// <summary>Plays Sounds/Menu/&lt;id&gt; on the menu source; the last one played is kept in LastMenuSound.</summary>
	public void PlayMenuSound(string id)
	{
		LastMenuSound = id;
		MenuSource.clip = Resources.Load<AudioClip>("Sounds/Menu/" + id);
		MenuSource.Play();
	}

	public string LastMenuSound;

	public void PlayButtonFinish()
	{
		PlayMenuSound("ButtonFinish");
	}

	public AudioSource GameSource;
	public AudioSource AmbienceSource;
	public string LastGameSound;

	/// <summary>Plays Sounds/Game/&lt;id&gt; on the game source; the last one played is kept in LastGameSound.</summary>
	public void PlayGameSound(string id)
	{
		LastGameSound = id;
		GameSource.clip = Resources.Load<AudioClip>("Sounds/Game/" + id);
		GameSource.Play();
	}

	public void PlaySceneSound(string sceneId, string soundName)
	{
		PlayGameSound(sceneId + "/" + soundName);
	}

	/// <summary>The stage's ambience loops until StopSceneAmbience.</summary>
	public void PlaySceneAmbience(string sceneName)
	{
		AmbienceSource.clip = Resources.Load<AudioClip>("Sounds/Ambience/" + sceneName);
		AmbienceSource.loop = true;
		AmbienceSource.Play();
	}

	public void StopSceneAmbience()
	{
		AmbienceSource.Stop();
	}

	public void PlayRoundBegin()
	{
		PlayGameSound("RoundBegin");
	}

	public void PlaySuddenDeath()
	{
		PlayGameSound("SuddenDeath");
	}

	public void PlayTimerTimeout()
	{
		PlayGameSound("TimerTimeout");
	}

	public void PlayAtomChoosing()
	{
		PlayGameSound("AtomChoosing");
	}
}
