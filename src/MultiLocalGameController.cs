/*
 * Runs a two-player local match: Start hides the timer, sets the splash state and fades the camera
 * in, and OnGameBegin then starts the first round and turn for ThisRoundPlayerIndex. Hand, cloud
 * and comeback buttons are accepted only in the ROUND state; each stops the timer, sends the
 * chosen atom to AtomManager.OnAtomChoosing, and either ends the turn or plays a fail animation.
 * OnFailFinished resumes play or ends the game when the current player is dead, and NextTurn ends
 * the round once CanFinishTurn allows it. Players are indexed 0 and 1, the other player being
 * (index + 1) % 2.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class MultiLocalGameController : GameBaseController
{
	private void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		Debug.Log("MultiLocalGameController");
		Timer.Instance.gameObject.SetActive(false);
		SceneState = State.HIDE_SPLASH;
		CameraController.SetFadeInProgress(0f, true);
		// Lets touches drive the mouse-based UI input.
		Input.simulateMouseWithTouches = true;
		ClearAtomButtons();
		CameraController.GameController = this;
		CameraController.FadeIn(0f);
	}

	private void Update()
	{
		base.Update();
	}

	public override void OnGameBegin()
	{
		Debug.Log("OnGameBegin");
		base.OnGameBegin();
		AtomManager.Instance.OnGameBegin();
		AtomManager.Instance.OnRoundBegin();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		RefreshAtomButtons(true);
		RefreshCloudAndHandsToMatchSentences();
		RefreshPlayerComebacks();
		Cloud.Instance.SetInteractable(true);
		Players[0].OnGameBegin(ThisRoundPlayerIndex == 0);
		Players[1].OnGameBegin(ThisRoundPlayerIndex == 1);
		SetPersonFirstToSpeak(ThisRoundPlayerIndex);
		Timer.Instance.gameObject.SetActive(true);
		Timer.Instance.TimerStart();
	}

	public override void NextRound()
	{
		base.NextRound();
		// The opening player alternates each round: 0, 1, 0, and so on.
		ThisRoundPlayerIndex = (ThisRoundPlayerIndex + 1) % 2;
		SetCurrentPlayerIndex(ThisRoundPlayerIndex);
		AtomManager.Instance.OnRoundEnd();
		AtomManager.Instance.OnRoundBegin();
		RefreshAtomButtons(true);
		RefreshPlayerComebacks();
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Players[0].OnRound(0 == ThisRoundPlayerIndex);
		Players[1].OnRound(1 == ThisRoundPlayerIndex);
		Cloud.Instance.SetInteractable(true);
	}

	/// <summary>
	/// Returns true unless the choice fails; a forced pass still ends the turn normally.
	/// </summary>
	public override bool OnHandButton(int index)
	{
		if (SceneState != State.ROUND)
		{
			return false;
		}
		base.OnHandButton(index);
		Timer.Instance.TimerStop();
		Button button = Players[CurrentPlayerIndex].Hand[index];
		Atom atom = button.GetComponent<AtomHolder>().Atom;
		AtomManager.AtomChoiceResult atomChoiceResult = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex);
		if (GameSettings.Instance.ShowAtomsLogs)
		{
			Debug.Log(atomChoiceResult);
		}
		if (atomChoiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
		{
			Players[CurrentPlayerIndex].OnForcedPassed();
		}
		if (atomChoiceResult == AtomManager.AtomChoiceResult.FAIL)
		{
			PlayFail(button.gameObject);
		}
		else
		{
			AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
		}
		return atomChoiceResult != AtomManager.AtomChoiceResult.FAIL;
	}

	/// <summary>
	/// A supplied comebackAtom skips drawing one from AtomManager. Only a successful or forced-pass
	/// choice returns the atom; a failed choice, or no atom to offer, plays the fail on the
	/// comeback panel and returns null.
	/// </summary>
	public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		if (SceneState != State.ROUND)
		{
			return null;
		}
		base.OnComebackButton(StrengthType);
		Timer.Instance.TimerStop();
		if (comebackAtom == null)
		{
			comebackAtom = AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType);
		}
		if (comebackAtom)
		{
			AtomManager.AtomChoiceResult atomChoiceResult = AtomManager.Instance.OnAtomChoosing(comebackAtom, CurrentPlayerIndex);
			if (atomChoiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
			{
				Players[CurrentPlayerIndex].OnForcedPassed();
			}
			if (atomChoiceResult == AtomManager.AtomChoiceResult.FAIL)
			{
				Debug.LogError("On Comeback choice fail! " + comebackAtom.Text);
				PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
			}
			else
			{
				AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
				return comebackAtom;
			}
		}
		else
		{
			Debug.LogError("No comebackAtom!");
			PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
		}
		return null;
	}

	public override void OnGameFinished()
	{
		base.OnGameFinished();
		SceneController.Instance.DisableIndicators();
		Timer.Instance.gameObject.SetActive(false);
		Players[WinnerIndex].OnWin();
		Players[(WinnerIndex + 1) % 2].OnLoose();
		AtomManager.Instance.OnRoundEnd();
		RefreshAtomButtons(false);
		PlayOutro();
	}

	public override bool OnCloudButton(int index)
	{
		if (SceneState != State.ROUND)
		{
			return false;
		}
		base.OnCloudButton(index);
		Timer.Instance.TimerStop();
		Atom atom = Cloud.Instance.CloudButtons[index].AtomHolder.Atom;
		AtomManager.AtomChoiceResult atomChoiceResult = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, true);
		if (atomChoiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
		{
			Players[CurrentPlayerIndex].OnForcedPassed();
		}
		if (atomChoiceResult == AtomManager.AtomChoiceResult.FAIL)
		{
			PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
			return false;
		}
		AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
		return true;
	}

	public override void OnPassed(int playerIndex)
	{
		// Passes from the player whose turn it is not are ignored.
		if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
		{
			Debug.Log("Ignoring OnPassed event");
			return;
		}
		base.OnPassed(playerIndex);
		Timer.Instance.TimerStop();
		AtomManager.Instance.OnTurnEnd(playerIndex, true);
	}

	/// <summary>
	/// A bonus turn keeps the current player and skips their end-of-turn call; otherwise the
	/// outgoing player is notified before the index may switch.
	/// </summary>
	public override void NextTurn(bool currentPlayerBonusTurn = false)
	{
		base.NextTurn(currentPlayerBonusTurn);
		if (CanFinishTurn())
		{
			PlayEndRound();
			return;
		}
		if (!currentPlayerBonusTurn)
		{
			Players[CurrentPlayerIndex].OnTurn();
			SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
		}
		// OnTurn(true) starts the turn for whoever is now current.
		Players[CurrentPlayerIndex].OnTurn(true);
		AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Cloud.Instance.SetInteractable(true);
		Timer.Instance.TimerRestart();
	}

	public override void OnTeaDrinking()
	{
		if (SceneState != State.ROUND)
		{
			Debug.Log("Ignoring OnTeaDrinking event");
			return;
		}
		base.OnTeaDrinking();
		// Regenerates the current player's hand through GenerateRandomHand and redraws it.
		AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
		Players[CurrentPlayerIndex].RefreshHand();
	}

	/// <summary>
	/// Called when the fail animation ends; it restores the ROUND state first. A dead current
	/// player loses, so the other index wins.
	/// </summary>
	public override void OnFailFinished()
	{
		SceneState = State.ROUND;
		SceneController.Instance.Fail.gameObject.SetActive(false);
		if (Players[CurrentPlayerIndex].IsDead())
		{
			WinnerIndex = (CurrentPlayerIndex + 1) % 2;
			OnGameFinished();
			return;
		}
		AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
		NextTurn();
	}

	protected override void OnCloseScene()
	{
		Debug.Log("OnCloseScene");
		SoundManager.Instance.StopSceneAmbience();
		LoadingScreen.Instance.ShowLoadingScreen = false;
		GameSettings.Instance.LoadScene("newselection", true);
	}
}
