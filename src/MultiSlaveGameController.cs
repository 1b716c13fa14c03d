/*
 * Master messages come in through OSNetViewController and land in the OnMaster methods, which
 * rebuild the cloud and hands from atom ids and step the base controller through rounds and turns.
 * This player's inputs go through the overridden button handlers, which apply the move locally,
 * stop the timer and Send it to the master. OnMasterSetBeginGameConfig has to arrive before
 * OnMasterGameBegin, because the latter uses the first player and HP stored by the former.
 * OnSlaveReady goes out after the intro, at each next round and after each fail animation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The online duel on the joining side: it applies what the master decides (deals, choices,
/// fails, turns and rounds) and sends this player's moves to it. It starts once the master's
/// roles have loaded the scene, and reports ready where the master waits for it.
/// </summary>
public class MultiSlaveGameController : GameBaseController
{
	/// <summary>
	/// Starts at 1 and is replaced by the master's config before the game begins.
	/// </summary>
	[HideInInspector]
	public int LocalPlayerIndex = 1;

	/// <summary>
	/// Set by OnMasterGameBegin; until then a dealt hand is only stored, not shown.
	/// </summary>
	bool GameBegun;
	int FirstPlayerIndex;
	/// <summary>
	/// The master's HP values, held from the config message until the game begins.
	/// </summary>
	float[] MasterPlayerHP;

	void Awake()
	{
		// The duel is on the master's stage.
		GameSettings.Instance.SceneId = SceneController.Instance.SceneName;
		base.Awake();
		WasConnected = true;
	}

	/// <summary>
	/// The timer stays hidden until BeginRound shows and restarts it.
	/// </summary>
	void Start()
	{
		Timer.Instance.gameObject.SetActive(false);
		SceneState = State.HIDE_SPLASH;
		GameSettings.Instance.StartWithFadeIn = true;
		CameraController.SetFadeInProgress(0, true);
		Input.simulateMouseWithTouches = true;
		ClearAtomButtons();
		CameraController.GameController = this;
	}

	void Update()
	{
		base.Update();
	}

	public override void OnSceneLoaded()
	{
		CameraController.FadeIn();
	}

	/// <summary>
	/// PhotonTargets.Others sends to every other player in the room, which here is the master; the
	/// name must match a [PunRPC] method on OSNetViewController.
	/// </summary>
	void Send(string methodName, params object[] parameters)
	{
		SceneController.Instance.NetControllerPhotonView.RPC(methodName, PhotonTargets.Others, parameters);
	}

	/// <summary>
	/// Looks in the global atoms first, then in each scene's atoms when the manager is an
	/// NGAtomManager. If no match is found, the result is null.
	/// </summary>
	static Atom FindAtom(string id)
	{
		Atom atom;
		if (!AtomManager.Instance.Atoms.TryGetValue(id, out atom) && AtomManager.Instance is NGAtomManager)
			foreach (Dictionary<string, Atom> sceneAtoms in ((NGAtomManager)AtomManager.Instance).SceneAtoms.Values)
				if (sceneAtoms.TryGetValue(id, out atom))
					break;
		return atom;
	}

	// The game begins when the intro is over here and the master has dealt.
	public override void OnGameBegin()
	{
		Send("OnSlaveReady");
	}

	public override void NextRound()
	{
		Send("OnSlaveReady");
	}

	/// <summary>
	/// The cloud is replaced in the master's order; an unknown id becomes a null entry.
	/// </summary>
	public void OnMasterSetCloud(string[] cloudIDs)
	{
		AtomManager.Instance.CurrentCloud = cloudIDs.Select(FindAtom).ToList();
	}

	/// <summary>A hand dealt for the next round, or a fresh one after tea.</summary>
	public void OnMasterSetHand(int playerIndex, string[] handIDs)
	{
		// During a running round the player's buttons are refreshed at once; otherwise BeginRound
		// shows the stored hand later.
		AtomManager.Instance.CurrentPlayerHands[playerIndex] = handIDs.Select(FindAtom).ToList();
		if (GameBegun && SceneState == State.ROUND)
			Players[playerIndex].RefreshHand();
	}

	public void OnMasterSetBeginGameConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playersHP)
	{
		LocalPlayerIndex = slavePlayerIndex;
		FirstPlayerIndex = firstPlayerIndex;
		MasterPlayerHP = playersHP;
	}

	public void OnMasterGameBegin()
	{
		GameBegun = true;
		// The master's HP replaces the local values before base.OnGameBegin runs.
		PlayerHP = MasterPlayerHP;
		base.OnGameBegin();
		BeginRound(FirstPlayerIndex);
	}

	public void OnMasterNextRound(int firstPlayerIndex)
	{
		base.NextRound();
		BeginRound(firstPlayerIndex);
	}

	/// <summary>
	/// The current player is set before OnRoundBegin and the indicators, which read
	/// CurrentPlayerIndex. The cloud only takes clicks on this player's own turn.
	/// </summary>
	void BeginRound(int firstPlayerIndex)
	{
		ThisRoundPlayerIndex = firstPlayerIndex;
		SetCurrentPlayerIndex(firstPlayerIndex);
		AtomManager.Instance.OnRoundBegin(AtomManager.Instance.CurrentCloud, AtomManager.Instance.CurrentPlayerHands[0], AtomManager.Instance.CurrentPlayerHands[1]);
		RefreshAtomButtons(true);
		RefreshPlayerComebacks();
		SceneController.Instance.StartIndicators(CurrentPlayerIndex);
		Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		// The first flag says whether this player opens the round; the second says whether he is
		// the local one.
		Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, LocalPlayerIndex == 0);
		Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, LocalPlayerIndex == 1);
		Timer.Instance.gameObject.SetActive(true);
		Timer.Instance.TimerRestart();
	}

	public void OnMasterNextTurn(int currentPlayerIndex)
	{
		// The old player's turn is ended while CurrentPlayerIndex still names him. The indicators
		// switch only when the turn passes to the other player.
		Players[CurrentPlayerIndex].OnTurn(false, CurrentPlayerIndex == LocalPlayerIndex);
		if (currentPlayerIndex != CurrentPlayerIndex)
			SceneController.Instance.SwitchIndicators();
		SetCurrentPlayerIndex(currentPlayerIndex);
		Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex == LocalPlayerIndex);
		Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
		RefreshCloudAndHandsToMatchSentences();
		Timer.Instance.TimerRestart();
	}

	public void OnMasterRoundEnd()
	{
		PlayEndRound();
	}

	public void OnMasterHandAtomChosen(int playerIndex, int buttonIndex)
	{
		// buttonIndex indexes the player's hand; UsedButton records which button the choice came
		// from.
		UsedButton = Players[playerIndex].Hand[buttonIndex];
		AtomManager.Instance.OnAtomChoosing(UsedButton.AtomHolder.Atom, playerIndex);
	}

	public void OnMasterCloudAtomChosen(int playerIndex, int buttonIndex)
	{
		UsedButton = Cloud.Instance.CloudButtons[buttonIndex];
		AtomManager.Instance.OnAtomChoosing(UsedButton.AtomHolder.Atom, playerIndex, true);
	}

	/// <summary>
	/// Each strength's list is searched for the id and the first match is used. An unknown id
	/// changes nothing.
	/// </summary>
	public void OnMasterComebackUsed(int playerIndex, string comebackAtomID)
	{
		foreach (KeyValuePair<Atom.ComebackStrengthType, AtomManager.AtomList> comebacks in AtomManager.Instance.Comebacks)
		{
			Atom atom = comebacks.Value.List.FirstOrDefault(a => a.ID == comebackAtomID);
			if (atom == null)
				continue;
			// This player's own comeback was counted when he pressed it.
			if (playerIndex != LocalPlayerIndex)
			{
				Players[playerIndex].MyComebackPanel.Use();
				Players[playerIndex].JustComebackUsed(comebacks.Key, comebackAtomID);
			}
			AtomManager.Instance.OnAtomChoosing(atom, playerIndex);
			return;
		}
	}

	/// <summary>
	/// A move only counts during ROUND. It is applied here first, then the timer stops and the
	/// index goes to the master, whose reply (chosen or failed) comes back as an OnMaster message.
	/// </summary>
	public override bool OnHandButton(int index)
	{
		if (SceneState != State.ROUND)
			return false;
		base.OnHandButton(index);
		Timer.Instance.TimerStop();
		Send("OnSlaveHandButton", index);
		return true;
	}

	public override bool OnCloudButton(int index)
	{
		if (SceneState != State.ROUND)
			return false;
		base.OnCloudButton(index);
		Timer.Instance.TimerStop();
		Send("OnSlaveCloudButton", index);
		return true;
	}

	public override Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null)
	{
		if (SceneState != State.ROUND)
			return null;
		base.OnComebackButton(StrengthType);
		Timer.Instance.TimerStop();
		// The parameter is overwritten with the manager's pick for the current player; an empty id
		// is sent when there is none.
		comebackAtom = AtomManager.Instance.GetComeback(CurrentPlayerIndex, StrengthType);
		Send("OnSlaveComebackButton", (int)StrengthType, comebackAtom ? comebackAtom.ID : string.Empty);
		return comebackAtom;
	}

	public override void OnPassed(int playerIndex)
	{
		// Only the player whose turn it is can pass.
		if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
			return;
		base.OnPassed(playerIndex);
		Timer.Instance.TimerStop();
		Send("OnSlavePassed");
	}

	public override void OnTeaDrinking()
	{
		if (SceneState != State.ROUND)
			return;
		// Unlike the moves above, tea does not stop the timer.
		base.OnTeaDrinking();
		Send("OnSlaveTea");
	}

	// Only the master decides what a timeout does.
	public override void OnTimerDone()
	{
		// Only this player's own timeout is reported; his buttons are locked until the master
		// answers.
		if (CurrentPlayerIndex != LocalPlayerIndex)
			return;
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		Send("OnSlaveTimerDone");
	}

	public override void OnFailFinished()
	{
		SceneState = State.ROUND;
		SceneController.Instance.Fail.gameObject.SetActive(false);
		Send("OnSlaveReady");
		// A death check follows the fail. For example, if current player 1 is dead, the winner is
		// (1 + 1) % 2 = 0.
		if (Players[CurrentPlayerIndex].IsDead())
		{
			WinnerIndex = (CurrentPlayerIndex + 1) % 2;
			OnGameFinished();
		}
	}

	public override void OnGameFinished()
	{
		base.OnGameFinished();
		SceneController.Instance.DisableIndicators();
		Timer.Instance.gameObject.SetActive(false);
		Players[WinnerIndex].OnWin();
		Players[1 - WinnerIndex].OnLoose();
		AtomManager.Instance.OnRoundEnd();
		RefreshAtomButtons(false);
		PlayOutro();
	}

	protected override void OnCloseScene()
	{
		SoundManager.Instance.StopSceneAmbience();
		// The flag makes sure the result is counted and saved only once, however often the scene
		// closes.
		if (!WasUpdateMultiplayerWinLoseType)
		{
			GameSettings.Instance.UpdateMultiplayerWinLoseType();
			WasUpdateMultiplayerWinLoseType = true;
			GameState.Instance.Save();
		}
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene("winlose", true);
	}

	public override void OnAbandoned(bool inGame)
	{
		// The opponent is told before the local handling runs; the Abandoned flag stops a second
		// send.
		if (!Abandoned)
		{
			Send("OnAbandoned", inGame);
			base.OnAbandoned(inGame);
		}
	}

	public override void OnOpponentAbandoned(bool inGame)
	{
		if (!OpponentAbandoned)
		{
			base.OnOpponentAbandoned(inGame);
			// If the opponent left during play, or before any winner was set, this player is the
			// winner.
			if (inGame || WinnerIndex == -1)
				WinnerIndex = LocalPlayerIndex;
		}
	}
}
