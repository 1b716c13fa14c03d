using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The voice-over banks: loads a gentleman's clips by VO id (with an alternative id as fallback)
/// and looks clips up by atom or by special name ("NAME", "HAHA", "INTRODUCTION", "FALL"...).
/// </summary>
public class VOManager
{
	static VOManager instance;

	/// <summary>
	/// Per VO id, the clips that its Resources/VO file names, one a line: an atom id or special
	/// name, with ".subject", ".plural" or ".alt" after it for the other takes.
	/// </summary>
	Dictionary<string, Dictionary<string, AudioClip>> Banks = new Dictionary<string, Dictionary<string, AudioClip>>();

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

	/// <summary>A mod's voice comes from its folder of .wav files; a built-in one from its Resources list.</summary>
	public void Load(string voId, string alternativeVoId)
	{
		if (Directory.Exists(FolderOf(voId)))
		{
			LoadForSelection(voId, alternativeVoId);
			return;
		}
		Banks[voId] = new Dictionary<string, AudioClip>();
		AddClips(voId, "VO/" + voId, "VO/" + alternativeVoId, alternativeVoId);
	}

	static string FolderOf(string voIdOrPath)
	{
		string path = voIdOrPath;
		foreach (GentelmenListManager.AdditionalVO vo in GentelmenListManager.AdditionalVOList)
		{
			if (vo._VO_ID.ToLower() == voIdOrPath.ToLower())
			{
				path = vo._Path;
			}
		}
		return path;
	}

	/// <summary>Adds the clips that Resources/path names, or else those of fallback.</summary>
	void AddClips(string voId, string path, string fallback, string alternativeVoId)
	{
		TextAsset list = Resources.Load(path) as TextAsset;
		if (!list && alternativeVoId.Length > 0)
		{
			list = Resources.Load(fallback) as TextAsset;
		}
		if (!Banks.ContainsKey(voId))
		{
			Banks[voId] = new Dictionary<string, AudioClip>();
		}
		foreach (string name in list ? list.text.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries) : new string[0])
		{
			Banks[voId][name] = AudioClip.Placeholder(voId + "/" + name);
		}
	}

	AudioClip GetClip(string voId, string name)
	{
		Dictionary<string, AudioClip> bank;
		AudioClip clip;
		return Banks.TryGetValue(voId, out bank) && bank.TryGetValue(name, out clip) ? clip : null;
	}

	/// <summary>Adds the gentleman's lines of the stage's intro and outro: Resources/VO/Scenes/&lt;scene&gt;/&lt;VO id&gt;.</summary>
	public void LoadScene(string voId, string alternativeVoId, string sceneName)
	{
		AddClips(voId, "VO/Scenes/" + sceneName + "/" + voId, "VO/Scenes/" + sceneName + "/" + alternativeVoId, alternativeVoId);
	}

	/// <summary>
	/// A voice folder (a path, or the VO id of one in AdditionalVOList) gives a clip per .wav file
	/// found in it, named by the file; any other id loads its built-in bank.
	/// </summary>
	public void LoadForSelection(string voIdOrPath, string alternativeVoId)
	{
		string path = FolderOf(voIdOrPath);
		if (!Directory.Exists(path))
		{
			Load(voIdOrPath, alternativeVoId);
			return;
		}
		Banks[voIdOrPath] = new Dictionary<string, AudioClip>(System.StringComparer.OrdinalIgnoreCase);
		foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
		{
			if (Path.GetExtension(file).ToLower() == ".wav")
			{
				Banks[voIdOrPath][Path.GetFileNameWithoutExtension(file)] = new WWW("file://" + file).GetAudioClip(false, false, AudioType.WAV);
			}
		}
	}

	/// <summary>Outside a duel (the editor, the wheel) a voice is loaded when its specials are first asked for.</summary>
	public AudioClip GetSpecialClip(string voId, string name)
	{
		if (!Banks.ContainsKey(voId))
		{
			Load(voId, string.Empty);
		}
		return GetClip(voId, name);
	}

	public AudioClip GetFinisherClip(string voId, string atomId, bool alternative = false)
	{
		return GetClip(voId, atomId + (alternative ? ".alt" : ""));
	}

	public AudioClip GetObjectClip(string voId, string atomId, bool subject = false)
	{
		return GetClip(voId, atomId + (subject ? ".subject" : ""));
	}

	public AudioClip GetVerbphraseClip(string voId, string atomId, bool plural = false, bool alternative = false)
	{
		return GetClip(voId, atomId + (plural ? ".plural" : "") + (alternative ? ".alt" : ""));
	}

	public AudioClip GetPredicateClip(string voId, string atomId, bool plural = false)
	{
		return GetClip(voId, atomId + (plural ? ".plural" : ""));
	}

	public AudioClip GetConnectorClip(string voId, string atomId, bool alternative = false)
	{
		return GetClip(voId, atomId + (alternative ? ".alt" : ""));
	}
}
