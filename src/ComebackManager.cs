/// <summary>
/// The comeback store; it must exist before the atom manager prepares a game.
/// </summary>
public class ComebackManager
{
	public static ComebackManager Instance;

	public static void CreateSingleton()
	{
		if (Instance == null)
		{
			Instance = new ComebackManager();
		}
	}
}
