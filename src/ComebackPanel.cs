using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gentleman's comeback button: it answers with his strongest comeback left.
/// </summary>
public class ComebackPanel : MonoBehaviour
{
	public Button MainButton;
	int PlayerIndex;

	public void SetPlayerIndex(int playerIndex)
	{
		PlayerIndex = playerIndex;
	}

	/// <summary>The strongest strength of which a comeback is left (the weakest when none is).</summary>
	public Atom.ComebackStrengthType GetStrength()
	{
		AtomManager.DictionaryComebackStrengthType2AtomList comebacks = AtomManager.Instance.CurrentPlayerComebacks[PlayerIndex];
		for (Atom.ComebackStrengthType strength = Atom.ComebackStrengthType.STRONG; strength > Atom.ComebackStrengthType.WEAK; strength--)
		{
			if (comebacks.ContainsKey(strength) && comebacks[strength].List.Count > 0)
			{
				return strength;
			}
		}
		return Atom.ComebackStrengthType.WEAK;
	}

	/// <summary>A comeback was used: the button is gone until the comebacks are refreshed.</summary>
	public void Use()
	{
		MainButton.gameObject.SetActive(false);
	}
}
