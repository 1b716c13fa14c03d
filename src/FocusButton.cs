using UnityEngine.UI;

/// <summary>
/// An invisible button that holds the focus when no real button should have it.
/// </summary>
public class FocusButton : Button
{
}
