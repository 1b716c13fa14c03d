/// <summary>Achievements kept by the local fake server only (FakeMode, the Windows editor).</summary>
public class ATFakeMethods : ATMethods
{
	public ATFakeSarver FakeServer;
}
