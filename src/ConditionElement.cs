/*
 * Holds the check icon image and text for one condition entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConditionElement : MonoBehaviour 
{
	public Image CheckIcon;
	public Text _Text;
}
