/*
 * Runs the authoritative side of a two-player networked match. It owns the atom state, applies
 * every move, whether made locally or relayed from the remote peer through the OnSlave callbacks,
 * and sends each result to the other peer as Photon RPCs through the scene's NetController
 * PhotonView. Game start, the next round and the end of a fail animation are gated by a two-flag
 * handshake: the master sets MasterReady after its own work and goes on only if SlaveReady is
 * already set, and OnSlaveReady runs the same check from the other side. Each accepted move ends
 * with AtomManager.OnTurnEnd and NetSendTurnEnd, and NextTurn then either ends the round or hands
 * the turn over.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MultiMasterGameController : GameBaseController
{
	//==============================================================
	[HideInInspector]
	public int LocalPlayerIndex;

    /// <summary>
    /// Set by OnSlaveReady and cleared together with MasterReady in PlayFail and when a round ends,
    /// so each phase change needs a fresh handshake.
    /// </summary>
    bool SlaveReady;
    bool MasterReady;
    /// <summary>
    /// Lets OnSlaveReady choose between starting the game and starting the next round; set once in
    /// OnMasterGameBegin and never cleared in this class.
    /// </summary>
    bool GameBegun;

    //==============================================================
    void Awake()
    {
        base.Awake();

        WasConnected = true;
    }

    //==============================================================
    // Use this for initialization
    void Start()
	{
		print("MultiMasterGameController");

        // Neither side counts as ready until OnGameBegin and OnSlaveReady have run.
        SlaveReady = false;
        MasterReady = false;
        GameBegun = false;

        LocalPlayerIndex = 0;

        // Start makes the local peer player 0, so player 1 is the one driven by the remote peer's
        // RPC callbacks.
        Players[0].SetLocal(true);
        Players[1].SetLocal(false);

        // The timer stays hidden until OnMasterGameBegin shows and starts it.
        Timer.Instance.gameObject.SetActive(false);

        SceneState = State.HIDE_SPLASH;

        GameSettings.Instance.StartWithFadeIn = true;
        CameraController.SetFadeInProgress(0, true);

        Input.simulateMouseWithTouches = true;

        ClearAtomButtons();

        PrepareGame();

        CameraController.GameController = this;
        CameraController.FadeIn();
    }

    //==============================================================
    // Update is called once per frame
    void Update()
	{
        base.Update();
    }

    //==============================================================
    public override void OnGameBegin()
    {
        // The master chooses the cloud, the hands and the first turn, then sends them before
        // either side starts, so both peers begin from the same atoms.
        base.OnGameBegin();

        //choose initial cloud
        AtomManager.Instance.OnGameBegin();
        AtomManager.Instance.OnRoundBegin(null, null, null, false);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

        NetSendCloud();
        NetSendHand(0);
        NetSendHand(1);

        // With LocalPlayerIndex 0 the remote peer is told it plays index 1, along with who moves
        // first and the HP values.
        NetSendGameBeginConfig(1 - LocalPlayerIndex, CurrentPlayerIndex, PlayerHP);

        // Whichever of this line and OnSlaveReady runs second starts the game; if the slave is not
        // ready yet, OnSlaveReady calls OnMasterGameBegin later.
        MasterReady = true;
        if (SlaveReady)
            OnMasterGameBegin();
    }

    //==============================================================
    void OnMasterGameBegin()
    {
        // Once set, later ready signals from the slave go to MasterNextRound instead of back here.
        GameBegun = true;

        SceneController.Instance.StartIndicators(CurrentPlayerIndex);

        RefreshAtomButtons(true);

        RefreshCloudAndHandsToMatchSentences();
        RefreshPlayerComebacks();

        // Each player learns whether it opens the round and whether it is local; with
        // ThisRoundPlayerIndex 1, player 0 gets (false, true) and player 1 gets (true, false).
        Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, 0 == LocalPlayerIndex);
        Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, 1 == LocalPlayerIndex);

        // Only the peer whose player is on turn may click the cloud; on this side that means the
        // current player is 0.
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);

        SetPersonFirstToSpeak(ThisRoundPlayerIndex);

        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerStart();//not using amy parameter intentionally

        // The remote peer is told to start only after the master's own setup has finished.
        NetSendGameBegin();
    }

    //==============================================================
    public override void NextRound()
    {
        // Alternates the opener between rounds: 0 becomes 1 and 1 becomes 0.
        ThisRoundPlayerIndex = (ThisRoundPlayerIndex + 1) % 2;
        SetCurrentPlayerIndex(ThisRoundPlayerIndex);

        // The new round's atoms are made and sent before the handshake, so the slave already has
        // them when MasterNextRound announces the round.
        AtomManager.Instance.OnRoundEnd();
        AtomManager.Instance.OnRoundBegin(null, null, null, false);

        NetSendCloud();
        NetSendHand(0);
        NetSendHand(1);

        MasterReady = true;
        if (SlaveReady)
            MasterNextRound();
    }

    //==============================================================
    public void MasterNextRound()
    {
        // The base round logic runs here and not in NextRound, so it happens only after both peers
        // are ready.
        base.NextRound();

        RefreshAtomButtons(true);
        RefreshPlayerComebacks();

        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

        SceneController.Instance.StartIndicators(CurrentPlayerIndex);

        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);

        RefreshCloudAndHandsToMatchSentences();

        Players[0].OnRound(0 == ThisRoundPlayerIndex, 0 == LocalPlayerIndex);
        Players[1].OnRound(1 == ThisRoundPlayerIndex, 1 == LocalPlayerIndex);

        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerRestart();//not using amy parameter intentionally

        NetSendNextRound(CurrentPlayerIndex);
    }

    //==============================================================
    public override void OnTimerDone()
    {
        // Only the side whose player timed out acts here; a timeout of the remote player reaches
        // DoTimerDone through OnSlaveTimerDone.
        if (LocalPlayerIndex == CurrentPlayerIndex)
            DoTimerDone();
    }

    //==============================================================
    void DoTimerDone()
	{
        // (x + 1) % 2 gives the opponent: 0 gives 1 and 1 gives 0.
        int otherPlayerIndex = (CurrentPlayerIndex + 1) % 2;

		Cloud.Instance.SetInteractable(false);

        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);

        // If the opponent has already passed or continued, running out of time counts as a
        // failure; otherwise the turn just ends.
        if (Players[otherPlayerIndex].HasPassed() ||
            Players[otherPlayerIndex].HasContinued())
        {
            PlayFail();
            NetSendTimerFailed(CurrentPlayerIndex);
        }
        else
		{
			// The turn ends only after a configured delay, during which the cloud and the current
			// hand stay non-interactive.
			LeanTween.delayedCall(GameSettings.Instance.TimeoutDisableUITime, () =>
			{
				AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
                NetSendTurnEnd(CurrentPlayerIndex, false);
                NextTurn(false);
			});
		}
	}

    //==============================================================
    public override bool OnHandButton(int index)
    {
        // Clicks outside the ROUND state, for example while a fail animation plays, are rejected.
        if (SceneState != State.ROUND)
        {
            return false;
        }

        base.OnHandButton(index);

        Timer.Instance.TimerStop();

        Button button = Players[CurrentPlayerIndex].Hand[index];
        Atom atom = button.GetComponent<AtomHolder>().Atom;

        AtomManager.AtomChoiceResult choiceResult = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex);

        // A forced pass is not FAIL, so after it is reported the else branch below still ends the
        // turn and sends the chosen hand atom.
        if (choiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
            NetSendForcedPassed(CurrentPlayerIndex);
        }

        if (choiceResult == AtomManager.AtomChoiceResult.FAIL)
        {
            PlayFail(button.gameObject);
            NetSendHandFailed(CurrentPlayerIndex, index);
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
            NetSendTurnEnd(CurrentPlayerIndex, false);
            NetSendHandAtomChosen(CurrentPlayerIndex, index);
        }

        // True for a normal choice and for a forced pass alike.
        return (choiceResult != AtomManager.AtomChoiceResult.FAIL);
    }

	//==============================================================
	public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		if (SceneState != State.ROUND)
		{
			return null;
		}

        // Only the strength goes to the base call, even when a specific atom was passed in.
        base.OnComebackButton(StrengthType);

		Timer.Instance.TimerStop();

        // A comeback relayed from the slave arrives with the exact atom found by its ID; a local
        // click picks one by strength.
        if (comebackAtom == null)
        {
            comebackAtom = AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType);
        }

        // Tests the atom through its bool conversion, so a missing atom falls to the else branch.
        if (comebackAtom)
		{
			AtomManager.AtomChoiceResult choiceResult = AtomManager.Instance.OnAtomChoosing(comebackAtom, CurrentPlayerIndex);

			if (choiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
			{
				Players[CurrentPlayerIndex].OnForcedPassed();
			    NetSendForcedPassed(CurrentPlayerIndex);
			}

			if (choiceResult == AtomManager.AtomChoiceResult.FAIL)
			{
				Debug.LogError("On Comeback choice fail! " + comebackAtom.Text);
				PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
				// -1 is sent in place of a hand index because the button shown failing is the
				// comeback panel's.
				NetSendHandFailed(CurrentPlayerIndex, -1);
            }
			else
			{
                AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
                NetSendTurnEnd(CurrentPlayerIndex, false);
				NetSendComebackUsed(CurrentPlayerIndex, comebackAtom.ID);

				return comebackAtom;
		    }
		}
		else
		{
			Debug.LogError("No comebackAtom!");
			PlayFail(Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject);
			NetSendHandFailed(CurrentPlayerIndex, -1);
		}

		return null;
	}

	//==============================================================
	public override void OnGameFinished()
	{
		base.OnGameFinished();

        SceneController.Instance.DisableIndicators();

        Timer.Instance.gameObject.SetActive(false);

		// WinnerIndex must be 0 or 1 here, since 1 - WinnerIndex picks the loser.
		Players[WinnerIndex].OnWin();
        Players[1 - WinnerIndex].OnLoose();

		AtomManager.Instance.OnRoundEnd();

		RefreshAtomButtons(false);

        PlayOutro();
    }

    //==============================================================
    public override bool OnCloudButton(int index)
	{
		if (SceneState != State.ROUND)
		{
			return false;
		}

        base.OnCloudButton(index);

		Timer.Instance.TimerStop();

		Atom atom = Cloud.Instance.CloudButtons[index].AtomHolder.Atom;

		AtomManager.AtomChoiceResult choiceResult = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, true);

		if (choiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
		{
			Players[CurrentPlayerIndex].OnForcedPassed();
            NetSendForcedPassed(CurrentPlayerIndex);
		}

		// Unlike OnHandButton, a failed cloud choice returns at once and reports false.
		if (choiceResult == AtomManager.AtomChoiceResult.FAIL)
		{
			PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
            NetSendCloudFailed(CurrentPlayerIndex, index);
            return false;
		}
		else
		{
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
            NetSendTurnEnd(CurrentPlayerIndex, false);
			NetSendCloudAtomChosen(CurrentPlayerIndex, index);
        }

        return true;
    }

    //==============================================================
    public override void OnPassed(int playerIndex)
	{
		// Only the current player may pass, and only during a round; stale or duplicate pass
		// events are logged and dropped.
		if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
		{
			Debug.Log("Ignoring OnPassed event");
			return;
		}

		base.OnPassed(playerIndex);

        // A pass that came from the slave is not sent back to it; only a local pass is announced.
        if (playerIndex == LocalPlayerIndex)
            NetSendPassed(playerIndex);

        Timer.Instance.TimerStop();

		// The true flag marks this turn end as a pass, both in AtomManager and for the remote
		// peer.
		AtomManager.Instance.OnTurnEnd(playerIndex, true);
        NetSendTurnEnd(playerIndex, true);
    }

	//==============================================================
	public override void NextTurn(bool currentPlayerBonusTurn = false)
	{
		base.NextTurn(currentPlayerBonusTurn);

		// When the round is over, both flags are cleared so the next round waits again for
		// NextRound and OnSlaveReady.
		if (CanFinishTurn())
        {
            PlayEndRound();

            SlaveReady = false;
            MasterReady = false;

            NetSendRoundEnd();
        }
		else
		{
			// The outgoing player is told its turn is over before the index may switch, and the
			// incoming player is told after, so each OnTurn call reaches the right player.
			Players[CurrentPlayerIndex].OnTurn(false, CurrentPlayerIndex == LocalPlayerIndex);

			// A bonus turn keeps the same player, so the index is left as it is.
			if (!currentPlayerBonusTurn)
                SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);

			Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex == LocalPlayerIndex);

            Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);

            AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

            RefreshCloudAndHandsToMatchSentences();

            Timer.Instance.TimerRestart();//not using amy parameter intentionally

            NetSendNextTurn(CurrentPlayerIndex);
        }
	}

    //==============================================================
    public override void OnTeaDrinking()
    {
        if (SceneState != State.ROUND)
        {
            Debug.Log("Ignoring OnTeaDrinking event");
			return;
		}

		base.OnTeaDrinking();

		// The current player's hand is made again and sent at once, so the slave's copy matches.
		AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2, null);

		NetSendHand(CurrentPlayerIndex);

		// Only a local drink is announced; a drink from the slave arrives through OnSlaveTea,
		// which plays the remote player's drink there.
		if (CurrentPlayerIndex == LocalPlayerIndex)
			NetSendJustDrinkTea(CurrentPlayerIndex);

		Players[CurrentPlayerIndex].RefreshHand();
    }

	//==============================================================
	public override void PlayFail(GameObject WrongButton = null)
	{
        // Clearing both flags before the fail animation makes OnFailFinished wait until
        // OnSlaveReady arrives.
        SlaveReady = false;
        MasterReady = false;

        base.PlayFail(WrongButton);
	}

    //==============================================================
    public override void OnFailFinished()
    {
        // Runs once when the local fail animation ends and again from OnSlaveReady; only the call
        // that finds both flags set resumes play.
        MasterReady = true;
        if (SlaveReady)
        {
            SceneState = State.ROUND;
            SceneController.Instance.Fail.gameObject.SetActive(false);

            // A player killed by the failure loses, and the other index wins.
            if (Players[CurrentPlayerIndex].IsDead())
            {
                WinnerIndex = (CurrentPlayerIndex + 1) % 2;
                OnGameFinished();
            }
            else
            {
                // A surviving player's turn ends as a normal turn end and play moves on.
                AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
                NetSendTurnEnd(CurrentPlayerIndex, false);
                NextTurn();
            }
        }
    }

	//==============================================================
	protected override void OnCloseScene()
	{
		SoundManager.Instance.StopSceneAmbience();

        // In a multiplayer game the win/lose result is recorded and saved only once, since the
        // flag stops a second update; other game types update each time.
        if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER || !WasUpdateMultiplayerWinLoseType)
        {
            GameSettings.Instance.UpdateMultiplayerWinLoseType();
            WasUpdateMultiplayerWinLoseType = true;

            GameState.Instance.Save();
        }

        GameSettings.Instance.StartWithFadeIn = true;
        GameSettings.Instance.LoadScene("winlose", true);
    }

    #region NetworkingCallbacks

    //==============================================================================
    public void OnSlaveReady()
    {
        SlaveReady = true;
        if (MasterReady)
        {
            // Routes the handshake by phase: a pending fail animation first, then a round change
            // once the game has begun, otherwise the game start.
            if (SceneState == State.FAIL)
                OnFailFinished();
            else if (GameBegun)
                MasterNextRound();
            else
                OnMasterGameBegin();
        }
    }

    //==============================================================================
    public void OnSlaveHandButton(int index)
    {
        // Indexes from the network are checked against the current player's hand before use, and
        // out-of-range ones are ignored.
        if (index < 0 || index >= Players[CurrentPlayerIndex].Hand.Count())
        {
            Debug.Log("Ignoring OnSlaveHandButton event: " + index);
            return;
        }

        this.OnHandButton(index);
    }

    //==============================================================================
    public void OnSlaveCloudButton(int index)
    {
        if (index < 0 || index >= Cloud.Instance.CloudButtons.Count())
        {
            Debug.Log("Ignoring OnSlaveCloudButton event: " + index);
            return;
        }

        // A valid index goes through Cloud.Instance rather than straight to this class's
        // OnCloudButton.
        Cloud.Instance.OnCloudButton(index);
    }

    //==============================================================================
    public void OnSlaveComebackButton(Atom.ComebackStrengthType strengthType, string atomID)
    {
        // The remote player's comeback use is shown before the atom is applied.
        Players[1 - LocalPlayerIndex].MyComebackPanel.Use();
        Players[1 - LocalPlayerIndex].JustComebackUsed(strengthType, atomID);

        // Searches every strength list for the sent ID and applies the first match with the
        // strength that was received; if nothing matches, nothing more happens.
        foreach (Atom.ComebackStrengthType cbStregthType in AtomManager.Instance.Comebacks.Keys)
        {
            foreach (Atom atom in AtomManager.Instance.Comebacks[cbStregthType].List)
            {
                if (atom.ID == atomID)
                {
                    OnComebackButton(strengthType, atom);
                    return;
                }
            }
        }
    }

    //==============================================================================
    public void OnSlavePassed()
    {
        // The pass goes through the remote player's own object rather than through OnPassed here.
        Players[1 - LocalPlayerIndex].OnPassed(true);
    }

    //==============================================================================
    public void OnSlaveTea()
    {
        OnTeaDrinking();
        Players[1 - LocalPlayerIndex].JustDrinkTea();
    }

    //==============================================================================
    public void OnSlaveTimerDone()
    {
        DoTimerDone();
    }

    #endregion

    #region ToSlave

    //==============================================================================
    void NetSendCloud()
    {
        // Only atom IDs are sent, in cloud order, as one string array.
        string[] cloudIDs = new String[AtomManager.Instance.CurrentCloud.Count];
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++)
        {
            Atom atom = AtomManager.Instance.CurrentCloud[i];
            cloudIDs[i] = atom.ID;
        }
        // The object cast makes the array a single RPC argument instead of being spread out as the
        // params array.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterSetCloud", PhotonTargets.Others, (object)cloudIDs);
    }

    //==============================================================================
    void NetSendHand(int index)
    {
        int count = AtomManager.Instance.CurrentPlayerHands[index].Count;
        string[] handIDs = new String[count];
        for (int i = 0; i < count; i++)
        {
            Atom atom = AtomManager.Instance.CurrentPlayerHands[index][i];
            handIDs[i] = atom.ID;
        }
        // No cast is needed here because index comes first, so the params array holds two items:
        // the hand index and the ID array.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterSetHand", PhotonTargets.Others, index, handIDs);
    }

    //==============================================================================
    void NetSendGameBeginConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playersHP)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterSetBeginGameConfig", PhotonTargets.Others, slavePlayerIndex, firstPlayerIndex, playersHP);
    }


    //==============================================================================
    void NetSendGameBegin()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterGameBegin", PhotonTargets.Others);
    }

    //==============================================================================
    void NetSendForcedPassed(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterForcedPassed", PhotonTargets.Others, playerIndex);
    }

    //==============================================================================
    void NetSendCloudFailed(int playerIndex, int buttonIndexToFail)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterCloudFailed", PhotonTargets.Others, playerIndex, buttonIndexToFail);
    }
    
    //==============================================================================
    void NetSendCloudAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterCloudAtomChosen", PhotonTargets.Others, playerIndex, buttonIndexToHide);
    }

    //==============================================================================
    void NetSendHandFailed(int playerIndex, int buttonIndexToFail)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterHandFailed", PhotonTargets.Others, playerIndex, buttonIndexToFail);
    }

    //==============================================================================
    void NetSendHandAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterHandAtomChosen", PhotonTargets.Others, playerIndex, buttonIndexToHide);
    }

    //==============================================================================
    void NetSendComebackUsed(int playerIndex, string comebackAtomID)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterComebackUsed", PhotonTargets.Others, playerIndex, comebackAtomID);
    }

    //==============================================================================
    void NetSendTimerFailed(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterTimerFailed", PhotonTargets.Others, playerIndex);
    }

    //==============================================================================
    void NetSendNextTurn(int currentPlayerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterNextTurn", PhotonTargets.Others, currentPlayerIndex);
    }

    //==============================================================================
    void NetSendTurnEnd(int playerIndex, bool passed)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterTurnEnd", PhotonTargets.Others, playerIndex, passed);
    }

    //==============================================================================
    void NetSendRoundEnd()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterRoundEnd", PhotonTargets.Others);
    }

    //==============================================================================
    void NetSendNextRound(int firstPlayerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterNextRound", PhotonTargets.Others, firstPlayerIndex);
    }

    //==============================================================================
    void NetSendJustDrinkTea(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterJustDrinkTea", PhotonTargets.Others, playerIndex);
    }

    //==============================================================================
    void NetSendPassed(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterPassed", PhotonTargets.Others, playerIndex);
    }

    #endregion


    #region NetworkAbandon

    //==============================================================================
    public override void OnAbandoned(bool inGame)
    {
        Debug.Log("Master OnAbandoned: " + Abandoned + " inGame:" + inGame);

        // The Abandoned flag makes repeated calls do nothing; the other peer is told before the
        // base state changes.
        if (!Abandoned)
        {
            SceneController.Instance.NetControllerPhotonView.RPC("OnAbandoned", PhotonTargets.Others, inGame);
            base.OnAbandoned(inGame);
        }
    }

    //==============================================================================
    public override void OnOpponentAbandoned(bool inGame)
    {
        Debug.Log("Master OnOpponentAbandoned: " + OpponentAbandoned + " inGame:" + inGame);

        if (!OpponentAbandoned)
        {
            base.OnOpponentAbandoned(inGame);

            // The local player wins if the opponent left during play, or if no winner had been set
            // yet (-1).
            if (inGame || WinnerIndex == -1)
                WinnerIndex = LocalPlayerIndex;
        }
    }

    //==============================================================================
    public override void OnDisconnected()
    {
        Debug.Log("Master OnDisconnected: " + Disconnected);

        // The Disconnected flag makes repeated calls do nothing.
        if (!Disconnected)
        {
            base.OnDisconnected();
        }
    }

    #endregion
}
