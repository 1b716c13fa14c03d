using System;
using System.Collections.Generic;

/// <summary>
/// The grammar and turn engine: the atoms, each player's hand, comebacks and sentence, and the
/// shared cloud.
/// </summary>
public class AtomManager
{
	const string Issue = "Duel rules and the grammar test scene";

	public static AtomManager Instance;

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

	public class PhraseScoring
	{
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
	}

	public Dictionary<string, Atom> Atoms = new Dictionary<string, Atom>();
	public DictionaryComebackStrengthType2AtomList Comebacks = new DictionaryComebackStrengthType2AtomList();
	public List<Atom> CurrentCloud = new List<Atom>();
	public List<Atom>[] CurrentPlayerHands = { new List<Atom>(), new List<Atom>() };
	public DictionaryComebackStrengthType2AtomList[] CurrentPlayerComebacks = { new DictionaryComebackStrengthType2AtomList(), new DictionaryComebackStrengthType2AtomList() };
	public ActiveSentence[] CurrentSentences = { new ActiveSentence(), new ActiveSentence() };

	public void PrepareGame()
	{
		throw new NotImplementedException(Issue);
	}

	public void LoadScene(string sceneName)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnGameBegin()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnRoundBegin(List<Atom> cloud = null, List<Atom> handOne = null, List<Atom> handTwo = null, bool keepSentences = false)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnRoundEnd()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnTurnBegin(int playerIndex)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnTurnEnd(int playerIndex, bool passed = false)
	{
		throw new NotImplementedException(Issue);
	}

	public AtomChoiceResult OnAtomChoosing(Atom atom, int playerIndex, bool fromCloud = false, bool test = false)
	{
		throw new NotImplementedException(Issue);
	}

	public bool IsNextAtomValid(int playerIndex, Atom atom)
	{
		throw new NotImplementedException(Issue);
	}

	public IEnumerable<Atom.AtomType> GetValidNextAtomTypes(int playerIndex)
	{
		throw new NotImplementedException(Issue);
	}

	public string GetNextAtomValidAsString(int playerIndex)
	{
		throw new NotImplementedException(Issue);
	}

	public bool ShouldNextEnderBePlural(int playerIndex, int atomIndex = -1)
	{
		throw new NotImplementedException(Issue);
	}

	public Atom GetComeback(int playerIndex, Atom.ComebackStrengthType strengthType)
	{
		throw new NotImplementedException(Issue);
	}

	public void ResetPlayerComebacks(int playerIndex)
	{
		throw new NotImplementedException(Issue);
	}

	public void GenerateRandomHand(int playerIndex, int count, List<Atom> exclude = null)
	{
		throw new NotImplementedException(Issue);
	}

	public float ComputeCurrentRoundScoreForPlayer(int playerIndex)
	{
		throw new NotImplementedException(Issue);
	}
}
