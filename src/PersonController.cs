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

	public OSGentelmanAnimator GentelmanAnimator;
	public Image GentelmanImage;
	/// <summary>What a wrong atom or a timeout costs.</summary>
	public float FailDamage = 5f;
	public float HPBarWidth = 300f;
	/// <summary>How long an atom without a voice clip takes to say.</summary>
	public float AtomSayTime = 0.3f;
	public float HitTime = 1f;
	public float HP;
	public float MaxHP;

	float Inflicting = -1f;
	string VulnerabilityDescShort;
	string Vulnerability;
	bool Local = true;
	bool Passed;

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

	/// <summary>His sentence goes on into the next round (it ends with a continuation).</summary>
	public bool HasContinued()
	{
		List<Atom> atoms = AtomManager.Instance.CurrentSentences[Index].Atoms;
		return atoms.Count > 0 && atoms[atoms.Count - 1].GetAtomType() == Atom.AtomType.CONTINUATION;
	}

	/// <summary>The right gentleman's hand texts read toward him.</summary>
	public void FixHandTextsFlip()
	{
		foreach (HandButton button in Hand)
		{
			button.Label.alignment = Index == 0 ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
		}
	}

	void Start()
	{
		GentelmanAnimator.Initialize(AnimationScheme, Spritesheet, GentelmanImage, Index == 1);
	}

	/// <summary>A new duel: full cup, pass and comeback back, empty sentence, no counts.</summary>
	public void Prepare(bool onRight = false)
	{
		Passed = false;
		Inflicting = -1f;
		MaxHP = 0f;
		TotalCombos = TotalComebacksUsed = 0;
		CupButton.Resetup();
		Pass.Resetup();
		MyComebackPanel.MainButton.gameObject.SetActive(true);
		Cup.SetActive(true);
		CardsUI.gameObject.SetActive(true);
		CardsUI.SetInteractable(false);
		GentelmanNameInputFieldUI.text = GentelmanName;
		SideNotifierUI.HideWaiting();
		SentenceClear();
	}

	public void OnGameBegin(bool isFirst, bool isLocal = true)
	{
		Local = isLocal;
		OnRound(isFirst, isLocal);
	}

	public void OnRound(bool isFirst, bool isLocal = true)
	{
		Passed = false;
		Pass.Resetup();
		SideNotifierUI.HideWaiting();
		SentenceClear();
		SentenceUI.SentenceText.color = Color.white;
		OnTurn(isFirst, isLocal);
	}

	/// <summary>The gentleman's cards are on while it is his turn and he plays here.</summary>
	public void OnTurn(bool active = false, bool isLocal = true)
	{
		CardsUI.SetInteractable(active && isLocal);
		if (HasPassed())
		{
			SideNotifierUI.ShowWaiting();
		}
	}

	public void OnRoundEnd()
	{
		CardsUI.SetInteractable(false);
	}

	public void ClearAtomButtons()
	{
		foreach (HandButton button in Hand)
		{
			button.gameObject.SetActive(false);
			button.ClearText();
		}
	}

	public void RefreshAtomButtons(bool show, List<Atom> hand)
	{
		for (int i = 0; i < Hand.Length; i++)
		{
			Hand[i].Resetup();
			Hand[i].SetAtom(i < hand.Count ? hand[i] : null);
			Hand[i].gameObject.SetActive(show && i < hand.Count);
		}
	}

	/// <summary>A fresh hand after tea, on for this turn.</summary>
	public void RefreshHand()
	{
		RefreshAtomButtons(true, AtomManager.Instance.CurrentPlayerHands[Index]);
		RefreshHandToMatch(AtomManager.Instance.ShouldNextEnderBePlural(Index), GameBaseController.Instance.Players[(Index + 1) % 2].Male);
		CardsUI.SetInteractable(true);
	}

	public void RefreshHandToMatch(bool isPluralEnder, bool isMale)
	{
		foreach (HandButton button in Hand)
		{
			button.RefreshToMatch(isPluralEnder);
		}
	}

	public void OnHandButton(int index)
	{
		GameBaseController.Instance.OnHandButton(index);
	}

	/// <summary>Tea: a fresh hand, once a duel.</summary>
	public void OnDrinkTea()
	{
		Cup.SetActive(false);
		GameBaseController.Instance.OnTeaDrinking();
	}

	/// <summary>Answers with the strongest comeback left.</summary>
	public void OnComeback()
	{
		if (GameBaseController.Instance.OnComebackButton(MyComebackPanel.GetStrength()))
		{
			TotalComebacksUsed++;
			MyComebackPanel.Use();
		}
	}

	/// <summary>Passing ends the gentleman's part of the round; the next turn follows.</summary>
	public void OnPassed(bool byButton)
	{
		if (GameBaseController.Instance.GetCurrentPlayerIndex() != Index)
		{
			return;
		}
		Passed = true;
		SentenceUI.typingListener = new NextTurnTypingListener();
		GameBaseController.Instance.OnPassed(Index);
	}

	/// <summary>Nothing may follow his last atom: he has passed.</summary>
	public void OnForcedPassed()
	{
		Passed = true;
	}

	/// <summary>The remote player used a comeback: counted as OnComeback counts one here.</summary>
	public void JustComebackUsed(Atom.ComebackStrengthType strengthType, string atomId)
	{
		TotalComebacksUsed++;
	}

	/// <summary>The remote player drank his tea: his cup empties and the button is used.</summary>
	public void JustDrinkTea()
	{
		Cup.SetActive(false);
		CupButton.OnUsed();
	}

	public void AddToActiveSentence(string toAdd, NextTurnTypingListener typingListener)
	{
		SentenceUI.AddText(toAdd, typingListener);
	}

	public void SentenceClear()
	{
		SentenceUI.Clear();
	}

	/// <summary>His spoken sentence steps back while the other one speaks.</summary>
	public void SentenceMute()
	{
		SentenceUI.SentenceText.color = new Color(1f, 1f, 1f, 0.5f);
	}

	/// <summary>Says the sentence atom by atom (each its clip, or AtomSayTime without one), then OnGameSentenceFinished.</summary>
	public void GameSentenceSpeak()
	{
		StartCoroutine(Speak());
	}

	System.Collections.IEnumerator Speak()
	{
		AtomManager.ActiveSentence sentence = AtomManager.Instance.CurrentSentences[Index];
		for (int i = 0; i < sentence.Atoms.Count; i++)
		{
			AudioClip clip = GetClip(sentence.Atoms[i], AtomManager.IsSubject(sentence.Atoms, i), AtomManager.Instance.ShouldNextEnderBePlural(Index, i));
			if (clip)
			{
				VOPlayer.Instance.PlayStereo(clip);
				yield return new WaitWhile(() => VOPlayer.Instance.IsAudioPlaying());
			}
			else
			{
				yield return new WaitForSeconds(AtomSayTime);
			}
		}
		GameBaseController.Instance.OnGameSentenceFinished(Index);
	}

	/// <summary>The atom's take as it was said: subject or not, plural or not.</summary>
	AudioClip GetClip(Atom atom, bool subject, bool plural)
	{
		switch (atom.GetAtomType())
		{
			case Atom.AtomType.OBJECT: return VOManager.Instance.GetObjectClip(VoiceOverID, atom.ID, subject);
			case Atom.AtomType.VERBPHRASE: return VOManager.Instance.GetVerbphraseClip(VoiceOverID, atom.ID, plural);
			case Atom.AtomType.PREDICATE: return VOManager.Instance.GetPredicateClip(VoiceOverID, atom.ID, plural);
			case Atom.AtomType.FINISHER: return VOManager.Instance.GetFinisherClip(VoiceOverID, atom.ID);
			default: return atom.IsConnector() ? VOManager.Instance.GetConnectorClip(VoiceOverID, atom.ID) : VOManager.Instance.GetSpecialClip(VoiceOverID, atom.ID);
		}
	}

	/// <summary>
	/// Hits the other gentleman with the round's score (or what was set to inflict, or the
	/// sudden-death damage), logs the phrases with their multipliers, then OnGameSentencePointsInflicted.
	/// </summary>
	public void HitAndNotifyPoints()
	{
		GameBaseController game = GameBaseController.Instance;
		float points = game.IsSuddenDeath() ? game.SuddenDeathPointsInflicted((Index + 1) % 2) : Inflicting >= 0f ? Inflicting : AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(Index);
		Inflicting = -1f;
		if (Index == (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER ? GameSettings.Instance.NetGentelmanIndex : 0))
		{
			GameState.Instance.LastGameStats.BestInsultScore = Mathf.Max(GameState.Instance.LastGameStats.BestInsultScore, points);
		}
		foreach (AtomManager.PhraseScoring phrase in AtomManager.Instance.GetPhraseScorings(Index))
		{
			MyLogPanel.AddPhrase(phrase.Text, phrase.Score, false, 1f, phrase.BaseScore, phrase.Muls);
			if (phrase.Muls.Exists(m => m.source == "combo"))
			{
				TotalCombos++;
			}
		}
		MyLogPanel.AddPhrase(SentenceUI.GetText(), points, true);
		PersonController other = game.Players[(Index + 1) % 2];
		other.SetHP(other.HP - points);
		other.GentelmanAnimator.OnLooseHit(points >= other.MaxHP / 2f ? OSGentelmanAnimator.SentenceForce.CRITICAL : points > 0f ? OSGentelmanAnimator.SentenceForce.MEDIUM : OSGentelmanAnimator.SentenceForce.LOW);
		PointsInflicted shown = Instantiate(SceneController.Instance.PointsPrefab, other.transform.position, Quaternion.identity);
		shown.Show(points);
		LeanTween.delayedCall(HitTime, () => game.OnGameSentencePointsInflicted(Index));
	}

	/// <summary>
	/// Sets the HP and its bar. The first value of a duel (and each sudden-death one) is the full
	/// bar; the God's HP is not shown.
	/// </summary>
	public void SetHP(float hp, bool isGod = false, bool showFireworks = true, bool suddenDeath = false)
	{
		if (MaxHP <= 0f || suddenDeath)
		{
			MaxHP = hp;
		}
		HP = Mathf.Max(0f, hp);
		HPBarCanvasGroup.alpha = isGod ? 0f : 1f;
		HPBar.sizeDelta = new Vector2(HPBarWidth * HP / MaxHP, HPBar.sizeDelta.y);
	}

	/// <summary>What he will inflict at the end of this round, in place of his sentence's score.</summary>
	public void OnInflicting(float damage)
	{
		Inflicting = damage;
	}

	public bool IsDead()
	{
		return HP <= 0f;
	}

	public void OnTimeoutFail()
	{
		SetHP(HP - FailDamage);
		GentelmanAnimator.OnLooseHit(OSGentelmanAnimator.SentenceForce.LOW);
	}

	public void OnWrongAtomFail()
	{
		SetHP(HP - FailDamage);
		GentelmanAnimator.OnLooseHit(OSGentelmanAnimator.SentenceForce.LOW);
	}

	public void OnSuddenDeath()
	{
		Passed = false;
		GentelmanAnimator.OnIdle();
	}

	public void OnTwitchScore(int score)
	{
		Inflicting = score;
	}

	public void OnWin()
	{
		GentelmanAnimator.OnSelectAndApprove();
	}

	public void OnLoose()
	{
		GentelmanAnimator.OnLooseHit(OSGentelmanAnimator.SentenceForce.CRITICAL);
	}
}
