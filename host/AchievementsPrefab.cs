using UnityEngine;

namespace Host
{
	/// <summary>The prefab "ACHIEVETHAT": AchieveThat as a release build sets it, with the fake server prefab (the local record).</summary>
	public static class AchievementsPrefab
	{
		public static Object Build()
		{
			var go = new GameObject("ACHIEVETHAT");
			var achieveThat = go.AddComponent<AchieveThat>();
			achieveThat.FakeMode = false;
			achieveThat.FakeSarverPrefab = new GameObject("FakeSarver", typeof(ATFakeSarver));
			return go;
		}
	}
}
