using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	/// <summary>Copies every entry of source into target; a key already in target takes the source's value.</summary>
	public static void Merge<K, V>(this Dictionary<K, V> target, IEnumerable<KeyValuePair<K, V>> source)
	{
		foreach (KeyValuePair<K, V> pair in source)
			target[pair.Key] = pair.Value;
	}

	public static RectTransform AsRectTransform(this Transform transform)
	{
		return transform as RectTransform;
	}
}
