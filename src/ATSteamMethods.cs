/// <summary>Steam's achievements.</summary>
public class ATSteamMethods : ATMethods
{
	public ATFakeSarver FakeServer;
}
