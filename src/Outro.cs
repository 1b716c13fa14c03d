using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's closing lines, one set for each role that can win; GameBaseController.OnOutroFinished
/// follows.
/// </summary>
public class Outro : MonoBehaviour
{
	public float LineTime = 1.5f;

	List<Sentence>[] Sentences;

	public void Setup()
	{
		Sentences = new List<Sentence>[] { new List<Sentence>(), new List<Sentence>() };
	}

	public void AddSentence(int index, Sentence sentence)
	{
		Sentences[index].Add(sentence);
	}

	public void Play(int roleIndex)
	{
		StartCoroutine(Intro.PlayLines(Sentences[roleIndex], LineTime, () => GameBaseController.Instance.OnOutroFinished()));
	}
}
