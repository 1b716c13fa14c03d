using System;

/// <summary>
/// A duel against the computer, instant or a story stage.
/// </summary>
public class SinglePlayerGameController : GameBaseController
{
	public override void OnFailFinished()
	{
		throw new NotImplementedException("Single player: against the computer, story stages, tutorial, results");
	}
}
