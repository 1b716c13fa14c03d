using System.Collections.Generic;

/// <summary>A list of ids that JsonUtility can write (as {"List":[...]}): scene lists sent over the net, hidden mods in the save.</summary>
[System.Serializable]
public class StringList
{
	public List<string> List = new List<string>();

	public bool Contains(string item)
	{
		return List.Contains(item);
	}

	public void Add(string item)
	{
		List.Add(item);
	}
}
