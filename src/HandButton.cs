/// <summary>
/// One of the two cards in a gentleman's hand.
/// </summary>
public class HandButton : AtomButton
{
}
