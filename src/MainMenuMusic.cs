using UnityEngine;

/// <summary>
/// The menu music, one object that outlives scene loads until Destroy.
/// </summary>
public class MainMenuMusic : MonoBehaviour
{
	static MainMenuMusic Instance;

	public float FadeInSpeed;

	public bool FadingPitch;

	public static MainMenuMusic Get()
	{
		if (!Instance)
		{
			Instance = new GameObject("MainMenuMusic").AddComponent<MainMenuMusic>();
			DontDestroyOnLoad(Instance.gameObject);
		}
		return Instance;
	}

	public void FadeIn()
	{
		throw new System.NotImplementedException("Main menu: the start of the game");
	}

	public void Destroy()
	{
		Instance = null;
		Destroy(gameObject);
	}
}
