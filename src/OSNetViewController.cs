/*
 * Photon calls each [PunRPC] method by name when the other side sends an RPC of that name.
 * OnMaster messages go to this side's slave controller, OnSlave messages go to its master
 * controller, and scene and result messages go to SceneController or WinLoseController. Messages
 * that arrive while their target is not there yet (the handshake, rematches, a leave) are stored
 * as flags for the later scene to pick up.
 */
using UnityEngine;

/// <summary>
/// Sits next to the PhotonView on the net controller object and receives the duel's RPCs: it
/// hands them to the scene's SceneController, game controller or result screen.
/// </summary>
public class OSNetViewController : MonoBehaviour
{
	public static OSNetViewController Instance;

	bool HandshakeWaiting;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Whether the opponent's handshake arrived before this scene could take it.
	/// </summary>
	public bool CheckHandshake()
	{
		// The flag is read and cleared, so a second call returns false until another handshake is
		// waiting.
		bool waiting = HandshakeWaiting;
		HandshakeWaiting = false;
		return waiting;
	}

	/// <summary>
	/// The cast is made on every call, so the messages follow whichever controller
	/// GameBaseController.Instance holds at that moment.
	/// </summary>
	MultiSlaveGameController Slave { get { return GameBaseController.Instance.AsSlave(); } }
	MultiMasterGameController Master { get { return GameBaseController.Instance.AsMaster(); } }

	[PunRPC] void OnHandshake()
	{
		// The handshake is handled at once only when both SceneController and its PhotonView
		// exist; otherwise it waits for CheckHandshake.
		if (SceneController.Instance && SceneController.Instance.NetControllerPhotonView)
			SceneController.Instance.OnHandshake();
		else
			HandshakeWaiting = true;
	}

	[PunRPC] void OnSceneRoles(int roleOnePlayerIndex, int roleTwoPlayerIndex) { SceneController.Instance.OnSceneRoles(roleOnePlayerIndex, roleTwoPlayerIndex); }

