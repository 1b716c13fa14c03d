using System;
using UnityEngine;

/// <summary>
/// The online menu: join a random room or a private one, and the label that reports progress.
/// </summary>
public class MultiJoiningButtonPanel : VerticalButtonPanel
{
	const string Issue = "Online duel over the Photon stand-in";

	public static MultiJoiningButtonPanel MultiJoiningButtonPanelInstance;
	public MainMenuLabel Label;
	public MainMenuButton[] Buttons;
	private MenuState State;
	private bool Back;

	public enum MenuState
	{
		JOINONLINE,
		MULTIPRIVATE,
		LOADING
	}

	public static MultiJoiningButtonPanel Get()
	{
		return MultiJoiningButtonPanelInstance;
	}

	public MenuState GetState()
	{
		return State;
	}

	public bool IsBack()
	{
		return Back;
	}

	private void Awake()
	{
		VerticalButtonPanel.Instance = this;
		MultiJoiningButtonPanelInstance = this;
	}

	public override void OnSelect(int index, bool fromSelect = false)
	{
		throw new NotImplementedException(Issue);
	}

	public override void OnDeselect(int index)
	{
		throw new NotImplementedException(Issue);
	}

	public override void OnClick(int index)
	{
		throw new NotImplementedException(Issue);
	}

	public override void OnHit()
	{
		throw new NotImplementedException(Issue);
	}

	public override void OnHitFinished()
	{
		throw new NotImplementedException(Issue);
	}
}
