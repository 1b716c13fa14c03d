using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's closing lines, one set for each role that can win; GameBaseController.OnOutroFinished
/// follows.
/// </summary>
public class Outro : MonoBehaviour
{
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
		throw new NotImplementedException("Local two-player duel");
	}
}
