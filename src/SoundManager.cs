using UnityEngine;

/// <summary>
/// Plays the menu, duel and scene sounds by name.
/// </summary>
public class SoundManager : MonoBehaviour
{
	const string Duel = "Local two-player duel";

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
		throw new System.NotImplementedException("Single player: against the computer, story stages, tutorial, results");
	}

	public void PlayGameSound(string id)
	{
		throw new System.NotImplementedException(Duel);
	}

	public void PlaySceneSound(string sceneId, string soundName)
	{
		throw new System.NotImplementedException(Duel);
	}

	public void PlaySceneAmbience(string sceneName)
	{
		throw new System.NotImplementedException(Duel);
	}

	public void StopSceneAmbience()
	{
		throw new System.NotImplementedException(Duel);
	}

	public void PlayRoundBegin()
	{
		throw new System.NotImplementedException(Duel);
	}

	public void PlaySuddenDeath()
	{
		throw new System.NotImplementedException(Duel);
	}

	public void PlayTimerTimeout()
	{
		throw new System.NotImplementedException(Duel);
	}

	public void PlayAtomChoosing()
	{
		throw new System.NotImplementedException(Duel);
	}
}
