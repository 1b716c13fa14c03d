/*
 * Empty ScriptableObject subclass; its constructor does nothing.
 */
using UnityEngine;


public class BuildsMakerScript : ScriptableObject {
	// Constructor
	public BuildsMakerScript() {
	}
}
