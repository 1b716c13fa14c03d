/// <summary>
/// A gentleman's spritesheet and the offset of his frames in it.
/// </summary>
public class GentelmanSpritesheet
{
	public string Spritesheet;

	public int OffsetX;

	public int OffsetY;

	public GentelmanSpritesheet(string spritesheet, int offsetX, int offsetY)
	{
		Spritesheet = spritesheet;
		OffsetX = offsetX;
		OffsetY = offsetY;
	}
}
