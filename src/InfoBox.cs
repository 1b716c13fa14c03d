using UnityEngine;
using UnityEngine.UI;

/// <summary>A message box with one OK button.</summary>
public class InfoBox : MonoBehaviour
{
	public Text _Text;
	public Button OKButton;
}
