using System;

/// <summary>
/// The online duel on the joining side: it applies what the master decides and sends this
/// player's moves to it.
/// </summary>
public class MultiSlaveGameController : GameBaseController
{
	public override void OnFailFinished()
	{
		throw new NotImplementedException("Online duel over the Photon stand-in");
	}
}
