using System;
using UnityEngine;

/// <summary>
/// The wheel of the workshop selection scene: it owns the WorkshopSelectionElement slots, turns
/// the chosen one to the middle, and rises and falls with the scene.
/// </summary>
public class WorkshopSelectionWheeler : MonoBehaviour
{
	public static WorkshopSelectionWheeler Instance;

	/// <summary>Colour, width and x position of each slot, indexed by MiddleIndex + slot index.</summary>
	public Color[] Colors;
	public float[] Widths;
	public float[] Positions;
	public int MiddleIndex;

	public int Offset;
	public int GentelmanOrSceneOffset;

	/// <summary>True when the wheel lists WorkshopController.AllOwnedCharacterMods.</summary>
	public bool OnlyMods;

	bool SelectionApproved;

	void Awake()
	{
		Instance = this;
	}

	public bool IsSelectionApproved()
	{
		return SelectionApproved;
	}

	public void RiseUp()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void FallDown(float delay, Action onFinished)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void SetupGentelman()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void EnableAllElements(bool enable)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public WorkshopSelectionElement GetSelected()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public WorkshopSelectionElement GetElementByID(string id)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void OnSelectionApproved()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void OnShowInfo()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public void OnHideInfo(float delay)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	public bool IsInfoSliding()
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	/// <summary>Turns the slot at index to the middle.</summary>
	public void OnSelect(int index)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}

	/// <summary>A slot reports the end of its move.</summary>
	public void OnMovementComplete(int index, bool jumpAndShift)
	{
		throw new NotImplementedException("Steam Workshop: mods menu, wheel and editor");
	}
}
