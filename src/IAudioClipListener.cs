/// <summary>
/// Told by VOPlayer when the clip it was given with has finished.
/// </summary>
public interface IAudioClipListener
{
	void OnAudioClipFinished();
}
