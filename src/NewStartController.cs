/*
 * Runs the main menu scene: it sets up shared singletons, shows the menu buttons and records which
 * game mode the player picks. Quitting and starting the tutorial both begin a camera fade-out, and
 * OnFadedOut then either quits the application or loads the tutorial scene, depending on
 * GameState.KillingApp. The tutorial prompt either starts the tutorial or goes to the selection
 * scene, and both choices mark the prompt as shown and save. The static WasSplashScreen flag
 * decides whether Awake hides the splash animator and whether Start calls Ini itself.
 */
using UnityEngine;
using Google2u;

public class NewStartController : GameController
{
    public static NewStartController Instance;

    public RectTransform ConfirmBox;
    public RectTransform TutorialPromptBox;
    public Animator SplashScreenAnimator;
    public GameObject SplashScreenBackground;

    /// <summary>
    /// Static, so it keeps its value across scene loads. When it is true, the splash animation is
    /// hidden and Start initialises the menu at once.
    /// </summary>
    public static bool WasSplashScreen = false;
    public bool HideSplashScreenInEditor = false;
    
    private void Awake()
    {
        base.Awake();
        Instance = this;

        // The null check on the animator lets scenes without a splash screen reach this line
        // safely.
        if (WasSplashScreen && SplashScreenAnimator)
            SplashScreenAnimator.gameObject.SetActive(false);
    }

    private void Start()
    {
        MustacheController.Get();

        // Animator loading and the atlas backup are skipped entirely when no OSAnimationManager
        // exists.
        if (OSAnimationManager.Instance)
        {
            OSAnimationManager.Instance.LoadAllAnimators();
            GentelmenListManager.CreateAtlasBackup();
        }

        // When the flag is false, Start does not call Ini, so the button panel stays uninitialised
        // until Ini is called.
        if (WasSplashScreen)
            Ini();

        Input.multiTouchEnabled = false;
        OSInputController.Instance.WasOnClickBySubmit = true;
        GameState.Instance.RefreshAudioSettings(null);
        GameState.Instance.CheckParrotsAchievements();
    }

    public void Ini()
    {
        MainMenuMusic.Get();

        if (GameSettings.Instance.StartWithFadeIn)
        {
            // Progress is reset to 0 before fading in, so the fade starts from the beginning.
            CameraController.SetFadeInProgress(0, true);
            CameraController.FadeIn(0);
        }

        MainMenuButtonPanel.MainMenuButtonPanelInstance.Ini();
    }

    private void Update()
    {
        base.Update();
    }

    public void OnPlaySinglePlayer()
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("OnPlaySinglePlayer()");

        GameSettings.Instance.GameType = GameSettings.EGameType.SINGLE_PLAYER;
    }

    public void OnPlayLocalMultiPlayer()
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("OnPlayLocalMultiPlayer()");

        GameSettings.Instance.GameType = GameSettings.EGameType.LOCAL_MULTIPLAYER;
    }

    public void OnPlayMultiPlayer()
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("OnPlayMultiPlayer()");

        GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
    }

    public void OnStartWorkshop()
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("OnStartWorkshop()");
        
        GameSettings.Instance.GameType = GameSettings.EGameType.WORKSHOP;
    }
    
    public void Quit()
    {
        ConfirmBox.gameObject.SetActive(true);
    }

    public void OnConfirm()
    {
        // KillingApp is set before the fade-out starts, so OnFadedOut takes the quit branch
        // instead of the tutorial branch.
        LoadingScreen.Instance.ShowLoadingScreen = false;
        GameState.KillingApp = true;
        ScreenLocker.Instance.Show();
        CameraController.FadeOut(0);
    }

    public void OnNonConfirm()
    {
        ConfirmBox.gameObject.SetActive(false);
        ((MainMenuButtonPanel)VerticalButtonPanel.Instance).QuitNotConfirmed();
    }

    public override void OnFadedOut()
    {
		Debug.Log("NewStartController.OnFadedOut");

        base.OnFadedOut();

        Debug.Log("GameSettings.Instance.KillingApp: " + GameState.KillingApp);
        // The quit path also runs while a tutorial is selected, because it is checked first.
        if (GameState.KillingApp)
        {
            if (GameState.Instance.SteamEnabled && SteamManager.Initialized)
            {
                GameState.KillingAppBySteam = true;

                // Steam is shut down after 0.05 s, before Application.Quit runs after 0.1 s.
                LeanTween.delayedCall(0.05f, () =>
                {
                    SteamManager.Kill();
                });
            }

            LeanTween.delayedCall(0.1f, () =>
            {
                Debug.Log("Application.Quit()");
                Application.Quit();
            });
        }
        else
        {
            // When the fade-out is not a quit, a scene loads here only if a tutorial is selected.
            // The persistent mustache and music objects are destroyed before that scene loads.
            if (GameSettings.Instance.IsTutorial())
            {
                MustacheController.Get().Destroy();
                MainMenuMusic.Get().Destroy();

                GameState.Instance.Data.TutorialPrompted = true;
                GameState.Instance.Save();

                LoadingScreen.Instance.ShowLoadingScreen = true;

                // The Unity scene name comes from the SceneList row with TutorialSceneId.
                SceneListRow row = SceneList.Instance.GetRow(GameSettings.Instance.TutorialSceneId);
                GameSettings.Instance.LoadScene(row._UnitySceneName, true);
            }
        }
    }

    public override void OnFadedIn()
    {
        // The loading screen is turned back on after OnConfirm turned it off.
        LoadingScreen.Instance.ShowLoadingScreen = true;

        base.OnFadedIn();
    }

    public void ShowTutorialPrompt()
    {
        TutorialPromptBox.gameObject.SetActive(true);
    }

    public void OnTutorial()
    {
        GameState.Instance.Data.TutorialPrompted = true;
        GameState.Instance.Save();

        TutorialPromptBox.gameObject.SetActive(false);

        // Selects the basic tutorial. The fade-out that follows ends in OnFadedOut, which loads
        // the tutorial scene.
        PrepareTutorial(false);

        CameraController.FadeOut(0);
    }

    public void OnNonTutorial()
    {
        GameState.Instance.Data.TutorialPrompted = true;
        GameState.Instance.Save();

        TutorialPromptBox.gameObject.SetActive(false);

        // Mods are reloaded only when a workshop controller exists and is enabled.
        if (WorkshopController.InstanceAndEnabled)
        {
            WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.MAX_COUNT, true);
        }
        
        GameSettings.Instance.LoadScene("newselection", true);
    }

    public void PrepareTutorial(bool advanced)
    {
        // advanced picks TUTORIAL_ADVANCED; otherwise TUTORIAL.
        GameSettings.Instance.SinglePlayerGameType = advanced ? GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED : GameSettings.ESinglePlayerGameType.TUTORIAL;

        // Both players are set to the fixed tutorial gentleman ids, with an empty second argument.
        GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.TutorialGentelmanOneID, string.Empty);
        GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.TutorialGentelmanTwoID, string.Empty);

        GameSettings.Instance.StartWithFadeIn = true;
        LoadingScreen.Instance.ShowLoadingScreen = true;

        Instance.OnPlaySinglePlayer();
    }
}
