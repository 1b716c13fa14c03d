using UnityEngine;
using UnityEngine.UI;

/// <summary>A framed multi-line text field.</summary>
public class EditBox : MonoBehaviour
{
	public InputField MyInputField;
}
