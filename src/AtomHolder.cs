using UnityEngine;

/// <summary>
/// The atom that a hand or cloud button currently offers.
/// </summary>
public class AtomHolder : MonoBehaviour
{
	public Atom Atom;
}
