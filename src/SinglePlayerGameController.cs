using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A duel against the computer, instant or a story stage: the duel of two at one screen, where
/// player two is the computer. ComputerDelay after his turn opens, he makes one move through the
/// same calls as a player's clicks: an atom from his hand, the cloud or his comebacks that
/// AtomManager lets follow (one at random), else tea once, else a pass.
/// </summary>
public class SinglePlayerGameController : MultiLocalGameController
{
	public float ComputerDelay = 1f;

	float ComputerWait = -1f;

	void Update()
	{
		base.Update();
		if (ComputerWait < 0f || Paused || SceneState != State.ROUND)
		{
			return;
		}
		ComputerWait -= Time.deltaTime;
		if (ComputerWait < 0f)
		{
			ComputerMove();
		}
	}

	/// <summary>On the computer's turn his cards and the cloud are shut to the player and his move is timed.</summary>
	void ComputerTurn()
	{
		bool computer = CurrentPlayerIndex == 1 && SceneState == State.ROUND;
		ComputerWait = computer ? ComputerDelay : -1f;
		Players[1].CardsUI.SetInteractable(false);
		if (computer)
		{
			Cloud.Instance.SetInteractable(false);
		}
	}

	void ComputerMove()
	{
		PersonController computer = Players[1];
		List<Action> moves = new List<Action>();
		for (int i = 0; i < computer.Hand.Length; i++)
		{
			int index = i;
			if (Offered(computer.Hand[i]))
			{
				moves.Add(() => computer.OnHandButton(index));
			}
		}
		for (int i = 0; i < Cloud.Instance.CloudButtons.Length; i++)
		{
			int index = i;
			if (Offered(Cloud.Instance.CloudButtons[i]))
			{
				moves.Add(() => Cloud.Instance.OnCloudButton(index));
			}
		}
		Atom comeback = AtomManager.Instance.GetComeback(1, computer.MyComebackPanel.GetStrength());
		if (computer.MyComebackPanel.MainButton.gameObject.activeSelf && comeback && AtomManager.Instance.IsNextAtomValid(1, comeback))
		{
			moves.Add(computer.OnComeback);
		}
		if (moves.Count > 0)
		{
			moves[UnityEngine.Random.Range(0, moves.Count)]();
		}
		else if (!computer.CupButton.Used)
		{
			computer.CupButton.onClick.Invoke();
		}
		else
		{
			computer.Pass.onClick.Invoke();
		}
	}

	static bool Offered(AtomButton button)
	{
		return button.gameObject.activeSelf && !button.Used && button.AtomHolder.Atom && AtomManager.Instance.IsNextAtomValid(1, button.AtomHolder.Atom);
	}

	public override void OnGameBegin()
	{
		base.OnGameBegin();
		Players[1].SetLocal(false);
		ComputerTurn();
	}

	public override void NextRound()
	{
		base.NextRound();
		ComputerTurn();
	}

	public override void NextTurn(bool currentPlayerBonusTurn = false)
	{
		base.NextTurn(currentPlayerBonusTurn);
		ComputerTurn();
	}

	public override void OnTeaDrinking()
	{
		base.OnTeaDrinking();
		ComputerTurn();
	}

	/// <summary>
	/// After the duel's stats: a won story stage is finished and the story moves on to the stage
	/// that is now current; the save is written and the results screen follows, "winlose" as
	/// SINGLE_LOSE for a lost story stage.
	/// </summary>
	protected override void OnCloseScene()
	{
		if (WinnerIndex == 0 && GameSettings.Instance.IsTournament())
		{
			string gentelmanId = GameSettings.Instance.GetGentelmanOneId(true);
			GameState.Instance.FinishStage(gentelmanId, GameSettings.Instance.CurrentCampaignStageIndex);
			GameSettings.Instance.CurrentCampaignStageIndex = GameState.Instance.GetCurrentStage(gentelmanId);
		}
		GameState.Instance.Save();
		SoundManager.Instance.StopSceneAmbience();
		LoadingScreen.Instance.ShowLoadingScreen = false;
		if (WinnerIndex == 1 && GameSettings.Instance.IsTournament())
		{
			GameSettings.Instance.WinLoseType = WinLoseController.WinLose.SINGLE_LOSE;
			GameSettings.Instance.LoadScene("winlose", true);
			return;
		}
		GameSettings.Instance.LoadScene("singlemodefinished", true);
	}
}
