/// <summary>GOG Galaxy's achievements.</summary>
public class ATGOGGalaxyMethods : ATMethods
{
	public ATFakeSarver FakeServer;
}
