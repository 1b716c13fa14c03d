using UnityEngine;

/// <summary>
/// The menus' mustache, one object that outlives scene loads until Destroy.
/// </summary>
public class MustacheController : MonoBehaviour
{
	static MustacheController Instance;

	public static MustacheController Get()
	{
		if (!Instance)
		{
			Instance = new GameObject("MustacheController").AddComponent<MustacheController>();
			DontDestroyOnLoad(Instance.gameObject);
		}
		return Instance;
	}

	public void Destroy()
	{
		Instance = null;
		Destroy(gameObject);
	}
}
