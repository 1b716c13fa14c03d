using UnityEngine;

/// <summary>
/// One sentence part that a gentleman can play: an object, a verb phrase, a connector, an ender,
/// a comeback...
/// </summary>
public class Atom : ScriptableObject
{
	public enum AtomType
	{
		OBJECT,
		VERBPHRASE,
		AND_CONNECTOR,
		BECAUSE_CONNECTOR,
		BUT_CONNECTOR,
		FINISHER,
		COMEBACK,
		PREDICATE,
		FAIL,
		CONTINUATION
	}

	public enum ComebackStrengthType
	{
		WEAK,
		MEDIUM,
		STRONG
	}

	public string ID = string.Empty;
	public AtomType Type;
	public string Text = string.Empty;
	public string TextPlural = string.Empty;
	public bool HasPlural;
	/// <summary>
	/// The voice-over has a second take of this atom.
	/// </summary>
	public bool Alternative;
	public bool GiveToCloud = true;
	/// <summary>
	/// The built-in id of the only gentleman who may use this atom; empty for everyone.
	/// </summary>
	public string GentelmanRestricted = string.Empty;
	public float Points;
	/// <summary>
	/// An object that names more than one: the predicate or verb phrase after it takes its plural text.
	/// </summary>
	public bool Plural;
	/// <summary>
	/// What the atom mocks; it matches a gentleman's vulnerability, and two alike in a phrase make a combo.
	/// </summary>
	public string Topic = string.Empty;

	/// <summary>The plural text when the next ender must be plural and the atom has one.</summary>
	public string GetText(bool plural)
	{
		return plural && TextPlural.Length > 0 ? TextPlural : Text;
	}

	public AtomType GetAtomType()
	{
		return Type;
	}

	public bool IsGentelmanRestricted()
	{
		return !string.IsNullOrEmpty(GentelmanRestricted);
	}

	public bool HasAlternative()
	{
		return Alternative;
	}

	public bool IsEndingAtom()
	{
		return Type == AtomType.FINISHER;
	}

	public bool IsObject()
	{
		return Type == AtomType.OBJECT;
	}

	public bool IsVerbphrase()
	{
		return Type == AtomType.VERBPHRASE;
	}

	public bool IsPredicate()
	{
		return Type == AtomType.PREDICATE;
	}

	public bool IsConnector()
	{
		return Type == AtomType.AND_CONNECTOR || Type == AtomType.BECAUSE_CONNECTOR || Type == AtomType.BUT_CONNECTOR;
	}

	public bool IsFail()
	{
		return Type == AtomType.FAIL;
	}
}
