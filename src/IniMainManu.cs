/*
 * Forwards Ini to NewStartController's instance, or does nothing if there is none.
 */
using UnityEngine;


public class IniMainManu : MonoBehaviour
{
	public void Ini ()
	{
		if (NewStartController.Instance) {
			NewStartController.Instance.Ini ();
		}
	}
}
