using System;
using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;
using AtomType = Atom.AtomType;

/// <summary>
/// The grammar and turn engine: the atoms, each player's hand, comebacks and sentence, and the
/// shared cloud.
/// </summary>
public class AtomManager
{
	public static AtomManager Instance;

	const float VulnerabilityMultiplier = 2f;
	const float ComboMultiplier = 2f;
	const int CloudSize = 10;
	const int HandSize = 2;

	public enum AtomChoiceResult
	{
		OK,
		FAIL,
		FORCED_PASS
	}

	[Serializable]
	public class AtomList
	{
		public List<Atom> List = new List<Atom>();
	}

	[Serializable]
	public class DictionaryComebackStrengthType2AtomList : Dictionary<Atom.ComebackStrengthType, AtomList>
	{
	}

	/// <summary>One phrase of a sentence with its base points, multipliers and score.</summary>
	public class PhraseScoring
	{
		public string Text = string.Empty;
		public float BaseScore;
		public float Score;
		public List<MulData> Muls = new List<MulData>();

		/// <summary>
		/// One multiplier applied to a phrase's score, with its source ("vulnerability", "combo").
		/// </summary>
		public class MulData
		{
			public float value;
			public string source;
		}
	}

	/// <summary>
	/// The sentence a player has built so far this round.
	/// </summary>
	public class ActiveSentence
	{
		public string String = string.Empty;
		public List<Atom> Atoms = new List<Atom>();
		/// <summary>
		/// An atom that may not come next was chosen: the sentence scores nothing.
		/// </summary>
		public bool Failed;
		public bool Passed;
	}

	/// <summary>
	/// One atom of Resources/Atoms: Type and Strength are enum names, Gentelman and Scene the ids
	/// it is kept for.
	/// </summary>
	[Serializable]
	protected class AtomData
	{
		public string ID, Type, Text, TextPlural = string.Empty, Topic = string.Empty, Gentelman = string.Empty, Scene = string.Empty, Strength = string.Empty;
		public float Points;
		public bool Plural, Alternative, GiveToCloud = true;
	}

	[Serializable]
	class AtomsData
	{
		public List<AtomData> Atoms = new List<AtomData>();
	}

	public Dictionary<string, Atom> Atoms = new Dictionary<string, Atom>();
	public DictionaryComebackStrengthType2AtomList Comebacks = new DictionaryComebackStrengthType2AtomList();
	public List<Atom> CurrentCloud = new List<Atom>();
	public List<Atom>[] CurrentPlayerHands = { new List<Atom>(), new List<Atom>() };
	public DictionaryComebackStrengthType2AtomList[] CurrentPlayerComebacks = { new DictionaryComebackStrengthType2AtomList(), new DictionaryComebackStrengthType2AtomList() };
	public ActiveSentence[] CurrentSentences = { new ActiveSentence(), new ActiveSentence() };
	protected string SceneName = string.Empty;

	/// <summary>
	/// Loads the atoms once, then empties the sentences, hands and cloud and gives both players
	/// every comeback.
	/// </summary>
	public void PrepareGame()
	{
		if (Atoms.Count == 0)
		{
			foreach (AtomData data in JsonUtility.FromJson<AtomsData>((Resources.Load("Atoms") as TextAsset).text).Atoms)
			{
				Atom atom = ScriptableObject.CreateInstance<Atom>();
				atom.name = atom.ID = data.ID;
				atom.Type = (AtomType)Enum.Parse(typeof(AtomType), data.Type);
				atom.Text = data.Text;
				atom.TextPlural = data.TextPlural;
				atom.HasPlural = data.TextPlural.Length > 0;
				atom.Alternative = data.Alternative;
				atom.GiveToCloud = data.GiveToCloud;
				atom.GentelmanRestricted = data.Gentelman;
				atom.Points = data.Points;
				atom.Plural = data.Plural;
				atom.Topic = data.Topic;
				AddAtom(atom, data);
			}
		}
		OnGameBegin();
		OnRoundEnd();
		ResetPlayerComebacks(0);
		ResetPlayerComebacks(1);
	}

	protected virtual void AddAtom(Atom atom, AtomData data)
	{
		if (atom.GetAtomType() != AtomType.COMEBACK)
		{
			Atoms[atom.ID] = atom;
			return;
		}
		Atom.ComebackStrengthType strength = (Atom.ComebackStrengthType)Enum.Parse(typeof(Atom.ComebackStrengthType), data.Strength);
		if (!Comebacks.ContainsKey(strength))
		{
			Comebacks[strength] = new AtomList();
		}
		Comebacks[strength].List.Add(atom);
	}

	/// <summary>
	/// The scene whose atoms are dealt too.
	/// </summary>
	public void LoadScene(string sceneName)
	{
		SceneName = sceneName;
	}

	public void OnGameBegin()
	{
		CurrentSentences[0] = new ActiveSentence();
		CurrentSentences[1] = new ActiveSentence();
	}

