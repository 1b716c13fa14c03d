using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gentleman in a duel: his identity, his controls and HP bar (which SceneController wires up),
/// his sentence and his reactions.
/// </summary>
public class PersonController : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public string GentelmanID;
	public string BuiltInGentelmanID;
	public string GentelmanName = string.Empty;
	public string VoiceOverID;
	public string AlternativeVoiceOverID2Load;
	public string AnimationScheme;
	public GentelmanSpritesheet Spritesheet;
	public bool Male;
	public int Index;

	public HandButton[] Hand = new HandButton[2];
	public GentelmanButton CupButton;
	public GentelmanButton Pass;
	public GameObject Cup;
	public CardsUI CardsUI;
	public ComebackPanel MyComebackPanel;
	public LogPanel MyLogPanel;
	public CanvasGroup HPBarCanvasGroup;
	public RectTransform HPBar;
	public RectTransform HPBarBonus;
	public Image HPBarFixImage;
	public Image HPBarBonusFixImage;
	public GameObject HPDestMarker;
	public InputField GentelmanNameInputFieldUI;
	public SentenceUI SentenceUI;
	public GameObject PointsSpawn;
	public SideNotifierUIController SideNotifierUI;

	public int TotalCombos;
	public int TotalComebacksUsed;

	string VulnerabilityDescShort;
	string Vulnerability;
	bool Local = true;
	bool Passed;
	bool Continued;

	public void SetupVulnerabilities(string shortDesc, string vulnerability)
	{
		VulnerabilityDescShort = shortDesc;
		Vulnerability = vulnerability;
	}

	public void SetLocal(bool local)
	{
		Local = local;
	}

	public bool IsLocalPlayer()
	{
		return Local;
	}

	public bool HasPassed()
	{
		return Passed;
	}

	public bool HasContinued()
	{
		return Continued;
	}

	public void FixHandTextsFlip()
	{
		throw new NotImplementedException(Issue);
	}

	public void Prepare(bool onRight = false)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnGameBegin(bool isFirst, bool isLocal = true)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnRound(bool isFirst, bool isLocal = true)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnTurn(bool active = false, bool isLocal = true)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnRoundEnd()
	{
		throw new NotImplementedException(Issue);
	}

	public void ClearAtomButtons()
	{
		throw new NotImplementedException(Issue);
	}

	public void RefreshAtomButtons(bool show, List<Atom> hand)
	{
		throw new NotImplementedException(Issue);
	}

	public void RefreshHand()
	{
		throw new NotImplementedException(Issue);
	}

	public void RefreshHandToMatch(bool isPluralEnder, bool isMale)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnHandButton(int index)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnDrinkTea()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnComeback()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnPassed(bool byButton)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnForcedPassed()
	{
		throw new NotImplementedException(Issue);
	}

	public void JustComebackUsed(Atom.ComebackStrengthType strengthType, string atomId)
	{
		throw new NotImplementedException(Issue);
	}

	public void JustDrinkTea()
	{
		throw new NotImplementedException(Issue);
	}

	public void AddToActiveSentence(string toAdd, NextTurnTypingListener typingListener)
	{
		throw new NotImplementedException(Issue);
	}

	public void SentenceClear()
	{
		throw new NotImplementedException(Issue);
	}

	public void SentenceMute()
	{
		throw new NotImplementedException(Issue);
	}

	public void GameSentenceSpeak()
	{
		throw new NotImplementedException(Issue);
	}

	public void HitAndNotifyPoints()
	{
		throw new NotImplementedException(Issue);
	}

	public void SetHP(float hp, bool isGod = false, bool showFireworks = true, bool suddenDeath = false)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnInflicting(float damage)
	{
		throw new NotImplementedException(Issue);
	}

	public bool IsDead()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnTimeoutFail()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnWrongAtomFail()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnSuddenDeath()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnTwitchScore(int score)
	{
		throw new NotImplementedException("Twitch audience voting");
	}

	public void OnWin()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnLoose()
	{
		throw new NotImplementedException(Issue);
	}
}
