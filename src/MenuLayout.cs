using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu screen's header: title, icon and subtitle in a container that the screens slide in and
/// out from its default position.
/// </summary>
public class MenuLayout : MonoBehaviour
{
	public RectTransform LabelContainerRectTransform;

	public Vector2 DefaultLabelContainerAnchoredPosition;

	public Text Label;

	public Image Icon;

	public Text SubLabel;

	/// <summary>
	/// The title and subtitle are terms; text that is no term shows as it is.
	/// </summary>
	public void Setup(string term, string iconName, string subTerm = "")
	{
		Label.text = ScriptLocalization.Get(term);
		Icon.sprite = GameSettings.Instance.GetIcon(iconName);
		SubLabel.text = ScriptLocalization.Get(subTerm);
	}
}
