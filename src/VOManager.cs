using UnityEngine;

/// <summary>
/// The voice-over banks: loads a gentleman's clips by VO id (with an alternative id as fallback)
/// and looks clips up by atom or by special name ("NAME", "HAHA", "INTRODUCTION", "FALL"...).
/// </summary>
public class VOManager
{
	const string Grammar = "Duel rules and the grammar test scene";

	static VOManager instance;

	public static VOManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new VOManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Makes sure the instance exists.
	/// </summary>
	public void Touch()
	{
	}

	public void Load(string voId, string alternativeVoId)
	{
		throw new System.NotImplementedException(Grammar);
	}

	public void LoadScene(string voId, string alternativeVoId, string sceneName)
	{
		throw new System.NotImplementedException("Local two-player duel");
	}

	public void LoadForSelection(string voIdOrPath, string alternativeVoId)
	{
		throw new System.NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public AudioClip GetSpecialClip(string voId, string name)
	{
		throw new System.NotImplementedException(Grammar);
	}

	public AudioClip GetFinisherClip(string voId, string atomId, bool alternative = false)
	{
		throw new System.NotImplementedException(Grammar);
	}

	public AudioClip GetObjectClip(string voId, string atomId, bool subject = false)
	{
		throw new System.NotImplementedException(Grammar);
	}

	public AudioClip GetVerbphraseClip(string voId, string atomId, bool plural = false, bool alternative = false)
	{
		throw new System.NotImplementedException(Grammar);
	}

	public AudioClip GetPredicateClip(string voId, string atomId, bool plural = false)
	{
		throw new System.NotImplementedException(Grammar);
	}

	public AudioClip GetConnectorClip(string voId, string atomId, bool alternative = false)
	{
		throw new System.NotImplementedException(Grammar);
	}
}
