using System.Collections.Generic;

/// <summary>
/// The new-grammar atom manager: besides the global atoms, the atoms of each gentleman (by id)
/// and of each scene (by name).
/// </summary>
public class NGAtomManager : AtomManager
{
	public Dictionary<string, Dictionary<string, Atom>> GentelmanAtoms = new Dictionary<string, Dictionary<string, Atom>>();
	public Dictionary<string, Dictionary<string, Atom>> SceneAtoms = new Dictionary<string, Dictionary<string, Atom>>();

	public static void CreateSingleton()
	{
		if (!(Instance is NGAtomManager))
		{
			Instance = new NGAtomManager();
		}
	}

	/// <summary>
	/// A scene's atoms are kept apart; a gentleman's stay among the global ones too, for the test panel.
	/// </summary>
	protected override void AddAtom(Atom atom, AtomData data)
	{
		if (data.Scene.Length > 0)
		{
			Group(SceneAtoms, data.Scene)[atom.ID] = atom;
			return;
		}
		if (atom.IsGentelmanRestricted())
		{
			Group(GentelmanAtoms, atom.GentelmanRestricted)[atom.ID] = atom;
		}
		base.AddAtom(atom, data);
	}

	static Dictionary<string, Atom> Group(Dictionary<string, Dictionary<string, Atom>> groups, string key)
	{
		if (!groups.ContainsKey(key))
		{
			groups[key] = new Dictionary<string, Atom>();
		}
		return groups[key];
	}

	protected override List<Atom> DealableAtoms(string gentelmanId)
	{
		List<Atom> atoms = base.DealableAtoms(gentelmanId);
		if (GentelmanAtoms.ContainsKey(gentelmanId))
		{
			atoms.AddRange(GentelmanAtoms[gentelmanId].Values);
		}
		if (SceneAtoms.ContainsKey(SceneName))
		{
			atoms.AddRange(SceneAtoms[SceneName].Values);
		}
		return atoms;
	}
}
