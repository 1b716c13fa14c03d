using UnityEngine.UI;

/// <summary>
/// A button that offers one atom: a cloud button, or (as HandButton) a card in a hand. Its label
/// shows the atom's text, plural when the next ender must be plural.
/// </summary>
public class AtomButton : Button
{
	public bool Used;
	public Text Label;

	public AtomHolder AtomHolder
	{
		get
		{
			return GetComponent<AtomHolder>();
		}
	}

	public void SetAtom(Atom atom)
	{
		AtomHolder.Atom = atom;
		Label.text = atom ? atom.Text : string.Empty;
	}

	public void ClearText()
	{
		AtomHolder.Atom = null;
		Label.text = string.Empty;
	}

	public void Resetup()
	{
		Used = false;
		interactable = true;
	}

	/// <summary>The atom has been played: the button is used up and hidden.</summary>
	public void OnHide()
	{
		Used = true;
		interactable = false;
		gameObject.SetActive(false);
	}

	public void RefreshToMatch(bool isPluralEnder)
	{
		Atom atom = AtomHolder.Atom;
		if (atom)
		{
			Label.text = atom.GetText(isPluralEnder);
		}
	}
}