	/// <summary>
	/// Takes the given cloud and hands (sent by the master) or deals them; the hands hold no cloud atom.
	/// </summary>
	public void OnRoundBegin(List<Atom> cloud = null, List<Atom> handOne = null, List<Atom> handTwo = null, bool keepSentences = false)
	{
		if (!keepSentences)
		{
			OnGameBegin();
		}
		CurrentCloud = cloud ?? Deal(DealableAtoms(string.Empty), CloudSize, null);
		CurrentPlayerHands[0] = handOne ?? Deal(DealableAtoms(GentelmanId(0, true)), HandSize, CurrentCloud);
		CurrentPlayerHands[1] = handTwo ?? Deal(DealableAtoms(GentelmanId(1, true)), HandSize, CurrentCloud);
	}

	public void OnRoundEnd()
	{
		CurrentCloud = new List<Atom>();
		CurrentPlayerHands[0] = new List<Atom>();
		CurrentPlayerHands[1] = new List<Atom>();
	}

	/// <summary>
	/// Nothing of the sentences changes when a turn begins.
	/// </summary>
	public void OnTurnBegin(int playerIndex)
	{
	}

	/// <summary>
	/// A player who passed adds nothing more this round.
	/// </summary>
	public void OnTurnEnd(int playerIndex, bool passed = false)
	{
		CurrentSentences[playerIndex].Passed |= passed;
	}

	/// <summary>
	/// An atom that may not come next fails the sentence. A valid one is added and typed out; the
	/// next turn follows the typing unless it comes from the test panel, which is refreshed instead.
	/// When nothing may follow, the player is forced to pass.
	/// </summary>
	public AtomChoiceResult OnAtomChoosing(Atom atom, int playerIndex, bool fromCloud = false, bool test = false)
	{
		ActiveSentence sentence = CurrentSentences[playerIndex];
		if (!IsNextAtomValid(playerIndex, atom))
		{
			sentence.Failed = true;
			return AtomChoiceResult.FAIL;
		}
		string text = atom.GetText(ShouldNextEnderBePlural(playerIndex));
		sentence.Atoms.Add(atom);
		sentence.String = sentence.String.Length > 0 ? sentence.String + " " + text : text;
		foreach (AtomList comebacks in CurrentPlayerComebacks[playerIndex].Values)
		{
			comebacks.List.Remove(atom);
		}
		GameBaseController.Instance.AddToActiveSentence(playerIndex, text, test ? null : new NextTurnTypingListener());
		if (test)
		{
			TestGrammarAtomsContainer.Instance.UpdateButtons();
		}
		return GetValidNextAtomTypes(playerIndex).Any() ? AtomChoiceResult.OK : AtomChoiceResult.FORCED_PASS;
	}

	public bool IsNextAtomValid(int playerIndex, Atom atom)
	{
		return GetValidNextAtomTypes(playerIndex).Contains(atom.GetAtomType());
	}

	/// <summary>
	/// A sentence opens with an object (its subject), "because" or, once the other player has
	/// spoken, a comeback. A connector, verb phrase or predicate takes an object; a subject takes a
	/// verb phrase or predicate; any other object a connector or an ender. After an ender or a
	/// comeback nothing follows.
	/// </summary>
	public IEnumerable<AtomType> GetValidNextAtomTypes(int playerIndex)
	{
		List<Atom> atoms = CurrentSentences[playerIndex].Atoms;
		if (CurrentSentences[playerIndex].Passed)
		{
			return new AtomType[0];
		}
		if (atoms.Count == 0)
		{
			return CurrentSentences[1 - playerIndex].Atoms.Count > 0 ? new[] { AtomType.OBJECT, AtomType.BECAUSE_CONNECTOR, AtomType.COMEBACK } : new[] { AtomType.OBJECT, AtomType.BECAUSE_CONNECTOR };
		}
		Atom last = atoms[atoms.Count - 1];
		if (IsSubject(atoms, atoms.Count - 1))
		{
			return new[] { AtomType.VERBPHRASE, AtomType.PREDICATE };
		}
		if (last.IsObject())
		{
			return new[] { AtomType.AND_CONNECTOR, AtomType.BECAUSE_CONNECTOR, AtomType.BUT_CONNECTOR, AtomType.FINISHER };
		}
		return last.IsConnector() || last.IsVerbphrase() || last.IsPredicate() ? new[] { AtomType.OBJECT } : new AtomType[0];
	}

	public static bool IsSubject(List<Atom> atoms, int index)
	{
		return atoms[index].IsObject() && (index == 0 || atoms[index - 1].IsConnector());
	}

	public string GetNextAtomValidAsString(int playerIndex)
	{
		return string.Join(", ", GetValidNextAtomTypes(playerIndex));
	}