	[PunRPC] void OnMasterSetCloud(string[] cloudIDs) { Slave.OnMasterSetCloud(cloudIDs); }
	[PunRPC] void OnMasterSetHand(int playerIndex, string[] handIDs) { Slave.OnMasterSetHand(playerIndex, handIDs); }
	[PunRPC] void OnMasterSetBeginGameConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playersHP) { Slave.OnMasterSetBeginGameConfig(slavePlayerIndex, firstPlayerIndex, playersHP); }
	[PunRPC] void OnMasterGameBegin() { Slave.OnMasterGameBegin(); }
	[PunRPC] void OnMasterForcedPassed(int playerIndex) { Slave.Players[playerIndex].OnForcedPassed(); }
	[PunRPC] void OnMasterCloudFailed(int playerIndex, int buttonIndex) { Slave.PlayFail(Cloud.Instance.CloudButtons[buttonIndex].gameObject); }
	[PunRPC] void OnMasterCloudAtomChosen(int playerIndex, int buttonIndex) { Slave.OnMasterCloudAtomChosen(playerIndex, buttonIndex); }
	[PunRPC] void OnMasterHandFailed(int playerIndex, int buttonIndex)
	{
		PersonController player = Slave.Players[playerIndex];
		// A negative index means the comeback panel's main button. For example, -1 plays the fail
		// on the comeback button and 2 plays it on the third hand button.
		Slave.PlayFail(buttonIndex < 0 ? player.MyComebackPanel.MainButton.gameObject : player.Hand[buttonIndex].gameObject);
	}
	[PunRPC] void OnMasterHandAtomChosen(int playerIndex, int buttonIndex) { Slave.OnMasterHandAtomChosen(playerIndex, buttonIndex); }
	[PunRPC] void OnMasterComebackUsed(int playerIndex, string comebackAtomID) { Slave.OnMasterComebackUsed(playerIndex, comebackAtomID); }
	[PunRPC] void OnMasterTimerFailed(int playerIndex) { Slave.PlayFail(); }
	[PunRPC] void OnMasterNextTurn(int currentPlayerIndex) { Slave.OnMasterNextTurn(currentPlayerIndex); }
	[PunRPC] void OnMasterTurnEnd(int playerIndex, bool passed) { AtomManager.Instance.OnTurnEnd(playerIndex, passed); }
	[PunRPC] void OnMasterRoundEnd() { Slave.OnMasterRoundEnd(); }
	[PunRPC] void OnMasterNextRound(int firstPlayerIndex) { Slave.OnMasterNextRound(firstPlayerIndex); }
	[PunRPC] void OnMasterJustDrinkTea(int playerIndex) { Slave.Players[playerIndex].JustDrinkTea(); }
	[PunRPC] void OnMasterPassed(int playerIndex) { Slave.Players[playerIndex].OnForcedPassed(); }

	[PunRPC] void OnSlaveReady() { Master.OnSlaveReady(); }
	[PunRPC] void OnSlaveHandButton(int index) { Master.OnSlaveHandButton(index); }
	[PunRPC] void OnSlaveCloudButton(int index) { Master.OnSlaveCloudButton(index); }
	/// <summary>
	/// The strength arrives as the int the slave sent and is cast back.
	/// </summary>
	[PunRPC] void OnSlaveComebackButton(int strengthType, string atomID) { Master.OnSlaveComebackButton((Atom.ComebackStrengthType)strengthType, atomID); }
	[PunRPC] void OnSlavePassed() { Master.OnSlavePassed(); }
	[PunRPC] void OnSlaveTea() { Master.OnSlaveTea(); }
	[PunRPC] void OnSlaveTimerDone() { Master.OnSlaveTimerDone(); }

	/// <summary>The opponent left the duel.</summary>
	[PunRPC] void OnAbandoned(bool inGame)
	{
		// Nothing happens when no GameController is present.
		if (GameController.GCInstance)
			GameController.GCInstance.OnOpponentAbandoned(inGame);
	}

	/// <summary>
	/// The opponent's stats are stored, and DoOnRemoteOpponentState marks them as new for whatever
	/// reads them later.
	/// </summary>
	[PunRPC] void OnRemoteOpponentState(string nickName, int winsCount, int losesCount, int abandonedCount, int rankPlace)
	{
		GameSettings.Instance.MultiOpponentNickName = nickName;
		GameSettings.Instance.MultiOpponentWinsCount = winsCount;
		GameSettings.Instance.MultiOpponentLosesCount = losesCount;
		GameSettings.Instance.MultiOpponentAbandonedCount = abandonedCount;
		GameState.Instance.NewOpponentRankPlace = rankPlace;
		GameSettings.DoOnRemoteOpponentState = true;
	}

	/// <summary>A rematch asked for before this side reached the result screen waits in GameSettings.</summary>
	[PunRPC] void OnRematch(bool twitchEnabled)
	{
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemoteRematch();
		else
			GameSettings.Instance.WinLoseRematchReceived = true;
	}

	/// <summary>
	/// Both the flag and the scene list are kept, so the result screen can act on them later.
	/// </summary>
	[PunRPC] void OnRandomRematch(string availableUnlockedJson, bool twitchEnabled)
	{
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemoteRandomRematch(availableUnlockedJson);
		else
		{
			GameSettings.Instance.WinLoseRandomRematchReceived = true;
			GameSettings.Instance.WinLoseAvailableScenes = availableUnlockedJson;
		}
	}

	[PunRPC] void OnSetRandomScene(string sceneId)
	{
		// Unlike the rematch messages, this one is dropped when the result screen is not there.
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemoteSetRandomScene(sceneId);
	}

	/// <summary>A leave before this side reached the result screen waits in GameSettings, as GameController.OnOpponentAbandoned keeps it.</summary>
	[PunRPC] void OnPlayerLeft(bool inGame)
	{
		if (WinLoseController.Instance)
			WinLoseController.Instance.OnRemotePlayerLeft(inGame);
		else
		{
			GameSettings.Instance.WinLosePlayerLeft = true;
			GameSettings.Instance.WinLosePlayerLeftInGame = inGame;
		}
	}
}
