using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's opening lines, loaded from its Intro JSON; GameBaseController.OnIntroFinished
/// follows.
/// </summary>
public class Intro : MonoBehaviour
{
	/// <summary>How long a line without a voice clip stays up.</summary>
	public float LineTime = 1.5f;

	List<Sentence> Sentences = new List<Sentence>();

	public void AddSentence(Sentence sentence)
	{
		Sentences.Add(sentence);
	}

	public void Play()
	{
		StartCoroutine(PlayLines(Sentences, LineTime, () => GameBaseController.Instance.OnIntroFinished()));
	}

	/// <summary>
	/// Each line in the bubble of the gentleman who holds its role, for its voice clip's length
	/// (or lineTime without one), then done.
	/// </summary>
	public static IEnumerator PlayLines(List<Sentence> lines, float lineTime, System.Action done)
	{
		foreach (Sentence line in lines)
		{
			PersonController speaker = GameBaseController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[line.GentelmanIndex]];
			speaker.SentenceClear();
			speaker.AddToActiveSentence(line.Text, null);
			AudioClip clip = VOManager.Instance.GetSpecialClip(speaker.VoiceOverID, line.ID);
			if (clip)
			{
				VOPlayer.Instance.PlayStereo(clip);
				yield return new WaitWhile(() => VOPlayer.Instance.IsAudioPlaying());
			}
			else
			{
				yield return new WaitForSeconds(lineTime);
			}
			speaker.SentenceClear();
		}
		done();
	}
}
