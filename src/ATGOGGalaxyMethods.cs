/// <summary>GOG Galaxy's achievements. The Galaxy SDK can't be had: a stand-in over the local record.</summary>
public class ATGOGGalaxyMethods : ATFakeMethods
{
}