	/// <summary>
	/// Whether the subject of the phrase at atomIndex (at the end when -1) is plural.
	/// </summary>
	public bool ShouldNextEnderBePlural(int playerIndex, int atomIndex = -1)
	{
		List<Atom> atoms = CurrentSentences[playerIndex].Atoms;
		bool plural = false;
		for (int i = 0; i < (atomIndex < 0 ? atoms.Count : atomIndex); i++)
		{
			if (IsSubject(atoms, i))
			{
				plural = atoms[i].Plural;
			}
		}
		return plural;
	}

	public Atom GetComeback(int playerIndex, Atom.ComebackStrengthType strengthType)
	{
		AtomList comebacks;
		return CurrentPlayerComebacks[playerIndex].TryGetValue(strengthType, out comebacks) && comebacks.List.Count > 0 ? comebacks.List[0] : null;
	}

	public void ResetPlayerComebacks(int playerIndex)
	{
		CurrentPlayerComebacks[playerIndex] = new DictionaryComebackStrengthType2AtomList();
		foreach (KeyValuePair<Atom.ComebackStrengthType, AtomList> pair in Comebacks)
		{
			CurrentPlayerComebacks[playerIndex][pair.Key] = new AtomList { List = new List<Atom>(pair.Value.List) };
		}
	}

	/// <summary>
	/// A fresh hand (for tea) of count atoms, none of them in exclude.
	/// </summary>
	public void GenerateRandomHand(int playerIndex, int count, List<Atom> exclude = null)
	{
		CurrentPlayerHands[playerIndex] = Deal(DealableAtoms(GentelmanId(playerIndex, true)), count, exclude);
	}

	/// <summary>
	/// The atoms that may be dealt to the gentleman (to the cloud when the id is empty).
	/// </summary>
	protected virtual List<Atom> DealableAtoms(string gentelmanId)
	{
		return Atoms.Values.Where(a => !a.IsGentelmanRestricted()).ToList();
	}

	static List<Atom> Deal(List<Atom> atoms, int count, List<Atom> exclude)
	{
		atoms.RemoveAll(a => !a.GiveToCloud || a.IsFail() || (exclude != null && exclude.Contains(a)));
		List<Atom> dealt = new List<Atom>();
		while (dealt.Count < count && atoms.Count > 0)
		{
			int i = UnityEngine.Random.Range(0, atoms.Count);
			dealt.Add(atoms[i]);
			atoms.RemoveAt(i);
		}
		return dealt;
	}

	protected static string GentelmanId(int playerIndex, bool builtIn)
	{
		return playerIndex == 0 ? GameSettings.Instance.GetGentelmanOneId(builtIn) : GameSettings.Instance.GetGentelmanTwoId(builtIn);
	}

	/// <summary>
	/// The sum of the sentence's phrases (each connector opens one): the atoms' points, doubled
	/// when one mocks the insulted gentleman's vulnerability and doubled for a combo of two atoms
	/// on one topic. A failed sentence scores nothing.
	/// </summary>
	public float ComputeCurrentRoundScoreForPlayer(int playerIndex)
	{
		return GetPhraseScorings(playerIndex).Sum(p => p.Score);
	}

	/// <summary>The scored phrases of the player's sentence, as ComputeCurrentRoundScoreForPlayer adds them up.</summary>
	public List<PhraseScoring> GetPhraseScorings(int playerIndex)
	{
		List<PhraseScoring> phrases = new List<PhraseScoring>();
		ActiveSentence sentence = CurrentSentences[playerIndex];
		if (sentence.Failed)
		{
			return phrases;
		}
		GentelmenListRow insulted = GentelmenListManager.GetGentelmanDesc(GentelmanId(1 - playerIndex, false));
		string vulnerability = insulted != null ? insulted._Vulnerability : string.Empty;
		int start = 0;
		for (int i = 1; i <= sentence.Atoms.Count; i++)
		{
			if (i == sentence.Atoms.Count || sentence.Atoms[i].IsConnector())
			{
				List<Atom> phrase = sentence.Atoms.GetRange(start, i - start);
				PhraseScoring scoring = new PhraseScoring { Text = string.Join(" ", phrase.Select((a, k) => a.GetText(ShouldNextEnderBePlural(playerIndex, start + k)))), BaseScore = phrase.Sum(a => a.Points) };
				if (vulnerability.Length > 0 && phrase.Any(a => a.Topic == vulnerability))
				{
					scoring.Muls.Add(new PhraseScoring.MulData { value = VulnerabilityMultiplier, source = "vulnerability" });
				}
				if (phrase.Where(a => a.Topic.Length > 0).GroupBy(a => a.Topic).Any(g => g.Count() > 1))
				{
					scoring.Muls.Add(new PhraseScoring.MulData { value = ComboMultiplier, source = "combo" });
				}
				scoring.Score = scoring.Muls.Aggregate(scoring.BaseScore, (score, mul) => score * mul.value);
				phrases.Add(scoring);
				start = i;
			}
		}
		return phrases;
	}
}
