/// <summary>
/// The tutorial duel: the tutorial pair of gentlemen, the Teacher played by the computer; while it
/// exists, TGCInstance tells the other classes that the tutorial runs.
/// </summary>
public class TutorialGameController : SinglePlayerGameController
{
	public static TutorialGameController TGCInstance;

	private void Awake()
	{
		base.Awake();
		TGCInstance = this;
	}
}
