/// <summary>The achievements of the phone's game service (iOS, Android).</summary>
public class ATMobileMethods : ATMethods
{
	public ATFakeSarver FakeServer;
}
