/// <summary>
/// Given to a SentenceUI so that the next turn begins when its sentence has been typed out.
/// </summary>
public class NextTurnTypingListener
{
	public void OnTypingFinished()
	{
		GameBaseController.Instance.NextTurn();
	}
}
