using UnityEngine;
using UnityEngine.UI;

/// <summary>A modal yes/no box. Its owner wires the buttons and shows and hides it.</summary>
public class ConfirmBox : MonoBehaviour
{
	public Text InfoText;
	public Button AcceptButton;
	public Button DeclineButton;
}
