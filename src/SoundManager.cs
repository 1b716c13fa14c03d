using UnityEngine;

/// <summary>
/// Plays the menu, duel and scene sounds by name.
/// </summary>
public class SoundManager : MonoBehaviour
{
	const string Menu = "Main menu: the start of the game";
	const string Duel = "Local two-player duel";

	public static SoundManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void PlayMenuSound(string id)
	{
		throw new System.NotImplementedException(Menu);
	}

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
