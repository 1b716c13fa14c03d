using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gentleman's portrait with his name and, online, his wins, losses, abandons and rank.
/// </summary>
public class PortraitPanel : MonoBehaviour
{
	public Image PortraitImage;

	public Text PortraitName;

	public GameObject PortraitMultiStat;

	public Text PortraitWinLoseText;

	public Text PortraitAbandonedText;

	public Text PortraitPlaceText;
}
