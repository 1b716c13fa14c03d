/*
 * Prepares an in-game scene. It creates the two gentlemen, loads their voice-over and atom data,
 * resets the per-game settings and starts the game controller that matches the game type.
 * LoadScene assigns roles, fills the Intro and Outro from JSON resources and tells any active
 * GameBaseController that the scene is loaded. In network games, a handshake over RPC runs first.
 * The master then builds its controller and sends its role mapping, and the other client only
 * loads the scene when that mapping arrives. Each frame, Update checks whether the network match
 * has ended and, if so, switches to the "winlose" scene.
 */
using Google2u;
using Ookii.Dialogs;
using Rewired;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class SceneController : MonoBehaviour {
    /// <summary>
    /// Set in Awake before anything else, because code reached from LoadScene reads SceneName
    /// through Instance rather than through this.
    /// </summary>
    private static SceneController _Instance;
    public static SceneController Instance {
        get {
            return _Instance;
        }
    }

    public string SceneName;
    public Intro Intro;
    public Tutorial Tutorial;
    public Fail Fail;
    public Outro Outro;
    public AudioSource InGameMusic;
    public PointsInflicted PointsPrefab;
    public AudioSource Audio;
    public AudioClip[] TestClips;
    /// <summary>
    /// Every entry is disabled at the end of Awake and is then driven through StartIndicators and
    /// SwitchIndicators.
    /// </summary>
    public Indicator[] Indicators;

    public Sprite FullCup;
    public Sprite EmptyCup;
    public GameObject MainCamera;

    /// <summary>
    /// Needs at least two slots in the inspector, because Awake overwrites index 0 and index 1 with
    /// newly created gentlemen.
    /// </summary>
    public PersonController[] Players;

    public SinglePlayerGameController SinglePlayerGameControllerPrefab;
    public MultiLocalGameController MultiLocalGameControllerPrefab;
    public MultiMasterGameController MultiMasterGameControllerPrefab;
    public MultiSlaveGameController MutliSlaveGameControllerPrefab;
    public TutorialGameController TutorialGameControllerPrefab;

    public PersonController GentelmanControllerPrefab;

    /// <summary>
    /// Maps role 0 and role 1 to a player index. It is rebuilt by ChooseRoles on the peer that
    /// picks roles, and by OnSceneRoles on the peer that receives them.
    /// </summary>
    public Dictionary<int, int> RoleIndexToPlayerIndex;

    /// <summary>
    /// Becomes true at the end of LoadScene and is not reset in this class.
    /// </summary>
    public bool SceneLoaded = false;

    private GameObject NetController;
    public PhotonView NetControllerPhotonView;
    /// <summary>
    /// True only on the master client, from Awake until its first handshake arrives. It stops a
    /// second handshake from creating another master controller.
    /// </summary>
    private bool WaitingForHandshake = false;
    private bool HandshakeSended = false;
    private bool HandshakeReceived = false;

    private bool IsQuitting = false;

    /// <summary>
    /// Both flags must be set, so this is true only once this peer has sent a handshake and has
    /// also received one.
    /// </summary>
    public bool AreTwoPlayersInGame() {
        return (HandshakeSended && HandshakeReceived);
    }

	// Use this for initialization
	void Awake () {
        Debug.Log("SceneController-Awake()");
        // Must come before LoadScene, because ChooseRoles and CheckPlayerIsSceneOwner look up the
        // scene row through Instance.SceneName.
        _Instance = this;

        // Comeback and atom singletons are only created for the old grammar iteration.
        if (GameSettings.Instance.NewGrammarIteration == NewGrammar.NEW_GRAMMAR_OLD){
            ComebackManager.CreateSingleton();
            NGAtomManager.CreateSingleton();
        }

        // NOTE: We must setup player's data before initiate the Multiplayer process (so the Role Chooser handles safely with both gentelmans)
        Players[0] = GentelmanManager.Instance.CreateGentelman( GameSettings.Instance.GetGentelmanOneId(false), GameSettings.Instance.GetGentelmanOneId(true), true );
        Players[1] = GentelmanManager.Instance.CreateGentelman(	GameSettings.Instance.GetGentelmanTwoId(false), GameSettings.Instance.GetGentelmanTwoId(true), false );

		// Loads general voice-over data for both gentlemen; the scene-specific voice-over is
		// loaded later in LoadScene.
		VOManager.Instance.Load (Players [0].VoiceOverID, Players[0].AlternativeVoiceOverID2Load);
		VOManager.Instance.Load (Players [1].VoiceOverID, Players[1].AlternativeVoiceOverID2Load);

		// Prepares the game before LoadScene calls AtomManager.Instance.LoadScene with this
		// scene's name.
		AtomManager.Instance.PrepareGame ();

        Audio = GetComponent<AudioSource>();

        // Resets the results and rematch flags, so that nothing from the previous game carries
        // into the win/lose screen.
        GameSettings.Instance.LastSceneWasInGame = true;
        GameSettings.Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;

        GameSettings.Instance.WinLoseRematchReceived = false;
        GameSettings.Instance.WinLoseRandomRematchReceived = false;

        // New Rematch Stuff:
        GameSettings.IsFreshRemoteOpponentState = false;

        GameSettings.Instance.FreshUnlockedComebacksInLastGame = 0;
        GameSettings.Instance.FreshFinishedConditionsInLastGame = 0;

        // Single-player and local games load the scene and choose roles right away. In network
        // games, only the master does that here.
        switch (GameSettings.Instance.GameType) {
            case GameSettings.EGameType.SINGLE_PLAYER:
                LoadScene();

                // The tutorial and a normal single-player game get the same setup and differ only
                // in which controller prefab is created.
                if( GameSettings.Instance.IsTutorial() ) {
                    TutorialGameController tutorial = Instantiate( TutorialGameControllerPrefab, Vector3.zero, Quaternion.identity ) as TutorialGameController;
                    tutorial.Players = Players;
                    tutorial.CameraController = MainCamera.GetComponent<CameraController>();
                    tutorial.DisableKeyboardNavigation();

                    tutorial.gameObject.SetActive( true );
                }
                else {
                    SinglePlayerGameController gameController = Instantiate( SinglePlayerGameControllerPrefab, Vector3.zero, Quaternion.identity ) as SinglePlayerGameController;
                    gameController.Players = Players;
                    gameController.CameraController = MainCamera.GetComponent<CameraController>();
                    gameController.DisableKeyboardNavigation();

                    gameController.gameObject.SetActive( true );
                }
                break;
            case GameSettings.EGameType.LOCAL_MULTIPLAYER:
            {
                LoadScene();
                MultiLocalGameController gameController = Instantiate( MultiLocalGameControllerPrefab, Vector3.zero, Quaternion.identity ) as MultiLocalGameController;
                gameController.Players = Players;
                gameController.CameraController = MainCamera.GetComponent<CameraController>();
                gameController.DisableKeyboardNavigation();
                gameController.gameObject.SetActive( true );
            }
                break;
            // The master loads the scene (choosing the roles) and then waits for the handshake.
            // The other client creates its slave controller now and only loads the scene when
            // OnSceneRoles arrives.
            case GameSettings.EGameType.MULTIPLAYER:
                NetController = GameSettings.Instance.GetNetController();
                NetControllerPhotonView = NetController.GetComponent<PhotonView>();
                if( PhotonNetwork.isMasterClient ) {
                    LoadScene();

                    WaitingForHandshake = true;

                    NetSendHandshake();
                    // Returning here means the master skips the indicator, snow-flake and hint
                    // steps below.
                    return;
                }
                else {
                    MultiSlaveGameController gameController = Instantiate( MutliSlaveGameControllerPrefab, Vector3.zero, Quaternion.identity ) as MultiSlaveGameController;
                    gameController.Players = Players;
                    gameController.CameraController = MainCamera.GetComponent<CameraController>();
                    gameController.DisableKeyboardNavigation();

                    gameController.gameObject.SetActive( true );

                    NetSendHandshake();
                }
                break;
            // Unknown game types get a single-player controller, but LoadScene is not called for
            // them.
            default:
            {
                SinglePlayerGameController gameController = Instantiate( SinglePlayerGameControllerPrefab, Vector3.zero, Quaternion.identity ) as SinglePlayerGameController;
                gameController.Players = Players;
                gameController.CameraController = MainCamera.GetComponent<CameraController>();
                gameController.DisableKeyboardNavigation();

                gameController.gameObject.SetActive( true );
            }
                break;
        }

        DisableIndicators( );

        // The snow-flake canvas is bound to the main camera so that it renders against the scene
        // view.
        if( GameSettings.Instance.SnowFlakesEnabled && GameSettings.Instance.SnowFlakesPrefab ) {
            GameObject flakes = Instantiate( GameSettings.Instance.SnowFlakesPrefab );
            if( flakes ) {
                Canvas flakesCanvas = flakes.GetComponent<Canvas>();
                if( flakesCanvas ) {
                    flakesCanvas.worldCamera = Camera.main;
                }
            }
        }

        // Clears any hint text left over from an earlier scene.
        GameSettings.Instance.CurrentHintString = string.Empty;
    }

    void Start(){
        // Ambience is chosen by SceneName and is stopped again in CloseScene.
        SoundManager.Instance.PlaySceneAmbience( SceneName );

        // Runs only if a game controller already exists at Start. The same call is also made when
        // a network handshake arrives.
        if( GameController.GCInstance ) {
            GameController.GCInstance.TryIncrementAbandoned();
        }
    }

    /// <summary>
    /// Lets OnDestroy tell a shutdown apart from a normal scene change.
    /// </summary>
    void OnApplicationQuit() {
        IsQuitting = true;
    }

    void OnDestroy () {
        if (!IsQuitting) {

            Debug.Log( "SceneController.UnloadAudioData..." );

            // When leaving the scene, this frees the sample data of every loaded clip that is not
            // marked to preload. Clips marked to preload keep their data. The step is skipped
            // while the application quits.
            AudioClip[] audioClips = Resources.FindObjectsOfTypeAll<AudioClip>( );
            if( audioClips != null ) {
                foreach( AudioClip clip in audioClips ) {
                    if( !clip.preloadAudioData ) {
                        clip.UnloadAudioData( );
                    }
                }
            }
        }
    }

	void Update () {

        // Cleared every frame, so the flag stays false as soon as this scene updates.
        GameSettings.Instance.DuringLoadingScene = false;
        // The check only runs in network games that have no GameController.GCInstance. The match
        // counts as ended if Photon is disconnected, has no room, or the room has fewer than 2
        // players. Any one of these marks the game as disconnected and closes the scene.
        if( GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && !GameController.GCInstance ) {
            if( PhotonNetwork.connected == false || ( PhotonNetwork.room == null || ( PhotonNetwork.room != null && PhotonNetwork.room.playerCount < 2 ) ) ) {
                GameSettings.Instance.WinLoseDisconnected = true;
                // The call repeats every frame for as long as the condition holds, until the scene
                // load takes over.
                CloseScene();
            }
        }
    }

    private void CloseScene()
    {
        SoundManager.Instance.StopSceneAmbience();

        // In network games, the win/lose type is updated and saved only once per controller. The
        // controller's flag is set after the update, so a later close skips it. Without a
        // controller, the update runs every time.
        if ((GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) ||
            (GameBaseController.Instance == null) || 
            (!GameBaseController.Instance.WasUpdateMultiplayerWinLoseType))
        {
            GameSettings.Instance.UpdateMultiplayerWinLoseType();
            
            if(GameBaseController.Instance != null)
            {
                GameBaseController.Instance.WasUpdateMultiplayerWinLoseType = true;
            }

            GameState.Instance.Save();
        }

        // Asks for a fade-in and then moves on to the "winlose" scene.
        GameSettings.Instance.StartWithFadeIn = true;
        GameSettings.Instance.LoadScene( "winlose", true );
    }

    /// <summary>
    /// Pass false when RoleIndexToPlayerIndex has already been filled, as OnSceneRoles does with
    /// roles from the master.
    /// </summary>
    private void LoadScene( bool chooseRoles = true ) {
		VOManager.Instance.LoadScene (Players [0].VoiceOverID, Players[0].AlternativeVoiceOverID2Load, SceneName);
		VOManager.Instance.LoadScene (Players [1].VoiceOverID, Players[1].AlternativeVoiceOverID2Load, SceneName);

        if( chooseRoles )
            ChooseRoles( );

        // Intro
        if( Intro != null ) {
            LoadIntro( );
        }
            
        // Outro
        if( Outro != null ) {
            Outro.Setup( );
                
            LoadOutro( 0 );
            LoadOutro( 1 );
        }

        // Relies on AtomManager.Instance.PrepareGame having run in Awake.
        AtomManager.Instance.LoadScene( SceneName );

        // The flag is set, and the controller notified, only after all scene data is loaded.
        SceneLoaded = true;

        if( GameBaseController.Instance != null ) {
            GameBaseController.Instance.OnSceneLoaded( );
        }
    }

    /// <summary>
    /// True if either player's gentleman is the one listed as the owner of this scene.
    /// </summary>
    public bool IsSceneOwnerInGame(){
        if( CheckPlayerIsSceneOwner( 0 ) || CheckPlayerIsSceneOwner( 1 ) )
            return true;

        return false;
    }

    public bool PlayerOneIsSceneOwner(){
        return CheckPlayerIsSceneOwner( 0 );
    }

    public bool PlayerTwoIsSceneOwner(){
        return CheckPlayerIsSceneOwner( 1 );
    }

    /// <summary>
    /// Indices outside 0..1 give false. Otherwise the player's BuiltInGentelmanID is compared with
    /// _OwnerGentelmanID from the SceneList row keyed by SceneName.
    /// </summary>
    public bool CheckPlayerIsSceneOwner( int playerIndex ){
        if( playerIndex < 0 || playerIndex > 1 )
            return false;
        else {
            return Players[playerIndex].BuiltInGentelmanID == Google2u.SceneList.Instance.GetRow( Instance.SceneName )._OwnerGentelmanID;
        }
    }

    /// <summary>
    /// Returns 1 for "TRUE", 0 for "FALSE" and -1 for any other value or an out-of-range index. The
    /// match is case-sensitive, so "true" gives -1. The row depends only on the scene; playerIndex
    /// is only range-checked.
    /// </summary>
    public int CheckSceneOwnerStartsIntro( int playerIndex ){
        if( playerIndex < 0 || playerIndex > 1 )
            return -1;
        else {
            Google2u.SceneListRow sceneRow = SceneList.Instance.GetRow( Instance.SceneName );
            if( sceneRow._OwnerStartsIntro == "TRUE" )
                return 1;
            else if( sceneRow._OwnerStartsIntro == "FALSE" ){
                return 0;
            }
            else
                return -1;
        }
    }

    /// <summary>
    /// If an owner plays, the method first tries the owner file. For SceneName "Park" that is
    /// "JSON/Scenes/Park/OwnerIntro/OwnerIntro", read from field "OwnerIntroRow". If that file is
    /// missing, owner is reset to empty, so the fallback "JSON/Scenes/Park/Intro/Intro" is read
    /// from field "IntroRow".
    /// </summary>
    private void LoadIntro( ) {
        if( Intro == null )
            return;

        if( GameSettings.Instance.ShowAtomsLogs )
            Debug.Log( "LoadIntro: " );

        TextAsset txt = null;
        string owner = string.Empty;
        string path = string.Empty;
        if( IsSceneOwnerInGame( ) ) {
            owner = "Owner";
            path = "JSON/Scenes/" + SceneName + "/" + owner + "Intro/" + owner + "Intro";
            txt = Resources.Load( path ) as TextAsset;
            if( !txt ){
                owner = string.Empty;
                if( GameSettings.Instance.ShowOtherLogs )
                    Debug.LogError( path + " doesn't exist!" );
            }
        }

        if( txt == null ) {
            txt = Resources.Load( "JSON/Scenes/" + SceneName + "/Intro/Intro" ) as TextAsset;
        }

        // The fallback resource has to exist; if neither file loads, txt is null here.
        JSONObject j = new JSONObject( txt.text );
        JSONObject introRows = j.GetField( owner + "IntroRow" );
        for( int i = 0; i < introRows.list.Count; i++ ) {
            JSONObject introRow = introRows.list[i];
            
            // Each row must provide an integer GentelmanIndex and the string fields Text and ID.
            // Sentences are added in file order.
            Sentence sentence = new Sentence( (int)introRow.GetField( "GentelmanIndex" ).i, introRow.GetField( "Text" ).str, introRow.GetField( "ID" ).str );
            Intro.AddSentence( sentence );
        }
    }

    /// <summary>
    /// Works like LoadIntro but for one outro. For index 1, the owner file is
    /// "OwnerOutro1/OwnerOutro1" with field "OwnerOutro1Row", and the fallback is "Outro1/Outro1"
    /// with field "Outro1Row".
    /// </summary>
    private void LoadOutro( int index ) {
        if( Outro == null )
            return;

        if( GameSettings.Instance.ShowAtomsLogs )
            print( "LoadOutro: " );

        TextAsset txt = null;
        string owner = string.Empty;
        string path = string.Empty;
        if( IsSceneOwnerInGame() ) {
            owner = "Owner";
            path = "JSON/Scenes/" + SceneName + "/" + owner + "Outro" + index + "/" + owner + "Outro" + index;
            txt = Resources.Load( path ) as TextAsset;
            if( !txt ) {
                owner = string.Empty;
                if( GameSettings.Instance.ShowOtherLogs )
                    Debug.LogError( path + " doesn't exist!" );
            }
        }

        if( txt == null ) {
            txt = Resources.Load( "JSON/Scenes/" + SceneName + "/Outro" + index + "/Outro" + index ) as TextAsset;
        }

        JSONObject j = new JSONObject( txt.text );
        JSONObject outroRows = j.GetField( owner + "Outro" + index + "Row");
        for( int i = 0; i < outroRows.list.Count; i++ ) {
            JSONObject outroRow = outroRows.list[i];
            
            Sentence sentence = new Sentence( (int)outroRow.GetField( "GentelmanIndex" ).i, outroRow.GetField( "Text" ).str, outroRow.GetField( "ID" ).str );
            Outro.AddSentence( index, sentence );
        }
    }

    /// <summary>
    /// In story mode with a set SingleStoryModeRole, that player takes role 0. For example, role 1
    /// gives role 0 → player 1 and role 1 → player 0.
    /// </summary>
    public void ChooseRoles() {
		RoleIndexToPlayerIndex = new Dictionary<int, int>();
		if ( GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER &&
             GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY &&
            GameSettings.Instance.SingleStoryModeRole != -1 ) {
            RoleIndexToPlayerIndex.Add( 0, GameSettings.Instance.SingleStoryModeRole );
            RoleIndexToPlayerIndex.Add( 1, ( GameSettings.Instance.SingleStoryModeRole + 1 ) % 2 );
        }
        else {
            bool p0IsSceneOwner = CheckPlayerIsSceneOwner( 0 );
            bool p1IsSceneOwner = CheckPlayerIsSceneOwner( 1 );

            int startIntro = -1;
            // When exactly one player owns the scene, startIntro becomes the player who starts the
            // intro. If player 0 owns it, "TRUE" gives 0 and "FALSE" gives 1. If player 1 owns it,
            // "TRUE" gives 1 and "FALSE" gives 0.
            if( p0IsSceneOwner && !p1IsSceneOwner ) {
                startIntro = CheckSceneOwnerStartsIntro( 0 );
                if( startIntro == 1)
                    startIntro = 0;
                else if( startIntro == 0)
                    startIntro = 1;
            }
            else if( p1IsSceneOwner && !p0IsSceneOwner ){
                startIntro = CheckSceneOwnerStartsIntro( 1 );
                if( startIntro == 1)
                    startIntro = 1;
                else if( startIntro == 0)
                    startIntro = 0;
            }

            // No single owner, or an unknown flag, picks at random. Range(0, 2) on ints gives 0 or
            // 1.
            if( startIntro < 0 )
                startIntro = UnityEngine.Random.Range(0, 2);

            RoleIndexToPlayerIndex.Add( 0, startIntro );
            // Role 1 always goes to the other player, (p + 1) % 2.
            RoleIndexToPlayerIndex.Add( 1, (RoleIndexToPlayerIndex[0] + 1) % 2 );
        }
	}

	/// <summary>
	/// Passes the round start on to every indicator.
	/// </summary>
	public void StartIndicators(int index) {
		for( int i = 0; i < Indicators.Length; i++) {
			Indicators[i].OnRoundBegin(index);
		}
	}
	public void SwitchIndicators() {
		for (int i = 0; i < Indicators.Length; i++) {
			Indicators [i].Switch ();
		}
	}
	public void DisableIndicators() {
		for( int i = 0; i < Indicators.Length; i++)
			Indicators[i].Disable();
	}

    /// <summary>
    /// Marks the handshake as sent. If OSNetViewController says the handshake is already in place,
    /// the receive side is handled at once instead of waiting for the remote RPC.
    /// </summary>
    private void NetSendHandshake() {
        NetControllerPhotonView.RPC( "OnHandshake", PhotonTargets.Others );
        HandshakeSended = true;
        if( OSNetViewController.Instance.CheckHandshake() ) {
            OnHandshake();
        }
    }

    [PunRPC]
    public void OnHandshake() {
        // A non-master client answers a received handshake with its own. The master acts only
        // while WaitingForHandshake is set: it creates its controller and sends the roles it chose
        // in Awake.
        HandshakeReceived = true;
        if( !PhotonNetwork.isMasterClient ) {
            NetSendHandshake();
        }
        else if( WaitingForHandshake ) {
            MultiMasterGameController gameController = Instantiate( MultiMasterGameControllerPrefab, Vector3.zero, Quaternion.identity) as MultiMasterGameController;
            gameController.Players = Players;
            gameController.CameraController = MainCamera.GetComponent<CameraController>();

            // Cleared before the roles are sent, so a repeated handshake cannot create a second
            // master controller.
            WaitingForHandshake = false;

            NetSendSceneRoles();
        }

        // Once the handshake has arrived, a controller may exist, so the abandon count is tried
        // here as well as in Start.
        if( GameController.GCInstance ) {
            GameController.GCInstance.TryIncrementAbandoned();
        }
    }

    private void NetSendSceneRoles() {
        // Requires both keys of RoleIndexToPlayerIndex. The master fills them in Awake, where
        // LoadScene calls ChooseRoles.
        NetControllerPhotonView.RPC( "OnSceneRoles", PhotonTargets.Others, RoleIndexToPlayerIndex[0], RoleIndexToPlayerIndex[1] );
    }

    [PunRPC]
    public void OnSceneRoles( int roleOnePlayerIndex, int roleTwoPlayerIndex ) {
        Debug.Log( "OnSceneRoles" );
        // Takes the master's mapping unchanged and loads the scene without choosing roles again,
        // so both peers agree on who starts.
        RoleIndexToPlayerIndex = new Dictionary<int, int>();
        RoleIndexToPlayerIndex.Add( 0, roleOnePlayerIndex );
        RoleIndexToPlayerIndex.Add( 1, roleTwoPlayerIndex );

        LoadScene( false );
    }

	/// <summary>
	/// Navigation is a struct, so it must be copied, changed and assigned back to take effect. A
	/// null button is ignored.
	/// </summary>
	void DisableButtonNavigation(Button button) {
		if (!button)
			return;

		Navigation n = button.navigation;
		n.mode = Navigation.Mode.None;
		button.navigation = n;
	}

	/// <summary>
	/// Connects one gentleman to the scene UI for its side ("Left" or "Right"). Each object is
	/// found by its full hierarchy path, and GameObject.Find only returns active objects. Each call
	/// adds new listeners and keeps the existing ones.
	/// </summary>
	public void SetupGentelman(PersonController gentelman, bool onLeft) {
		string side = onLeft ? "Left" : "Right";

        // Play Cards
        HandButton playCardButton = GameObject.Find("/InGameUI/" + side + "Cards/HandAndTea/Hand/Button1").GetComponent<HandButton>();
        // The lambda captures gentelman, so each hand button forwards its own slot (0 or 1) to
        // that gentleman.
        playCardButton.onClick.AddListener(() => { gentelman.OnHandButton(0); });
        gentelman.Hand[0] = playCardButton;
        DisableButtonNavigation(playCardButton);

        playCardButton = GameObject.Find("/InGameUI/" + side + "Cards/HandAndTea/Hand/Button2").GetComponent<HandButton>();
        playCardButton.onClick.AddListener(() => { gentelman.OnHandButton(1); });
        gentelman.Hand[1] = playCardButton;
        DisableButtonNavigation(playCardButton);

        // Tea
        GentelmanButton teaButton = GameObject.Find("/InGameUI/" + side + "Cards/HandAndTea/Tea").GetComponent<GentelmanButton>();
        teaButton.onClick.AddListener(() => { gentelman.OnDrinkTea(); });
        // Two listeners run in the order they were added: the drink action first, then the button
        // is marked as used.
        teaButton.onClick.AddListener(() => { teaButton.OnUsed(); });
        gentelman.CupButton = teaButton;
        DisableButtonNavigation(teaButton);

        // Cards Parent
        gentelman.CardsUI = GameObject.Find("/InGameUI/" + side + "Cards").GetComponent<CardsUI>();

        // Comeback Panel
        ComebackPanel comebackPanel = GameObject.Find("/InGameUI/" + side + "Cards/ComebackPanel").GetComponent<ComebackPanel>();
        comebackPanel.MainButton.onClick.AddListener( () => { gentelman.OnComeback(); } );
        comebackPanel.SetPlayerIndex( onLeft ? 0 : 1 );
        gentelman.MyComebackPanel = comebackPanel;

        // Pass Turn Button
        GentelmanButton passButton = gentelman.CardsUI.Pass.GetComponent<GentelmanButton>();
        // The pass button is taken from CardsUI, so gentelman.CardsUI must be assigned before this
        // line.
        passButton.onClick.AddListener( () => { gentelman.OnPassed( true ); } );
        passButton.onClick.AddListener( () => { passButton.OnUsed(); } );
        gentelman.Pass = passButton;
        DisableButtonNavigation(passButton);

        // Cup GFX
        gentelman.Cup = GameObject.Find("tea" + side + "GFX");

        gentelman.MyLogPanel = GameObject.Find("/InGameUI/" + side + "LogPanel").GetComponent<LogPanel>();
        gentelman.MyLogPanel.IsRightSide = !onLeft;
        
		gentelman.HPBarCanvasGroup = GameObject.Find("/InGameUI/HPBar" + side + "/HPBarCanvas").GetComponent<CanvasGroup>();
		gentelman.HPBar = GameObject.Find("/InGameUI/HPBar" + side + "/HPBarCanvas/HPBarBase").GetComponent<RectTransform>();
        gentelman.HPBarBonus = GameObject.Find("/InGameUI/HPBar" + side + "/HPBarCanvas/HPBarBonus").GetComponent<RectTransform>();
        gentelman.HPBarFixImage = GameObject.Find("/InGameUI/HPBar" + side + "/HPBarCanvas/HPBarFix").GetComponent<Image>();
        gentelman.HPBarBonusFixImage = GameObject.Find("/InGameUI/HPBar" + side + "/HPBarCanvas/HPBarBonusFix").GetComponent<Image>();
        // The marker is taken from the opposite side; for example, the left gentleman uses
        // "/InGameUI/HPBarRight/Marker".
        gentelman.HPDestMarker = GameObject.Find("/InGameUI/HPBar" + (!onLeft ? "Left" : "Right") + "/Marker");
        
        gentelman.GentelmanNameInputFieldUI = GameObject.Find("/InGameUI/HPBar" + side + "/NameInputField").GetComponent<InputField>();

        gentelman.SentenceUI = GameObject.Find("/InGameUI/SpeechBubbles/" + side).GetComponent<SentenceUI>();
		// Points also spawn from the opposite side's bubble notifier.
		gentelman.PointsSpawn = GameObject.Find("/InGameUI/SpeechBubbles/" + (!onLeft ? "Left" : "Right") + "/Notifier");

        gentelman.SideNotifierUI = GameObject.Find("/InGameUI/" + side + "SideNotifiers").GetComponent<SideNotifierUIController>();

		// The left side is index 0 and the right side is index 1, the same mapping given to the
		// comeback panel.
		gentelman.Index = onLeft ? 0 : 1;
        gentelman.FixHandTextsFlip();

        gentelman.transform.position = GameObject.Find( side + "GentelmanPosition" ).transform.position;

        // Game Pad UI Objects
        OSGamePadUIObjectController[] gamePadObjects = gentelman.CardsUI.GetComponentsInChildren<OSGamePadUIObjectController>( true );
        foreach( OSGamePadUIObjectController gamePadObject in gamePadObjects ) {
            gamePadObject.OnlyForPlayerIndex = onLeft ? 0 : 1;
        }
	}
}
