/// <summary>
/// The grammar iterations that GameSettings.NewGrammarIteration (an int, sent to the room as one)
/// can name.
/// </summary>
public static class NewGrammar
{
	public const int NEW_GRAMMAR_OLD = 0;
}
