using System;
using UnityEngine.UI;

/// <summary>
/// A button that offers one atom: a cloud button, or (as HandButton) a card in a hand.
/// </summary>
public class AtomButton : Button
{
	const string Issue = "Local two-player duel";

	public bool Used;

	public AtomHolder AtomHolder
	{
		get
		{
			return GetComponent<AtomHolder>();
		}
	}

	public void SetAtom(Atom atom)
	{
		throw new NotImplementedException(Issue);
	}

	public void ClearText()
	{
		throw new NotImplementedException(Issue);
	}

	public void Resetup()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnHide()
	{
		throw new NotImplementedException(Issue);
	}
}
