/// <summary>
/// One spoken line of an intro or outro: who says it, its text and its id (for the voice-over).
/// </summary>
public class Sentence
{
	public int GentelmanIndex;
	public string Text;
	public string ID;

	public Sentence(int gentelmanIndex, string text, string id)
	{
		GentelmanIndex = gentelmanIndex;
		Text = text;
		ID = id;
	}
}
