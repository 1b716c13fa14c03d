using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's opening lines, loaded from its Intro JSON; GameBaseController.OnIntroFinished
/// follows.
/// </summary>
public class Intro : MonoBehaviour
{
	List<Sentence> Sentences = new List<Sentence>();

	public void AddSentence(Sentence sentence)
	{
		Sentences.Add(sentence);
	}

	public void Play()
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
