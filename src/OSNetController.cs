/*
 * Runs two-player online matchmaking over Photon. Public entry points store a mode, a target scene
 * and a password, then connect. Photon callbacks branch on CurrentMode to create a room, join one,
 * or report a failure. Update counts down retry delays. While waiting, it loads the scene once the
 * room holds two players. In custom public mode it keeps trying to join a listed room for a time
 * window, then falls back to creating a public room. Room and player custom properties advertise
 * character, scene and match version, and the joining side filters lobby rooms by them. Most
 * failures go through PrepareRepeatLastOperation, which disconnects and schedules
 * TryRepeatLastOperation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class OSNetController : MonoBehaviour
{
    /// <summary>
    /// Result of TryJoinFreeRoom, also passed to OnJoinPrivateRoomFailed as the reason. SUCCESS
    /// only means PhotonNetwork.JoinRoom accepted the request; the room is actually entered when
    /// OnJoinedRoom fires, or refused through OnPhotonJoinRoomFailed.
    /// </summary>
    public enum JoinFreeRoomResult
    {
        SUCCESS = 0,
        ROOM_NOT_EXIST,
        ROOM_FULL,
        ROOM_CLOSED,
        INCOMPATIBLE_VERSION,
        UNKNOWN_FAIL
    }

    /// <summary>
    /// Cached by Get, which is the only place shown that assigns it.
    /// </summary>
    private static OSNetController Instance;

    /// <summary>
    /// Operation in progress. NONE means idle; it is the initial value and is restored by
    /// Disconnect. Update, OnJoinedLobby, OnJoinedRoom and the failure callbacks all switch on this
    /// value.
    /// </summary>
    private enum NETMODE
    {
        CREATE_PRIVATE_ROOM = 0,
        CREATE_PUBLIC_ROOM,
        JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM,
        JOIN_OR_CREATE_PRIVATE_ROOM,
        NONE,
    };

    /// <summary>
    /// Becomes true in OnReceivedRoomListUpdate once Photon has delivered a lobby room list, and is
    /// cleared on disconnect. It tells OnJoinedLobby whether the private lookup can run now, and it
    /// sets the speed of the join window in Update.
    /// </summary>
    private bool IsRoomList;
    /// <summary>
    /// Set when the private join-or-create lobby is entered before any room list has arrived.
    /// OnReceivedRoomListUpdate consumes it and runs the deferred lookup.
    /// </summary>
    private bool ShouldJoinOrCreatePrivateRoom;
    /// <summary>
    /// Rebuilt from PhotonNetwork.GetRoomList on every UpdateAvailableRooms call, so it reflects
    /// the lobby list as of that call, ordered by CreationTime.
    /// </summary>
    private List<RoomInfo> AvailableRooms = new List<RoomInfo>();

    private NETMODE CurrentMode = NETMODE.NONE;
    private NETMODE LastMode = NETMODE.NONE;
    /// <summary>
    /// Used both as the private room's name and as its Password room property. Joining matches on
    /// the name and then checks the property.
    /// </summary>
    private string PrivatePassword;
    /// <summary>
    /// LeanTween id of the delayed menu click scheduled by OnJoinPrivateRoomFailed. ConnectToPhoton
    /// cancels it so that a new attempt is not interrupted by a stale click. -1 means no tween has
    /// been scheduled.
    /// </summary>
    private int OnPhotonJoinRoomFailedPrivateLeanTweenID = -1;

    private string NextSceneName;
    private bool WaitForOpponent;

    private float TimeToRepeatLastMode;
    private float TimeSinceCreatePublicRoom = -1;
    /// <summary>
    /// Retry countdown in seconds. A value above zero means a retry is pending. While it runs,
    /// Update does no other polling.
    /// </summary>
    private float TimeToRepeatLastOperation;
    private int LastReconnectLeanTweanId = -1;

    /// <summary>
    /// Lowest MatchVer a listed room must advertise to be joinable. It is recomputed on every
    /// connect and never drops below 1.0.
    /// </summary>
    private float RequiredMinimumMatchVer = 1.0f;

    /// <summary>
    /// Join-window clock used as a small state machine: -1 means not searching, a value of 0 or
    /// more means that many (possibly slowed) seconds into the window, and -2 means the window
    /// expired and the public-room fallback has started.
    /// </summary>
    private float TimeSinceLastJoinRandomOrCustomRoom = -1;

    /// <summary>
    /// Delay between a failure and the automatic retry.
    /// </summary>
    private float DefaultTimeToRepeatLastOperation = 3.0f;

    void Start()
    {

    }

    void Update()
    {
        // If Op was abandoned before setup, delay before trying to reconnect
        if(TimeToRepeatLastOperation > 0)
        {
            // Uses unscaled time so the retry delay still runs when Time.timeScale is changed, for
            // example while a game is paused.
            TimeToRepeatLastOperation -= Time.unscaledDeltaTime;
            if(TimeToRepeatLastOperation <= 0)
            {
                // Clamped to exactly zero so this branch is not entered again. From the next frame
                // the opponent and search logic below resumes.
                TimeToRepeatLastOperation = 0;

                // Enough time has passed, try to repeat last operation
                TryRepeatLastOperation();
            }

        }
        else
        {
            if (WaitForOpponent)
            {
                // WaitForOpponent is set only by BeginWaitForOpponent, which is called only from
                // OnJoinedRoom, so a room exists here. The check repeats each frame until a second
                // player arrives.
                if (PhotonNetwork.room.playerCount == 2)
                {
                    // Both players are in the room, go to next scene
                    switch (CurrentMode)
                    {
                        case NETMODE.CREATE_PUBLIC_ROOM:
                        case NETMODE.CREATE_PRIVATE_ROOM:
                        case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
                        case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
                            GoToNextScene();
                            break;
                    }
                }

                // Keeps the join search stopped for as long as we sit in a room waiting.
                TimeSinceLastJoinRandomOrCustomRoom = -1;
            }
            else if(!Application.isLoadingLevel)
            {
                // The join window runs only in custom public mode and only while no level is
                // loading. A scene load resets the clock instead (see the final else).
                if(CurrentMode == NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM)
                {
                    if(TimeSinceLastJoinRandomOrCustomRoom >= 0)
                    {
                        // Before the first room list arrives, the clock advances at a tenth of
                        // real time. The 3-unit window therefore lasts about 30 real seconds
                        // without a list, but only 3 seconds once the list is in. At 60 fps a
                        // frame adds about 0.0017 instead of 0.0167.
                        if (!IsRoomList)
                        {
                            TimeSinceLastJoinRandomOrCustomRoom += Time.unscaledDeltaTime * 0.1f;
                        }
                        else
                        {
                            TimeSinceLastJoinRandomOrCustomRoom += Time.unscaledDeltaTime;
                        }

                        bool hasJoined = false;                        

                        // Makes a join attempt every frame inside the window. Each call rebuilds
                        // the room list, so rooms created meanwhile are picked up.
                        if(TimeSinceLastJoinRandomOrCustomRoom <= 3)
                        {
                            if(TryJoinFreeRoom() == JoinFreeRoomResult.SUCCESS)
                            {
                                hasJoined = true;
                                TimeSinceLastJoinRandomOrCustomRoom = -1;
                            }
                        }

                        if(!hasJoined)
                        {
                            // At exactly 3 both branches run: one last join attempt, then the
                            // fallback in the same frame.
                            if (TimeSinceLastJoinRandomOrCustomRoom >= 3)
                            {
                                // Setting -2 fails the >= 0 test above, so the fallback fires only
                                // once. OnDisconnectedFromPhoton also checks -2 to hold back the
                                // "disconnected" label caused by the disconnect just below.
                                TimeSinceLastJoinRandomOrCustomRoom = -2;

                                PhotonNetwork.LeaveLobby();
                                PhotonNetwork.Disconnect();

                                Debug.Log("CreatePublicRoom " + NextSceneName);
                                LastMode = CurrentMode;
                                // Switches CurrentMode to CREATE_PUBLIC_ROOM, so the next
                                // OnJoinedLobby creates a room instead of restarting the search.
                                CreatePublicRoom(NextSceneName);
                            }
                        }
                    }
                }
            }
            else
            {
                TimeSinceLastJoinRandomOrCustomRoom = -1;
            }
        }
    }

    /// <summary>
    /// Walks MatchVerDiffDesc in list order, collecting every new character and new scene seen so
    /// far. The first entry at which both my character and my scene are in the collected sets gives
    /// the required version, floored at 1.0. Example: entry A adds character X at "1.1", entry B
    /// adds scene S at "1.2"; with character X and scene S, the test fails after A and passes after
    /// B, so the result is 1.2. If no entry qualifies, the value stays 1.0.
    /// </summary>
    void UpdateRequiredMinimumMatchVer()
    {
        RequiredMinimumMatchVer = 1.0f;

        List<string> PrevNewCharacters = new List<string>();
        List<string> PrevNewScenes = new List<string>();

        foreach (var PrevMatchVerDesc in GameSettings.Instance.MatchVerDiffDesc)
        {
            foreach (var NewChar in PrevMatchVerDesc.NewCharacters)
            {
                if (!PrevNewCharacters.Contains(NewChar))
                {
                    PrevNewCharacters.Add(NewChar);
                }
            }

            foreach (var NewScnene in PrevMatchVerDesc.NewScenes)
            {
                if (!PrevNewScenes.Contains(NewScnene))
                {
                    PrevNewScenes.Add(NewScnene);
                }
            }

            if(PrevNewCharacters.Contains(GameSettings.Instance.GetMyNetGentelmanId(true)) && PrevNewScenes.Contains(GameSettings.Instance.NetMySceneId))
            {
                // Parsed with the invariant culture so "1.2" reads the same under any locale. A
                // malformed string throws here.
                RequiredMinimumMatchVer = Mathf.Max(1.0f, float.Parse(PrevMatchVerDesc.ForMatchVer, CultureInfo.InvariantCulture));
                break;
            }
        }

        Debug.Log("UpdateRequiredMinimumMatchVer: " + RequiredMinimumMatchVer);
    }

    /// <summary>
    /// Copies the current lobby room list and sorts it by the CreationTime property. An empty or
    /// null list leaves AvailableRooms empty, which TryJoinFreeRoom reports as ROOM_NOT_EXIST.
    /// </summary>
    void UpdateAvailableRooms()
    {
        AvailableRooms.Clear();

        RoomInfo[] RoomList = PhotonNetwork.GetRoomList();
        if (RoomList != null && RoomList.Length > 0)
        {
            // Add to our list
            AvailableRooms.AddRange(RoomList);

            // Ascending order, so rooms with a smaller CreationTime come first and TryJoinFreeRoom
            // tries them first. Any pair where either value is missing compares as equal.
            // int.Parse throws on a non-numeric value.
            AvailableRooms.Sort((RoomInfo a, RoomInfo b) =>
            {
                string ACreationTime = ((string)a.customProperties["CreationTime"]);
                string BCreationTime = ((string)b.customProperties["CreationTime"]);

                if (!string.IsNullOrEmpty(ACreationTime) && !string.IsNullOrEmpty(BCreationTime))
                {
                    int VerA = int.Parse(ACreationTime);
                    int VerB = int.Parse(BCreationTime);
                    return (VerA.CompareTo(VerB));
                }
                else
                {
                    return 0;
                }
            });
        }
    }

    /// <summary>
    /// With an empty password this is a public search: it walks visible, password-less rooms in
    /// creation order and requests a join for the first valid one. With a password it looks only at
    /// the room whose name equals the password, and it reports why that room cannot be joined.
    /// </summary>
    public JoinFreeRoomResult TryJoinFreeRoom(string password = "")
    {
        UpdateAvailableRooms();

        bool PasswordMatches = false;

        // Try to join a random room
        if (AvailableRooms != null && AvailableRooms.Count > 0)
        {
            foreach (RoomInfo room in AvailableRooms)
            {
                // Public rooms from PrepareRoomOptions carry no Password property, so this is null
                // for them.
                string RoomPassword = ((string)room.customProperties["Password"]);

                // If this is a private room
                if (password.Length > 0 && room.name == password)
                {
                    PasswordMatches = true;
                    if (string.IsNullOrEmpty(RoomPassword) || RoomPassword != password )
                    {
                        // Bad password!
                        break;
                    }
                }

                // When looking for public rooms and we are joining a private room we should filter visible ones only
                // When looking for private rooms we should filter open ones or ones with matches password
                if (((room.visible && password.Length <= 0 && string.IsNullOrEmpty(RoomPassword)) || PasswordMatches))
                {
                    // Rooms already holding two players, or closed by PrepareJoinAndGoToNextScene,
                    // are never candidates.
                    if (room.playerCount < 2 && room.open)
                    {
                        bool IsValidScene = false;
                        bool IsValidCharacter = false;
                        bool IsValidVersion = false;
                        bool IsValid = false;

                        // The checks cascade: the scene must exist in SceneList, then the
                        // character must be known, then MatchVer must reach
                        // RequiredMinimumMatchVer. Each later check runs only if the earlier ones
                        // passed.
                        string ProposedScene = ((string)room.customProperties["ProposedScene"]);
                        if (!string.IsNullOrEmpty(ProposedScene) && Google2u.SceneList.Instance.GetRow(ProposedScene) != null)
                        {
                            IsValidScene = true;
                        }

                        if (IsValidScene)
                        {
                            string ProposedCharacter = ((string)room.customProperties["ProposedCharacter"]);
                            if (!string.IsNullOrEmpty(ProposedCharacter) && GentelmenListManager.GetGentelmanDesc(ProposedCharacter, false) != null)
                            {
                                IsValidCharacter = true;
                            }
                        }

                        if (IsValidScene)
                        {
                            if (IsValidCharacter)
                            {
                                string MatchVer = ((string)room.customProperties["MatchVer"]);
                                // Compared as floats with the invariant culture. A room
                                // advertising "1.0" fails when 1.2 is required.
                                if (!string.IsNullOrEmpty(MatchVer) && float.Parse(MatchVer, CultureInfo.InvariantCulture) >= RequiredMinimumMatchVer)
                                {
                                    IsValidVersion = true;
                                }
                            }
                        }

                        if (IsValidScene)
                        {
                            if (IsValidCharacter)
                            {
                                if (IsValidVersion)
                                {
                                    IsValid = true;
                                }
                            }
                        }


                        if (IsValidScene && IsValidCharacter && IsValidVersion && IsValid)
                        {
                            // If we can join then fine
                            Debug.Log("TryJoinRandomRoom " + room.name);
                            // JoinRoom returning true only means the request was sent. If it
                            // returns false, the public search moves on to the next room.
                            if (PhotonNetwork.JoinRoom(room.name) == true)
                            {
                                Debug.Log("TryJoinRandomRoom " + room.name + " SUCCESS" );

                                return JoinFreeRoomResult.SUCCESS;
                            }
                        }
                        else if (password.Length > 0)
                        {
                            return JoinFreeRoomResult.INCOMPATIBLE_VERSION;
                        }
                    }
                    // If we should join and we failed
                    else if (password.Length > 0)
                    {
                        // Reached only in a private search for the matched room that is not
                        // joinable. Full is checked before closed.
                        if (room.playerCount >= 2)
                        {
                            return JoinFreeRoomResult.ROOM_FULL;
                        }
                        else if (!room.open)
                        {
                            return JoinFreeRoomResult.ROOM_CLOSED;
                        }
                    }
                }

                // If we found the room we searched for end the loop
                if (PasswordMatches)
                {
                    break;
                }
            }
        }
        else
        {
            // An empty list gives ROOM_NOT_EXIST in both public and private searches.
            return JoinFreeRoomResult.ROOM_NOT_EXIST;
        }

        // A private search that saw no room named by the password.
        if (password.Length > 0 && !PasswordMatches)
        {
            return JoinFreeRoomResult.ROOM_NOT_EXIST;
        }

        // A public search with no joinable room ends here. Update only checks for SUCCESS, so it
        // simply tries again next frame.
        return JoinFreeRoomResult.UNKNOWN_FAIL;
    }

    /// <summary>
    /// Clears the waiting flag and both clocks before loading, so Update does not call this again
    /// on the next frame.
    /// </summary>
    void GoToNextScene()
    {
        Debug.Log("GoToNextScene()");

        WaitForOpponent = false;
        TimeSinceCreatePublicRoom = -1;
        TimeSinceLastJoinRandomOrCustomRoom = -1;

        if (MultiJoiningButtonPanel.Get())
        {
            MultiJoiningButtonPanel.Get().OnLoading();
        }
        GameSettings.Instance.LoadScene(NextSceneName, true);
    }

    /// <summary>
    /// Does nothing in mode NONE, so failure callbacks arriving after a user cancel do not restart
    /// matchmaking. Otherwise it drops the connection and arms the countdown. Update calls
    /// TryRepeatLastOperation when the countdown reaches zero, 3 seconds later by default.
    /// </summary>
    public void PrepareRepeatLastOperation()
    {
        Debug.Log("PrepareRepeatLastOperation()");

        if (CurrentMode != NETMODE.NONE)
        {
            if (PhotonNetwork.lobby != null)
            {
                PhotonNetwork.LeaveLobby();
            }

            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }

            WaitForOpponent = false;
            TimeSinceCreatePublicRoom = -1;
            TimeSinceLastJoinRandomOrCustomRoom = -1;

            TimeToRepeatLastOperation = DefaultTimeToRepeatLastOperation;
        }
    }

    /// <summary>
    /// Re-enters the entry point for the stored mode, reusing the stored scene name and password.
    /// In mode NONE nothing happens.
    /// </summary>
    public void TryRepeatLastOperation()
    {
        Debug.Log("TryRepeatLastOperation()");

        switch (CurrentMode)
        {
            case NETMODE.CREATE_PRIVATE_ROOM:
                {
                    CreatePrivateRoom(NextSceneName, PrivatePassword);
                }
                break;
            case NETMODE.CREATE_PUBLIC_ROOM:
                {
                    CreatePublicRoom(NextSceneName);
                }
                break;
            case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
                {
                    JoinOrCreateCustomPublicRoom(NextSceneName);
                }
                break;
            case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
                {
                    JoinOrCreatePrivateRoom(NextSceneName, PrivatePassword);
                }
                break;
        }
    }

    /// <summary>
    /// Requests a random join outside the mode logic. A refusal arrives in
    /// OnPhotonRandomJoinFailed.
    /// </summary>
    public void PhotonJoinRandomRoomWrapper()
    {
        Debug.Log("PhotonJoinRandomRoomWrapper()");

        PhotonNetwork.JoinRandomRoom();
    }


    /// <summary>
    /// Only records the request and connects. The search itself starts when OnJoinedLobby sets the
    /// window clock to 0 and Update begins polling.
    /// </summary>
    public void JoinOrCreateCustomPublicRoom(string sceneName)
    {
        Debug.Log("JoinOrCreateCustomPublicRoom: " + sceneName);

        if (MultiJoiningButtonPanel.Get())
        {
            MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOINING_TO_GAME"));
        }

        // Zeroing the countdown cancels any pending automatic retry, so the retry cannot override
        // this request.
        TimeToRepeatLastOperation = 0;
        NextSceneName = sceneName;

        CurrentMode = NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM;

        ConnectToPhoton();
    }

    /// <summary>
    /// Stores the password that OnJoinedLobby uses as the new room's name.
    /// </summary>
    public void CreatePrivateRoom(string sceneName, string password)
    {
        Debug.Log("CreatePrivateRoom");

        TimeToRepeatLastOperation = 0;
        NextSceneName = sceneName;
        PrivatePassword = password;

        CurrentMode = NETMODE.CREATE_PRIVATE_ROOM;

        ConnectToPhoton();
    }

    /// <summary>
    /// The decision between joining and creating is made after the lobby and room list are
    /// available, in OnJoinOrCreatePrivateRoom.
    /// </summary>
    public void JoinOrCreatePrivateRoom(string sceneName, string password)
    {
        Debug.Log("JoinOrCreatePrivateRoom");

        TimeToRepeatLastOperation = 0;
        NextSceneName = sceneName;
        PrivatePassword = password;

        CurrentMode = NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM;

        ConnectToPhoton();
    }

    /// <summary>
    /// Also the fallback target of the custom public search in Update. OnJoinedLobby creates an
    /// unnamed, two-player visible room for this mode.
    /// </summary>
    public void CreatePublicRoom(string sceneName)
    {
        Debug.Log("CreatePublicRoom");

        TimeToRepeatLastOperation = 0;

        TimeSinceCreatePublicRoom = 0;

        // Cancels a pending reconnect tween left from an earlier attempt.
        if (LastReconnectLeanTweanId >= 0)
        {
            LeanTween.cancel(LastReconnectLeanTweanId);
            LastReconnectLeanTweanId = -1;
        }

        TimeToRepeatLastMode = 5.0f + UnityEngine.Random.Range(0.0f, 10.0f);

        NextSceneName = sceneName;

        CurrentMode = NETMODE.CREATE_PUBLIC_ROOM;

        ConnectToPhoton();
    }

    /// <summary>
    /// Connecting happens only when offline or in offline mode. When already connected online, this
    /// just cancels the pending private-failure tween and recomputes the version requirement,
    /// without sending a connect request or player properties.
    /// </summary>
    private void ConnectToPhoton()
    {
        if (OnPhotonJoinRoomFailedPrivateLeanTweenID >= 0)
        {
            LeanTween.cancel(OnPhotonJoinRoomFailedPrivateLeanTweenID);
        }

        // Must run before any TryJoinFreeRoom call, because the room filter compares against this
        // value.
        UpdateRequiredMinimumMatchVer();

        if (!PhotonNetwork.connected || PhotonNetwork.offlineMode)
        {
            PhotonNetwork.offlineMode = false;
            PhotonNetwork.ConnectUsingSettings(GameSettings.Instance.PhotonMultiVer);

            // Player properties mirror the room properties. The room creator reads them from the
            // joining player in OnPhotonPlayerConnected.
            ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();
            myCustomProperties.Add("ProposedCharacter", GameSettings.Instance.GetMyNetGentelmanId(true));
            myCustomProperties.Add("ProposedCustomCharacter", GameSettings.Instance.GetMyCustomNetGentelmanId());
            myCustomProperties.Add("ProposedScene", GameSettings.Instance.NetMySceneId);
            myCustomProperties.Add("Platform", Application.platform.ToString());
            myCustomProperties.Add("MatchVer", GameSettings.Instance.CurrentMatchVer);
            PhotonNetwork.SetPlayerCustomProperties(myCustomProperties);
        }

    }

    /// <summary>
    /// Runs on the side already in the room when the other player enters. It copies the newcomer's
    /// advertised character, scene, platform and version into GameSettings. Missing character
    /// fields are passed on as empty strings. Other missing fields leave the earlier GameSettings
    /// values untouched.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("OnPhotonPlayerConnected player: " + player);

        if (player != null)
        {
            Debug.Log("- player.ID: " + player.ID);
            Debug.Log("- player.customProperties.Count: " + player.customProperties.Count);

            if (player.customProperties.Count > 0)
            {
                string ProposedCharacter = string.Empty;
                if (player.customProperties["ProposedCharacter"] != null)
                {
                    ProposedCharacter = (string)player.customProperties["ProposedCharacter"];
                    Debug.Log("Photon Opponent - ProposedCharacter: " + ProposedCharacter);
                }

                string ProposedCustomCharacter = string.Empty;
                if (player.customProperties["ProposedCustomCharacter"] != null)
                {
                    ProposedCustomCharacter = (string)player.customProperties["ProposedCustomCharacter"];
                    Debug.Log("Photon Opponent - ProposedCustomCharacter: " + ProposedCustomCharacter);
                }

                GameSettings.Instance.SetOpponentNetGentelmanId(ProposedCharacter, ProposedCustomCharacter);

                if (player.customProperties["ProposedScene"] != null)
                {
                    GameSettings.Instance.NetOpponentSceneId = (string)player.customProperties["ProposedScene"];
                    Debug.Log("Photon Opponent - ProposedScene: " + GameSettings.Instance.NetOpponentSceneId);
                }

                if (player.customProperties["Platform"] != null)
                {
                    GameSettings.Instance.NetOpponentPlatform = (string)player.customProperties["Platform"];
                    Debug.Log("Photon Opponent - Platform: " + GameSettings.Instance.NetOpponentPlatform);
                }

                if (player.customProperties["MatchVer"] != null)
                {
                    GameSettings.Instance.NetOpponentMatchVer = (string)player.customProperties["MatchVer"];
                    Debug.Log("Photon Opponent - MatchVer: " + GameSettings.Instance.NetOpponentMatchVer);
                }
            }
        }
    }

    /// <summary>
    /// Tells the game controller that the opponent abandoned, but only if it exists and no
    /// disconnect or abandon has already been recorded on either side. The argument is true only
    /// when a game is running and a scene controller exists.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("OnPhotonPlayerDisconnected: " + otherPlayer);
        Debug.Log("PhotonNetwork.connected: " + PhotonNetwork.connected);

        if (otherPlayer != null && PhotonNetwork.connected)
        {
            Debug.Log("otherPlayer.customProperties.Count: " + otherPlayer.customProperties.Count);

            if (GameBaseController.Instance && !GameBaseController.Instance.IsDisconnected() && !GameBaseController.Instance.IsAbandoned() && !GameBaseController.Instance.IsOpponentAbandoned())
            {
                Debug.Log("OnPhotonPlayerDisconnected call OnOpponentAbandoned");
                GameBaseController.Instance.OnOpponentAbandoned(GameBaseController.Instance.IsDuringGame() && SceneController.Instance);
            }
        }
    }

    /// <summary>
    /// A cancel fully resets the mode to NONE through Disconnect, so no retry follows.
    /// </summary>
    public void OnMultiMessageCancel()
    {
        Disconnect();
    }

    /// <summary>
    /// Performs the mode's next step once the lobby is reached. A public room is created with a
    /// null name; a private room is created with the password as its name.
    /// </summary>
    void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby with CurrentMode: " + CurrentMode);

        switch (CurrentMode)
        {
            case NETMODE.CREATE_PUBLIC_ROOM:
                {
                    var RoomOptions = PrepareRoomOptions(true);
                    PhotonNetwork.CreateRoom(null, RoomOptions, null);
                }
                break;
            case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
                {
                    // The window starts only from the idle value -1, so a window already in
                    // progress is not restarted.
                    if (TimeSinceLastJoinRandomOrCustomRoom == -1)
                    {
                        Debug.Log("JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM JoinRandomRoom: " + NextSceneName);

                        TimeSinceLastJoinRandomOrCustomRoom = 0;
                    }
                }
                break;
            case NETMODE.CREATE_PRIVATE_ROOM:
                {
                    var RoomOptions = PrepareRoomOptions(false);
                    PhotonNetwork.CreateRoom(PrivatePassword, RoomOptions, null);
                }
                break;
            case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
                {
                    // The private lookup needs GetRoomList. Without a list yet, the work is
                    // deferred to OnReceivedRoomListUpdate through the flag.
                    if (IsRoomList)
                    {
                        OnJoinOrCreatePrivateRoom();
                    }
                    else
                    {
                        ShouldJoinOrCreatePrivateRoom = true;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Looks up the room named by the password. If it exists with room, the join goes through
    /// TryJoinFreeRoom, which also checks the password, scene, character and version. If no such
    /// room exists, the room is created. If it exists but is full or closed, ROOM_CLOSED is
    /// reported. An empty password does nothing.
    /// </summary>
    public void OnJoinOrCreatePrivateRoom()
    {
        ShouldJoinOrCreatePrivateRoom = false;

        if (PrivatePassword.Length > 0)
        {
            bool IsRoom = false;
            bool IsOpen = false;

            UpdateAvailableRooms();

            if (AvailableRooms != null && AvailableRooms.Count > 0)
            {
                foreach (RoomInfo room in AvailableRooms)
                {
                    if (room.name == PrivatePassword)
                    {
                        IsRoom = true;
                        if (room.playerCount < 2 && room.open)
                        {
                            IsOpen = true;
                        }
                        break;
                    }
                }
            }

            if (IsRoom && IsOpen == true)
            {
                // try to join private game
                var JoinResult = TryJoinFreeRoom(PrivatePassword);
                if (JoinResult != JoinFreeRoomResult.SUCCESS)
                {
                    Debug.LogError("TryJoinFreeRoom Fail: " + JoinResult);
                    OnJoinPrivateRoomFailed(JoinResult);
                }
            }
            else if (!IsRoom)
            {
                var RoomOptions = PrepareRoomOptions(false);
                // A locally refused CreateRoom is reported as ROOM_CLOSED. A refusal from the
                // server arrives later in OnPhotonCreateRoomFailed.
                if (!PhotonNetwork.CreateRoom(PrivatePassword, RoomOptions, null))
                {
                    OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
                }
            }
            else if (IsRoom && !IsOpen)
            {
                OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
            }
        }
    }

    /// <summary>
    /// The message and the retry both depend on the joining panel being present.
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed");

        if (MultiJoiningButtonPanel.Get())
        {
            MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOIN_RANDOM_ROOM_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
            PrepareRepeatLastOperation();
        }
    }

    /// <summary>
    /// Acts only in the two private modes and only when the panel exists. INCOMPATIBLE_VERSION gets
    /// its own message; every other reason shows the password-taken message. The tween id is kept
    /// so that ConnectToPhoton can cancel the delayed click.
    /// </summary>
    void OnJoinPrivateRoomFailed(JoinFreeRoomResult joinResult)
    {
        Debug.LogError("OnJoinPrivateRoomFailed: " + joinResult);

        if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM)
        {
            if (MultiJoiningButtonPanel.Get())
            {
                if (joinResult == JoinFreeRoomResult.INCOMPATIBLE_VERSION)
                {
                    MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOIN_PRIVATE_ROOM_FAILED_INCOMPATIBLE_VERSION"));
                }
                else
                {
                    MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/PASSWORD_TAKEN"));
                }

                // After 3 seconds the mode, menu state and game type are checked again, so the
                // click happens only if the user is still on the same private join screen. The
                // hands move instantly if hidden, otherwise over 0.1 seconds.
                OnPhotonJoinRoomFailedPrivateLeanTweenID = LeanTween.delayedCall(3.0f, () =>
                {
                    if (MultiJoiningButtonPanel.Get().GetState() == MultiJoiningButtonPanel.MenuState.JOINONLINE)
                    {
                        if (GameSettings.Instance.OnlineMultiPlayerGameType == GameSettings.EOnlineMultiPlayerGameType.PRIVATE)
                        {
                            if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM)
                            {
                                LeanTween.moveLocalY(MultiJoiningButtonPanel.Get().Hands.gameObject, MultiJoiningButtonPanel.Get().Buttons[3].gameObject.transform.localPosition.y - 10.0f, (MultiJoiningButtonPanel.Get().Hands.IsShowed ? 0.1f : 0.0f));
                                MultiJoiningButtonPanel.Get().OnClick(3);
                            }
                        }
                    }
                }).id;
            }
        }
    }

    /// <summary>
    /// cause[0] holds the error code and cause[1] the message that is logged. The type check keeps
    /// the short cast from throwing when the code has another type. Unhandled codes, including
    /// every public-mode failure, show the join-failed message and schedule a retry when the panel
    /// exists.
    /// </summary>
    void OnPhotonJoinRoomFailed(object[] cause)
    {
        Debug.LogError("OnPhotonJoinRoomFailed. " + cause[1]);

        bool IsHandledError = false;
        if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM)
        {
            if (cause[0].GetType() == typeof(short))
            {
                // If private room is closed
                if ((short)cause[0] == 32765 || (short)cause[0] == 32764)
                {
                    IsHandledError = true;
                    OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
                }
            }
        }

        if (!IsHandledError)
        {
            if (MultiJoiningButtonPanel.Get())
            {
                MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOIN_ROOM_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
                PrepareRepeatLastOperation();
            }
        }
    }

    /// <summary>
    /// Unlike the join-failure path, everything here requires the panel. Without it the failure is
    /// only logged and no retry is scheduled. Both handled private codes end in ROOM_CLOSED, which
    /// shows the password-taken message.
    /// </summary>
    void OnPhotonCreateRoomFailed(object[] cause)
    {
        Debug.LogError("OnPhotonCreateRoomFailed");

        if (MultiJoiningButtonPanel.Get())
        {
            bool IsHandledError = false;

            if (CurrentMode == NETMODE.CREATE_PRIVATE_ROOM || CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM)
            {
                if (cause[0].GetType() == typeof(short))
                {
                    // If private room already exsits
                    if ((short)cause[0] == 32766)
                    {
                        IsHandledError = true;
                        OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
                    }
                    // If private room is closed
                    else if ((short)cause[0] == 32765 || (short)cause[0] == 32764)
                    {
                        IsHandledError = true;
                        OnJoinPrivateRoomFailed(JoinFreeRoomResult.ROOM_CLOSED);
                    }
                }
            }

            if (!IsHandledError)
            {
                MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/CREATE_ROOM_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
                PrepareRepeatLastOperation();
            }
        }
    }

    /// <summary>
    /// Shows the connection-failed message and schedules the same delayed retry as the other
    /// failures.
    /// </summary>
    void OnConnectionFail(DisconnectCause cause)
    {
        Debug.LogError("OnConnectionFail casue: " + cause);

        if (MultiJoiningButtonPanel.Get())
        {
            MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/CONNECTION_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
            PrepareRepeatLastOperation();
        }
    }

    /// <summary>
    /// Same handling as OnConnectionFail, for a connection that never came up.
    /// </summary>
    void OnFailedToConnectToPhoton()
    {
        Debug.LogError("OnFailedToConnectToPhoton");

        if (MultiJoiningButtonPanel.Get())
        {
            MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/CONNECTION_FAILED") + " " + I2.Loc.ScriptLocalization.Get("OnlineMulti/RECONNECTING"));
            PrepareRepeatLastOperation();
        }
    }

    /// <summary>
    /// Clearing IsRoomList makes the next lobby session wait for a fresh room list.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");

        IsRoomList = false;

        // During a live game that is not already flagged, the disconnect counts as our own
        // abandonment, unless the opponent has already abandoned.
        if (SceneController.Instance && GameBaseController.Instance && !GameBaseController.Instance.IsDisconnected() && !GameBaseController.Instance.IsAbandoned() && GameBaseController.Instance.IsDuringGame())
        {
            if(!GameBaseController.Instance.IsOpponentAbandoned())
            {
                GameBaseController.Instance.OnAbandoned(true);
            }
        }
        else if (MultiJoiningButtonPanel.Get() && !MultiJoiningButtonPanel.Get().IsBack() && 
            MultiJoiningButtonPanel.Get().GetState() != MultiJoiningButtonPanel.MenuState.MULTIPRIVATE && 
            MultiJoiningButtonPanel.Get().GetState() != MultiJoiningButtonPanel.MenuState.LOADING && 
            TimeToRepeatLastOperation <= 0 && TimeSinceLastJoinRandomOrCustomRoom != -2 && CurrentMode != NETMODE.NONE)
        {
            // The checks above hold back this label when the menu is going back, when the menu is
            // in the private or loading state, when a retry countdown is running, during the
            // public fallback (-2), or after Disconnect has set the mode to NONE.
            MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/DISCONNECTED"));
        }
    }

    /// <summary>
    /// Guarded so the label is set only once, even if OnJoinedRoom reaches this more than once.
    /// </summary>
    void BeginWaitForOpponent()
    {
        if (!WaitForOpponent)
        {
            Debug.Log("BeginWaitForOpponent()");

            WaitForOpponent = true;

            if (MultiJoiningButtonPanel.Get())
            {
                MultiJoiningButtonPanel.Get().Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/WAITING_FOR_OPPONENT"));
            }
        }
    }

    /// <summary>
    /// Builds an open, visible two-player room. It adds a Password property only when private, and
    /// otherwise carries the same matchmaking properties that players advertise.
    /// </summary>
    RoomOptions PrepareRoomOptions(bool isPublic = true)
    {
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = true;
        roomOptions.isOpen = true;
        roomOptions.maxPlayers = 2;
        roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();

        if (!isPublic)
        {
            roomOptions.customRoomProperties.Add("Password", PrivatePassword);
        }
        roomOptions.customRoomProperties.Add("ProposedCharacter", GameSettings.Instance.GetMyNetGentelmanId(true));
        roomOptions.customRoomProperties.Add("ProposedCustomCharacter", GameSettings.Instance.GetMyCustomNetGentelmanId());
        roomOptions.customRoomProperties.Add("ProposedScene", GameSettings.Instance.NetMySceneId);
        roomOptions.customRoomProperties.Add("NewGrammarIteration", GameSettings.Instance.NewGrammarIteration);

        roomOptions.customRoomProperties.Add("Platform", Application.platform.ToString());
        roomOptions.customRoomProperties.Add("MatchVer", GameSettings.Instance.CurrentMatchVer);
        // The server timestamp as a string. UpdateAvailableRooms parses it with int.Parse to sort
        // rooms oldest first.
        roomOptions.customRoomProperties.Add("CreationTime", PhotonNetwork.ServerTimestamp.ToString());

        if (GameState.Instance.SteamEnabled)
        {
            // Item ids are joined with commas and no trailing separator; for example, ids 5, 7 and
            // 9 become "5,7,9". An empty collection gives an empty string.
            string OwnedSteamWorkshopItems = string.Empty;
            foreach (var WorkshopItemID in OSSteamController.OwnedSteamWorkshopItemIDs)
            {
                if (OwnedSteamWorkshopItems != string.Empty)
                {
                    OwnedSteamWorkshopItems += ",";
                }
                OwnedSteamWorkshopItems += WorkshopItemID;
            }
            roomOptions.customRoomProperties.Add("OwnedSteamWorkshopItems", OwnedSteamWorkshopItems);

            string UsedSteamWorkshopItems = string.Empty;
            foreach (var WorkshopItemID in OSSteamController.UsedSteamWorkshopItemIDs)
            {
                if (UsedSteamWorkshopItems != string.Empty)
                {
                    UsedSteamWorkshopItems += ",";
                }
                UsedSteamWorkshopItems += WorkshopItemID;
            }
            roomOptions.customRoomProperties.Add("UsedSteamWorkshopItems", UsedSteamWorkshopItems);
        }

        // NextSceneName and NewGrammarIteration are left out of the lobby lists below. The joining
        // player reads them only after entering, in PrepareJoinAndGoToNextScene.
        roomOptions.customRoomProperties.Add("NextSceneName", NextSceneName);


        // isVisible is set to true above, so this branch always runs. Only keys listed here appear
        // in GetRoomList results, and TryJoinFreeRoom and the sort read Password, ProposedScene,
        // ProposedCharacter, MatchVer and CreationTime from that list.
        if (roomOptions.isVisible)
        {
            if (GameState.Instance.SteamEnabled)
            {
                roomOptions.customRoomPropertiesForLobby = new string[] { "Password", "ProposedCharacter", "ProposedCustomCharacter", "ProposedScene", "Platform", "MatchVer", "CreationTime", "OwnedSteamWorkshopItems", "UsedSteamWorkshopItems" };
            }
            else
            {
                roomOptions.customRoomPropertiesForLobby = new string[] { "Password", "ProposedCharacter", "ProposedCustomCharacter", "ProposedScene", "Platform", "MatchVer", "CreationTime" };
            }
        }

        return roomOptions;
    }

    /// <summary>
    /// Creating modes always wait. In the join-or-create modes, two players means we entered
    /// someone else's room and can start at once; one player means we are alone in the room and
    /// must wait.
    /// </summary>
    void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom with CurrentMode: " + CurrentMode);

        switch (CurrentMode)
        {
            case NETMODE.CREATE_PUBLIC_ROOM:
                BeginWaitForOpponent();
                break;
            case NETMODE.CREATE_PRIVATE_ROOM:
                BeginWaitForOpponent();
                break;
            case NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM:
                if (PhotonNetwork.room.playerCount == 2)
                {
                    PrepareJoinAndGoToNextScene();
                }
                else
                {
                    BeginWaitForOpponent();
                }
                break;
            case NETMODE.JOIN_OR_CREATE_CUSTOM_PUBLIC_ROOM:
                Debug.Log("PhotonNetwork.room.playerCount " + PhotonNetwork.room.playerCount);
                if (PhotonNetwork.room.playerCount == 2)
                {
                    PrepareJoinAndGoToNextScene();
                }
                else
                {
                    BeginWaitForOpponent();
                }
                break;
        }

        // Stops the join window so Update no longer searches while we are in a room.
        TimeSinceLastJoinRandomOrCustomRoom = -1;
    }

    /// <summary>
    /// Closing and hiding the room keeps it out of other players' searches, which skip closed
    /// rooms. The room creator's properties override our opponent settings, and its NextSceneName
    /// replaces ours, so both players load the same scene.
    /// </summary>
    void PrepareJoinAndGoToNextScene()
    {
        Debug.Log("PrepareJoinAndGoToNextScene()");

        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;

        GameSettings.Instance.SetOpponentNetGentelmanId((string)PhotonNetwork.room.customProperties["ProposedCharacter"], (string)PhotonNetwork.room.customProperties["ProposedCustomCharacter"]);
        GameSettings.Instance.NetOpponentSceneId = (string)PhotonNetwork.room.customProperties["ProposedScene"];
        GameSettings.Instance.NetOpponentPlatform = (string)PhotonNetwork.room.customProperties["Platform"];
        GameSettings.Instance.NetOpponentMatchVer = (string)PhotonNetwork.room.customProperties["MatchVer"];
        GameSettings.Instance.NewGrammarIteration = (int)PhotonNetwork.room.customProperties["NewGrammarIteration"];

        NextSceneName = (string)PhotonNetwork.room.customProperties["NextSceneName"];

        GoToNextScene();
    }

    /// <summary>
    /// The first list after entering the lobby runs a private lookup deferred by OnJoinedLobby. It
    /// does so only while that mode is still active, the client is connected, and it is not already
    /// in a room with two players.
    /// </summary>
    void OnReceivedRoomListUpdate()
    {
        Debug.Log("OnReceivedRoomListUpdate");
        IsRoomList = true;

        if(ShouldJoinOrCreatePrivateRoom)
        {
            ShouldJoinOrCreatePrivateRoom = false;

            if (CurrentMode == NETMODE.JOIN_OR_CREATE_PRIVATE_ROOM && PhotonNetwork.connected)
            {
                if (PhotonNetwork.room == null || PhotonNetwork.room.playerCount < 2)
                {
                    OnJoinOrCreatePrivateRoom();
                }
            }
        }
    }

    /// <summary>
    /// True only with a live connection and a room holding at least two players.
    /// </summary>
    public static bool IsConnectedInRoomAndTwoPlayers()
    {
        return PhotonNetwork.connected && PhotonNetwork.room != null && PhotonNetwork.room.playerCount >= 2;

    }

    /// <summary>
    /// Full reset: with the mode at NONE, PrepareRepeatLastOperation and OnDisconnectedFromPhoton
    /// ignore the callbacks this disconnect triggers. Zeroing the countdown also stops any pending
    /// retry.
    /// </summary>
    public void Disconnect()
    {
        Debug.Log("OSNetController Disconnect");

        PhotonNetwork.Disconnect();

        TimeToRepeatLastOperation = 0;
        CurrentMode = NETMODE.NONE;
        LastMode = NETMODE.NONE;
        TimeSinceCreatePublicRoom = -1;

        if (LastReconnectLeanTweanId >= 0)
        {
            LeanTween.cancel(LastReconnectLeanTweanId);
            LastReconnectLeanTweanId = -1;
        }

        WaitForOpponent = false;
        TimeSinceLastJoinRandomOrCustomRoom = -1;

        IsRoomList = false;
        ShouldJoinOrCreatePrivateRoom = false;
    }

    /// <summary>
    /// Keeps CurrentMode, NextSceneName and the password, and leaves any retry countdown running,
    /// so a later TryRepeatLastOperation can repeat the same request.
    /// </summary>
    public void DisconnectWithoutClearMode()
    {
        PhotonNetwork.Disconnect();

        WaitForOpponent = false;
        TimeSinceLastJoinRandomOrCustomRoom = -1;
    }

    /// <summary>
    /// Lazily finds the object named OSMAINNET, or instantiates it from Resources and marks it
    /// persistent, then caches its OSNetController. Later calls return the cached instance without
    /// searching.
    /// </summary>
    public static OSNetController Get()
    {
        if (Instance == null)
        {
            GameObject osMainNetObj = GameObject.Find("OSMAINNET");
            if (!osMainNetObj)
            {
                osMainNetObj = Instantiate(Resources.Load("OSMAINNET"), Vector3.zero, Quaternion.identity) as GameObject;
                osMainNetObj.name = "OSMAINNET";
                DontDestroyOnLoad(osMainNetObj);
            }
            if (osMainNetObj)
            {
                Instance = osMainNetObj.GetComponent<OSNetController>();
            }
            DontDestroyOnLoad(Instance);
        }

        return Instance;
    }
}
