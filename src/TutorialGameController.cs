using System;

/// <summary>
/// The tutorial duel; while it exists, TGCInstance tells the other classes that the tutorial runs.
/// </summary>
public class TutorialGameController : GameBaseController
{
	public static TutorialGameController TGCInstance;

	private void Awake()
	{
		base.Awake();
		TGCInstance = this;
	}

	public override void OnFailFinished()
	{
		throw new NotImplementedException("Single player: against the computer, story stages, tutorial, results");
	}
}
