/// <summary>The achievements of the phone's game service (iOS, Android). The service can't be had: a stand-in over the local record.</summary>
public class ATMobileMethods : ATFakeMethods
{
}
