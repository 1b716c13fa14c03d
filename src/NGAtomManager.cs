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
}
