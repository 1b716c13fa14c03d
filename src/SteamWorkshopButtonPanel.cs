/*
 * A five-button Steam Workshop menu that moves between submenus through a static MenuState. A
 * click in OnClick only picks the next State. SwitchState then drops the buttons, and after 0.65 s
 * OnFallDownFinished either loads another scene or calls RiseUp. RiseUp relabels the buttons for
 * the new State, raises them, and after 0.75 s OnRiseUpFinished accepts clicks again. Because
 * State is static, it survives scene loads, so the menu reopens in the State left there before a
 * load.
 */
using Steamworks;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.EventSystems;

public class SteamWorkshopButtonPanel : VerticalButtonPanel
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no panel exists.
    /// </summary>
    public static SteamWorkshopButtonPanel SteamWorkshopButtonPanelInstance;
    public MainMenuLabel Label;
    public MenuLayout MyMenuLayout;
    public RectTransform Logo;
    private float FirstPositionY;
    private float OffsetY = 450f;
    /// <summary>
    /// Static so that returning from the editor or selection scenes shows the submenu stored before
    /// the load. The back-to-main-menu path resets it to WORKSHOP_STARTED so the next visit starts
    /// at the top.
    /// </summary>
    private static MenuState State;
    /// <summary>
    /// Set only when Back is clicked in the top menu. It makes SwitchState lift the logo away and
    /// lets OnFallDownFinished load the main menu scene.
    /// </summary>
    private bool Back;
    /// <summary>
    /// Indices 0 to 4. Index 4 is Back in every state, and index 0 is kept hidden by every state
    /// shown here.
    /// </summary>
    public MainMenuButton[] Buttons = new MainMenuButton[5];

    public static SteamWorkshopButtonPanel Get()
    {
        return SteamWorkshopButtonPanelInstance;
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
        // Clicks stay blocked and the hands stay still until the first RiseUp finishes. The label
        // container starts 100 units above its stored default, and Start tweens it back down.
        VerticalButtonPanel.Instance = this;
        GameState.Instance.Touch();
        SteamWorkshopButtonPanelInstance = this;
        GameSettings.Instance.GameType = GameSettings.EGameType.WORKSHOP;
        WorkshopController.LoadModWithID = string.Empty;
        MustacheController.Get();
        MainMenuMusic.Get();
        base.SelectedIndex = -1;
        base.IgnoreClick = true;
        base.DontMoveHands = true;
        this.Buttons[0].Index = 0;
        this.Buttons[1].Index = 1;
        this.Buttons[2].Index = 2;
        this.Buttons[3].Index = 3;
        this.Buttons[4].Index = 4;
        this.FirstPositionY = this.Buttons[0].gameObject.transform.localPosition.y;
        this.MyMenuLayout.DefaultLabelContainerAnchoredPosition = this.MyMenuLayout.LabelContainerRectTransform.anchoredPosition;
        this.MyMenuLayout.LabelContainerRectTransform.anchoredPosition = new Vector2(this.MyMenuLayout.LabelContainerRectTransform.anchoredPosition.x, this.MyMenuLayout.DefaultLabelContainerAnchoredPosition.y + 100f);
    }

    private void Start()
    {
        // While the loading screen is visible, the logo and label tweens are skipped. The camera
        // fades in, or, without a CameraController, the loading screen is told to prepare to hide.
        for (int i = 0; i < this.Buttons.Length; i++)
        {
            this.Buttons[i].SetupUnderCamera();
        }
        this.Label.SetupUnderCamera();
        this.Label.gameObject.SetActive(false);
        bool playEntryAnimation = true;
        CameraController cameraController = Camera.main.GetComponent<CameraController>();
        if (cameraController)
        {
            if (LoadingScreen.IsVisible)
            {
                cameraController.FadeIn(0f);
                playEntryAnimation = false;
            }
        }
        else if (LoadingScreen.IsVisible)
        {
            LoadingScreen.Instance.PrepareToHide();
            playEntryAnimation = false;
        }
        if (playEntryAnimation)
        {
            (this.Logo.transform as RectTransform).anchoredPosition = new Vector2(0f, 300f);
            // The 0.01 s delay runs the entry animation on a later frame rather than inside Start.
            // The logo, placed 300 units up, slides to 0 in 0.4 s while the buttons rise.
            LeanTween.delayedCall(0.01f, delegate ()
            {
                this.RiseUp();
                LeanTween.moveY(this.Logo, 0f, 0.4f);
                LeanTween.moveY(this.MyMenuLayout.LabelContainerRectTransform, this.MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.4f);
            });
        }
        // Starting layout for WORKSHOP_STARTED: button 0 is hidden and 1 to 4 are shown, matching
        // the top-menu branch of OnFallDownFinished.
        this.Buttons[0].gameObject.SetActive(false);
        this.Buttons[1].gameObject.SetActive(true);
        this.Buttons[2].gameObject.SetActive(true);
        this.Buttons[3].gameObject.SetActive(true);
        this.Buttons[4].gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        VerticalButtonPanel.Instance = null;
        SteamWorkshopButtonPanelInstance = null;
    }

    private void Update()
    {
        base.Update();
        // Escape or cancel acts like clicking Back, but only when no confirm box was just closed
        // and Back can be clicked. The hands jump to Back at once if hidden, or glide there in 0.1
        // s if shown.
        if (OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsCancel(-1, true))
        {
            if (!GameSettings.TryCloseConfirmBox())
            {
                if (this.Buttons[4].CanOnClick)
                {
                    LeanTween.moveLocalY(this.Hands.gameObject, this.Buttons[4].gameObject.transform.localPosition.y - 10f, (!this.Hands.IsShowed) ? 0f : 0.1f);
                    this.OnClick(4);
                    OSInputController.Instance.UpdateEscape(true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Re-enabling every button first matters because MANAGE_MY_MODS disables buttons 2 and 3 when
    /// there are no mods. Without the reset, those buttons would stay disabled in later submenus.
    /// States without a branch here keep the previous labels.
    /// </summary>
    private void SetButtonsTexts()
    {
        for (int i = 0; i < this.Buttons.Length; i++)
        {
            this.Buttons[i].SetInteractable(true);
        }
        MenuState state = State;
        if (state != MenuState.WORKSHOP_STARTED)
        {
            if (state != MenuState.MANAGE_MY_MODS)
            {
                if (state != MenuState.CREATE_NEW_MOD)
                {
                    // In the browse and legal states the label explains a Steam failure only when
                    // Steam is off or not initialized. Otherwise only the Back label is set.
                    if (state == MenuState.BROWSE_MY_MODS || state == MenuState.BROWSE_SUBSCRIBED_MODS || state == MenuState.BROWSE_WORKSHOP || state == MenuState.LEGAL_AGREEMENT)
                    {
                        if (!GameState.Instance.SteamEnabled || !SteamManager.Initialized)
                        {
                            this.Label.gameObject.SetActive(true);
                            this.Label.SetText(I2.Loc.ScriptLocalization.Get("SteamWorkshop/STEAM_INITIALIZE_PROBLEM"));
                        }
                        this.Buttons[4].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
                    }
                    else if (state == MenuState.NO_AVAILABLE_MODS)
                    {
                        this.Label.gameObject.SetActive(true);
                        this.Label.SetText("No available mods!");
                        this.Buttons[4].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
                    }
                }
                else
                {
                    this.MyMenuLayout.Setup("SteamWorkshop/MANAGE_MY_MODS", "MenuIcon_CreateMod", string.Empty);
                    this.Buttons[2].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/CHARACTER_SKIN"), GameSettings.Instance.GetIcon("MenuIcon_OnlineMulti"));
                    this.Buttons[3].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/CHARACTER_VOICE_OVER"), GameSettings.Instance.GetIcon("MenuIcon_OnlineMulti"));
                    this.Buttons[4].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
                }
            }
            else
            {
                this.MyMenuLayout.Setup("SteamWorkshop/MANAGE_MY_MODS", "MenuIcon_ManageMods", string.Empty);
                this.Buttons[1].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/CREATE_NEW_MOD"), GameSettings.Instance.GetIcon("MenuIcon_CreateMod"));
                this.Buttons[2].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/MY_UNPUBLISHED_MODS"), GameSettings.Instance.GetIcon("MenuIcon_EditMod"));
                // Each mod button is interactable only when at least one mod exists for its
                // source. For example, zero custom skins disables button 2 while subscribed mods
                // can still enable button 3.
                this.Buttons[2].SetInteractable(WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.EModSource.CUSTOM, WorkshopController.EModState.MAX_COUNT) > 0);
                this.Buttons[3].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/SUBSCRIBED_MODS"), GameSettings.Instance.GetIcon("MenuIcon_SubscribedMods"));
                this.Buttons[3].SetInteractable(WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.EModSource.STEAM, WorkshopController.EModState.MAX_COUNT) > 0);
                this.Buttons[4].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
                this.Buttons[3].gameObject.SetActive(true);
            }
        }
        else
        {
            this.MyMenuLayout.Setup("SteamWorkshop/MAIN_HEADER", "MenuIcon_Workshop", string.Empty);
            this.Buttons[1].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/MANAGE_MY_MODS"), GameSettings.Instance.GetIcon("MenuIcon_ManageMods"));
            this.Buttons[2].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/BROWSE_WORKSHOP"), GameSettings.Instance.GetIcon("MenuIcon_BrowseWorkshop"));
            this.Buttons[3].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("SteamWorkshop/LEGAL_AGREEMENT"), GameSettings.Instance.GetIcon("MenuIcon_LicenseAgreement"));
            this.Buttons[4].SetTextAndIcon(I2.Loc.ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
        }
    }

    /// <summary>
    /// Clicks are dropped during loading or a transition. IgnoreClick is set here and cleared only
    /// in OnRiseUpFinished, so a second click during the animation has no effect. Only the clicked
    /// button keeps its raycast target, and only if it is interactable.
    /// </summary>
    public override void OnClick(int index)
    {
        if (LoadingScreen.IsVisible)
        {
            return;
        }
        if (base.IgnoreClick)
        {
            return;
        }
        this.ClickedButton = this.Buttons[index];
        if (this.ClickedButton.interactable)
        {
            base.SetButtonsRaycastTarget(this.Buttons, false, this.ClickedButton);
        }
        base.IgnoreClick = true;
        base.DontMoveHands = true;
        this.Hands.Hit();
        // Only State changes here. Index-to-state pairs not listed leave State as it was, so the
        // following transition rebuilds the same menu.
        switch (State)
        {
            case MenuState.WORKSHOP_STARTED:
                switch (index)
                {
                    case 1:
                        State = MenuState.MANAGE_MY_MODS;
                        break;
                    case 2:
                        // With Steam available, the workshop opens in the overlay and State is
                        // unchanged, so the top menu comes back. Without Steam, BROWSE_WORKSHOP
                        // shows an explanation and a Back button.
                        if (GameState.Instance.SteamEnabled && SteamManager.Initialized)
                        {
                            SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/" + SteamUtils.GetAppID().m_AppId + "/workshop/");
                            LeanTween.delayedCall(OSSteamController.TimeToOpenWebPage, () => 
                            {
                                if (OSSteamController.WasOverlayEnabled)
                                {
                                    OSSteamController.WasOverlayEnabled = false;
                                }
                                else if (!SteamUtils.IsOverlayEnabled())
                                {
                                    Process.Start("steam://url/SteamWorkshopPage/" + SteamUtils.GetAppID().m_AppId);
                                }
                            });
                        }
                        else
                        {
                            State = MenuState.BROWSE_WORKSHOP;
                        }
                        break;
                    case 3:
                        // The legal agreement follows the same pattern as the workshop page:
                        // overlay when Steam works, otherwise the LEGAL_AGREEMENT state with only
                        // Back shown.
                        if (GameState.Instance.SteamEnabled && SteamManager.Initialized)
                        {
                            SteamFriends.ActivateGameOverlayToWebPage(OSSteamController.WorkshopLegalAgreementURL);
                        }
                        else
                        {
                            State = MenuState.LEGAL_AGREEMENT;
                        }
                        break;
                    case 4:
                        State = MenuState.BACK_TO_MAIN_MENU;
                        this.Back = true;
                        break;
                }
                break;
            case MenuState.MANAGE_MY_MODS:
                switch (index)
                {
                    case 1:
                        State = MenuState.CREATE_NEW_MOD;
                        break;
                    case 2:
                        State = MenuState.BROWSE_MY_MODS;
                        break;
                    case 3:
                        State = MenuState.BROWSE_SUBSCRIBED_MODS;
                        break;
                    case 4:
                        State = MenuState.WORKSHOP_STARTED;
                        break;
                }
                break;
            case MenuState.CREATE_NEW_MOD:
                switch (index)
                {
                    // Button 2 loads the editor straight from the click, with no fall-down.
                    // Setting the mod type to CHARACTER_SKIN is skipped when no WorkshopController
                    // instance exists.
                    case 2:
                        if (WorkshopController.Instance)
                        {
                            WorkshopController.Instance.CurrentModType = WorkshopController.EModType.CHARACTER_SKIN;
                        }
                        // Coming back from the editor opens the manage menu, as after the fall-down.
                        State = MenuState.MANAGE_MY_MODS;
                        WorkshopController.PreviousSceneNameID = "workshop_main_menu";
                        GameSettings.Instance.LoadScene("workshop_editor", true);
                        break;
                    case 4:
                        State = MenuState.WORKSHOP_STARTED;
                        break;
                }
                break;
            // Back from the no-mods message returns to the manage menu, not the top menu, because
            // that message is reached from its browse buttons.
            case MenuState.NO_AVAILABLE_MODS:
                if (index == 4)
                {
                    State = MenuState.MANAGE_MY_MODS;
                }
                break;
            case MenuState.PUBLISH_MOD:
                if (index == 4)
                {
                    State = MenuState.WORKSHOP_STARTED;
                }
                break;
            case MenuState.BROWSE_WORKSHOP:
                if (index == 4)
                {
                    State = MenuState.WORKSHOP_STARTED;
                }
                break;
            case MenuState.LEGAL_AGREEMENT:
                if (index == 4)
                {
                    State = MenuState.WORKSHOP_STARTED;
                }
                break;
        }
    }

    /// <summary>
    /// Runs 0.65 s after SwitchState, once the buttons have fallen. It acts on the State chosen by
    /// the click: load a scene, or rebuild and raise buttons. The label container returns to its
    /// default height unless the menu is being left.
    /// </summary>
    private void OnFallDownFinished()
    {
        if (State != MenuState.BACK_TO_MAIN_MENU)
        {
            LeanTween.moveY(this.MyMenuLayout.LabelContainerRectTransform, this.MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.4f);
        }
        this.Label.gameObject.SetActive(false);
        // Both Back and BACK_TO_MAIN_MENU are checked before leaving. State is reset to
        // WORKSHOP_STARTED and PreviousSceneNameID is cleared, so a later visit does not reopen a
        // submenu.
        if (this.Back && State == MenuState.BACK_TO_MAIN_MENU)
        {
            State = MenuState.WORKSHOP_STARTED;
            WorkshopController.PreviousSceneNameID = string.Empty;
            GameSettings.Instance.StartWithFadeIn = false;
            GameSettings.Instance.GameType = GameSettings.EGameType.WORKSHOP;
            GameSettings.Instance.LoadScene("menu", false);
            return;
        }
        if (State == MenuState.WORKSHOP_STARTED)
        {
            this.Buttons[0].gameObject.SetActive(false);
            this.Buttons[1].gameObject.SetActive(true);
            this.Buttons[2].gameObject.SetActive(true);
            this.Buttons[3].gameObject.SetActive(true);
            this.Buttons[4].gameObject.SetActive(true);
            this.RiseUp();
            return;
        }
        if (State == MenuState.MANAGE_MY_MODS)
        {
            this.Buttons[0].gameObject.SetActive(false);
            this.Buttons[1].gameObject.SetActive(true);
            this.Buttons[2].gameObject.SetActive(true);
            this.Buttons[3].gameObject.SetActive(true);
            this.Buttons[4].gameObject.SetActive(true);
            this.RiseUp();
            return;
        }
        // Entering CREATE_NEW_MOD goes straight to the editor. State is stored as MANAGE_MY_MODS
        // first, so the menu that comes back after the editor is the manage menu.
        if (State == MenuState.CREATE_NEW_MOD)
        {
            State = MenuState.MANAGE_MY_MODS;
            GameSettings.Instance.StartWithFadeIn = false;
            WorkshopController.PreviousSceneNameID = "workshop_main_menu";
            GameSettings.Instance.LoadScene("workshop_editor", true);
            return;
        }
        // Custom mods are reloaded before counting, so the count reflects the current files. With
        // at least one mod, State becomes MANAGE_MY_MODS and the selection scene loads. With none,
        // the mods are reloaded with EModSource.MAX_COUNT and a second fall-down leads to the
        // NO_AVAILABLE_MODS branch.
        if (State == MenuState.BROWSE_MY_MODS)
        {
            WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.CUSTOM, false);
            if (WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT) > 0)
            {
                State = MenuState.MANAGE_MY_MODS;
                GameSettings.Instance.StartWithFadeIn = false;
                GameSettings.Instance.LoadScene("workshop_selection", true);
                return;
            }
            WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.MAX_COUNT, false);
            this.SwitchState(MenuState.NO_AVAILABLE_MODS, null);
            return;
        }
        else if (State == MenuState.BROWSE_SUBSCRIBED_MODS)
        {
            // State is set to the manage menu before the count, so after the selection scene the
            // manage menu reappears. With no subscribed mods, SwitchState replaces it with
            // NO_AVAILABLE_MODS.
            State = MenuState.MANAGE_MY_MODS;
            WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.STEAM, false);
            if (WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT) > 0)
            {
                GameSettings.Instance.StartWithFadeIn = false;
                GameSettings.Instance.LoadScene("workshop_selection", false);
                return;
            }
            WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.MAX_COUNT, false);
            this.SwitchState(MenuState.NO_AVAILABLE_MODS, null);
            return;
        }
        else if (State == MenuState.NO_AVAILABLE_MODS)
        {
            // Only Back and the label are raised. SetButtonsTexts, called from RiseUp, fills in
            // the label text for this state.
            this.Buttons[0].gameObject.SetActive(false);
            this.Buttons[1].gameObject.SetActive(false);
            this.Buttons[2].gameObject.SetActive(false);
            this.Buttons[3].gameObject.SetActive(false);
            this.Buttons[4].gameObject.SetActive(true);
            this.Label.gameObject.SetActive(true);
            this.RiseUp();
            return;
        }
        else if (State == MenuState.LEGAL_AGREEMENT)
        {
            this.Buttons[0].gameObject.SetActive(false);
            this.Buttons[1].gameObject.SetActive(false);
            this.Buttons[2].gameObject.SetActive(false);
            this.Buttons[3].gameObject.SetActive(false);
            this.Buttons[4].gameObject.SetActive(true);
            this.Label.gameObject.SetActive(true);
            this.Label.SetText(I2.Loc.ScriptLocalization.Get("OnlineMulti/JOINING_TO_GAME"));
            this.RiseUp();
            return;
        }
        else
        {
            // Fallback for states without their own branch, such as BROWSE_WORKSHOP and
            // PUBLISH_MOD: only Back is raised. Any label shown is decided in SetButtonsTexts.
            this.Buttons[0].gameObject.SetActive(false);
            this.Buttons[1].gameObject.SetActive(false);
            this.Buttons[2].gameObject.SetActive(false);
            this.Buttons[3].gameObject.SetActive(false);
            this.Buttons[4].gameObject.SetActive(true);
            this.RiseUp();
            return;
        }
    }

    /// <summary>
    /// Clears the UI selection unless the EventSystem is in the middle of a selection, because
    /// SetSelectedGameObject is refused then. Labels are set before the animation starts.
    /// </summary>
    private void RiseUp()
    {
        SoundManager.Instance.PlayMenuSound("SlideInBig");
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        base.SelectedIndex = -1;
        this.SetButtonsTexts();
        if (this.Label.gameObject.activeInHierarchy)
        {
            this.Label.GetUp(0f);
        }
        // Staggered rise from top to bottom: buttons 0 to 4 start 0.1 s apart, so Back starts at
        // 0.4 s. The 0.75 s callback comes after the last button has started.
        this.Buttons[0].GetUp(0f);
        this.Buttons[1].GetUp(0.1f);
        this.Buttons[2].GetUp(0.2f);
        this.Buttons[3].GetUp(0.3f);
        this.Buttons[4].GetUp(0.4f);
        LeanTween.delayedCall(0.75f, this.OnRiseUpFinished);
    }

    /// <summary>
    /// A button may have been selected during the rise while DontMoveHands was true. In that case
    /// the hands go to it now, 10 units below its local y.
    /// </summary>
    private void OnRiseUpFinished()
    {
        base.IgnoreClick = false;
        base.DontMoveHands = false;
        base.SetButtonsRaycastTarget(this.Buttons, true, null);
        if (base.SelectedIndex != -1)
        {
            LeanTween.moveLocalY(this.Hands.gameObject, this.Buttons[base.SelectedIndex].gameObject.transform.localPosition.y - 10f, 0.1f);
            this.Hands.Show(this.Buttons[base.SelectedIndex].gameObject);
        }
    }

    /// <summary>
    /// Acts only when the index changes, so repeated events for the same button do nothing.
    /// fromSelect means the EventSystem already selected the button, so it is not selected again
    /// here. During transitions DontMoveHands keeps the hands still, but SelectedIndex is still
    /// recorded.
    /// </summary>
    public override void OnSelect(int index, bool fromSelect = false)
    {
        if (LoadingScreen.IsVisible)
        {
            return;
        }
        if (index != base.SelectedIndex)
        {
            base.SelectedIndex = index;
            if (!fromSelect)
            {
                EventSystem.current.SetSelectedGameObject(this.Buttons[index].gameObject);
            }
            if (!base.DontMoveHands && MainMenuHands.Instance)
            {
                MainMenuHands.Instance.Show(this.Buttons[index].gameObject);
                LeanTween.moveLocalY(this.Hands.gameObject, this.Buttons[index].gameObject.transform.localPosition.y - 10f, 0.1f);
            }
        }
    }

    /// <summary>
    /// Resets SelectedIndex to -1 so that OnRiseUpFinished and OnSelect treat the next selection as
    /// new.
    /// </summary>
    public override void OnDeselect(int index)
    {
        if (LoadingScreen.IsVisible)
        {
            return;
        }
        if (!base.DontMoveHands && MainMenuHands.Instance)
        {
            MainMenuHands.Instance.Hide();
        }
        base.SelectedIndex = -1;
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Replays the transition for the State chosen in OnClick and shrinks the clicked button. It
    /// does nothing while the loading screen is visible.
    /// </summary>
    public override void OnHit()
    {
        if (LoadingScreen.IsVisible)
        {
            return;
        }
        this.SwitchState(State, this.ClickedButton);
    }

    /// <summary>
    /// Assigns newState to the static State. It is also called directly with null to show
    /// NO_AVAILABLE_MODS without shrinking any button.
    /// </summary>
    public void SwitchState(MenuState newState, MainMenuButton clickedButton = null)
    {
        if (State != newState)
        {
            State = newState;
        }
        if (clickedButton)
        {
            clickedButton.Shrink();
        }
        // Falls in reverse order from the rise: Back at 0 s up to button 0 at 0.4 s.
        // OnFallDownFinished follows at 0.65 s.
        this.Buttons[4].FallDown(0f);
        this.Buttons[3].FallDown(0.1f);
        this.Buttons[2].FallDown(0.2f);
        this.Buttons[1].FallDown(0.3f);
        this.Buttons[0].FallDown(0.4f);
        if (this.Label.gameObject.activeInHierarchy)
        {
            this.Label.FallDown(0.3f);
        }
        // The logo is lifted to 300 only when the scene is being left (Back) or the editor opens.
        // For other submenus it stays in place.
        if (this.Back || State == MenuState.CREATE_NEW_MOD)
        {
            LeanTween.moveY(this.Logo, 300f, 0.5f);
        }
        // The label container moves 100 units above its default, the same offset Awake applies.
        // OnFallDownFinished brings it back unless the main menu is being loaded.
        LeanTween.moveY(this.MyMenuLayout.LabelContainerRectTransform, this.MyMenuLayout.DefaultLabelContainerAnchoredPosition.y + 100f, 0.4f);
        LeanTween.delayedCall(0.65f, this.OnFallDownFinished);
    }

    public override void OnHitFinished()
    {
        SoundManager.Instance.PlayMenuSound("FallDownBig");
        this.Hands.Hide();
    }

    /// <summary>
    /// Goes back to the top menu by raising the buttons directly, with no fall-down first.
    /// </summary>
    public void QuitNotConfirmed()
    {
        State = MenuState.WORKSHOP_STARTED;
        this.RiseUp();
    }

    /// <summary>
    /// WORKSHOP_STARTED is the top menu and the default value of the static State.
    /// BACK_TO_MAIN_MENU exists only between the Back click and the main menu scene load.
    /// </summary>
    public enum MenuState
    {
        WORKSHOP_STARTED,
        MANAGE_MY_MODS,
        CREATE_NEW_MOD,
        BROWSE_MY_MODS,
        BROWSE_SUBSCRIBED_MODS,
        NO_AVAILABLE_MODS,
        PUBLISH_MOD,
        BROWSE_WORKSHOP,
        LEGAL_AGREEMENT,
        BACK_TO_MAIN_MENU
    }
}
