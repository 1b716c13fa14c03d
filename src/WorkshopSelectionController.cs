/*
 * Drives the workshop mod-selection screen as a small state machine over SelectionState,
 * coordinating the wheeler singleton, the menu label, two portraits and two bottom buttons. Awake
 * sets up the right button according to the visible mod source (unsubscribe for Steam, edit
 * otherwise) and parks the UI off-screen; Start and FadeIn slide it back in. Button clicks change
 * State first, and the button's later hit-finished callback hides the UI and may make the wheeler
 * fall. OnFallDownFinished and OnRiseUpFinished read State to decide whether to reshow the
 * wheeler, load the workshop main menu or open the editor. IgnoreHit and SelectInInfo carry a
 * click's intent over to that later hit-finished callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Steamworks;

public class WorkshopSelectionController : GameController
{
    /// <summary>
    /// Set in Awake to the latest instance; the button lambdas call through it rather than
    /// capturing this.
    /// </summary>
    public static WorkshopSelectionController Instance;
    public RectTransform SelectionBottomButtonLeft;
    public RectTransform SelectionBottomButtonRight;
    public RectTransform LeftPortrait;
    /// <summary>
    /// Captured in Awake before the portrait is moved off-screen, so FadeIn can slide it back to
    /// its designed spot.
    /// </summary>
    Vector2 DefaultLeftPortraitAnchoredPosition;
    public RectTransform RightPortrait;
    Vector2 DefaultRightPortraitAnchoredPosition;
    public Text LeftPortraitName;
    public Text RightPortraitName;
    public Image LeftPortraitImage;
    public Image RightPortraitImage;
    public MenuLayout MyMenuLayout;
    public WorkshopSelectionInfo Info;
    Vector2 DefaultInfoAnchoredPosition;
    public Sprite LockIcon;
    public Sprite[] Scenes;
    [HideInInspector]
    public bool IgnoreHit = false;
    /// <summary>
    /// True right after the info panel opens, and after an edit chosen while the panel was open;
    /// OnHitFinished then makes the wheeler fall, and IsInfo reports it.
    /// </summary>
    bool SelectInInfo = false;
    SelectionBottomButton ButtonLeft;
    SelectionBottomButton ButtonRight;
    public ConfirmBox UnsubscribeConfirmBox;
    public ConfirmBox UnsubscribeDisconnectedConfirmBox;
    public ConfirmBox IconsDescConfirmBox;
    /// <summary>
    /// SELECTIONSTARTED lasts until the first rise finishes, GENTELMAN is browsing, INFO_GENTELMAN
    /// has the info panel open, and EDIT_MOD or BACKTOMENU mean the screen is leaving for the
    /// editor or the workshop main menu.
    /// </summary>
    public enum SelectionState
    {
        BACKTOMENU,
        GENTELMAN,
        INFO_GENTELMAN,
        EDIT_MOD,
        SELECTIONSTARTED,
    }
    public SelectionState State = SelectionState.SELECTIONSTARTED;

    public SelectionBottomButton GetButtonRight()
    {
        return ButtonRight;
    }

    void Awake()
    {
        Instance = this;
        GameState.Instance.Touch();
        base.Awake();
        ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
        ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();
        VOManager.Instance.Touch();
        MustacheController.Get();
        MainMenuMusic.Get();
        // The header title and icon follow the visible mod source: NONE lists unpublished mods,
        // STEAM lists subscribed mods, and any other source manages the player's own mods.
        if (WorkshopController.Instance.VisibleModsBySource == WorkshopController.EModSource.NONE)
        {
            MyMenuLayout.Setup("SteamWorkshop/MY_UNPUBLISHED_MODS", "MenuIcon_EditMod");
        }
        else
        if (WorkshopController.Instance.VisibleModsBySource == WorkshopController.EModSource.STEAM)
        {
            MyMenuLayout.Setup("SteamWorkshop/SUBSCRIBED_MODS", "MenuIcon_SubscribedMods");
        }
        else
        {
            MyMenuLayout.Setup("SteamWorkshop/MANAGE_MY_MODS", "MenuIcon_ManageMods");
        }
        // The designed label position is stored before the label is pushed up to y=100; that is
        // the hidden spot FadeIn and OnFallDownFinished slide back from and HideUI slides to.
        MyMenuLayout.DefaultLabelContainerAnchoredPosition = MyMenuLayout.LabelContainerRectTransform.anchoredPosition;
        MyMenuLayout.LabelContainerRectTransform.anchoredPosition = new Vector2(MyMenuLayout.DefaultLabelContainerAnchoredPosition.x, 100);
        DefaultLeftPortraitAnchoredPosition = LeftPortrait.anchoredPosition;
        // Portraits start PortraitsOffset units outside their side; an offset of 500 puts the left
        // one at x=-500 and the right at x=500, the same spots HideUI sends them to.
        LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, DefaultLeftPortraitAnchoredPosition.y);
        DefaultRightPortraitAnchoredPosition = RightPortrait.anchoredPosition;
        RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, DefaultRightPortraitAnchoredPosition.y);
        // Bottom buttons start at y=-100, below view; OnRiseUpFinished raises them to 0 and
        // HideBottomButtons returns them.
        SelectionBottomButtonLeft.anchoredPosition = new Vector2(0, -100);
        SelectionBottomButtonRight.anchoredPosition = new Vector2(0, -100);
        // Remembered so ResetupInfo can keep the info panel's vertical position while moving it
        // sideways.
        DefaultInfoAnchoredPosition = (Info.transform as RectTransform).anchoredPosition;
        LeftPortraitName.text = string.Empty;
        RightPortraitName.text = string.Empty;
        // The left button is always Back; its hit-finished passes back=true, so the wheeler falls
        // whatever SelectInInfo holds.
        ButtonLeft.OnClickAction = () => { Instance.OnBack(); };
        ButtonLeft.OnHitFinishedAction = () => { Instance.OnHitFinished(true); };
        // For Steam subscriptions the right button unsubscribes instead of editing, and its
        // hit-finished does nothing; hiding happens from the confirm box's accept handler instead.
        if (WorkshopController.Instance.VisibleModsBySource == WorkshopController.EModSource.STEAM)
        {
            ButtonRight.OnHitFinishedAction = () => { };
            // Accepting first calls OnHitFinished(false) to retract the bottom buttons (and the UI
            // if State is already EDIT_MOD or BACKTOMENU), then unsubscribes, then closes the box.
            UnsubscribeConfirmBox.AcceptButton.onClick.AddListener(delegate
            {
                OnHitFinished(false);
                OnUnsubscribe();
                UnsubscribeConfirmBox.gameObject.SetActive(false);
            });
            UnsubscribeConfirmBox.DeclineButton.onClick.AddListener(delegate
            {
                UnsubscribeConfirmBox.gameObject.SetActive(false);
            });
            // The disconnected box only acknowledges the problem, so accepting just closes it.
            UnsubscribeDisconnectedConfirmBox.AcceptButton.onClick.AddListener(delegate
            {
                UnsubscribeDisconnectedConfirmBox.gameObject.SetActive(false);
            });
            I2.Loc.Localize loc = ButtonRight.GetLabel().GetComponent<I2.Loc.Localize>();
            loc.SetTerm("SteamWorkshop/UNSUBSCRIBE_MOD");
            ButtonRight.OnClickAction = () => { TryUnsubscribe(); };
        }
        else
        {
            // Any other source gets an Edit button: the click runs OnSelect and its hit-finished
            // runs OnHitFinished(false).
            I2.Loc.Localize loc = ButtonRight.GetLabel().GetComponent<I2.Loc.Localize>();
            loc.SetTerm("SteamWorkshop/EDIT_MOD");
            ButtonRight.OnClickAction = () => { Instance.OnSelect(); };
            ButtonRight.OnHitFinishedAction = () => { Instance.OnHitFinished(false); };
        }
        // Accepting marks the icon description as seen, while declining only closes it;
        // OnRiseUpFinished also sets the flag before showing the box.
        IconsDescConfirmBox.AcceptButton.onClick.AddListener(delegate
        {
            IconsDescConfirmBox.gameObject.SetActive(false);
            GameState.Instance.Data.WorkshopIconsDescPrompted = true;
        });
        IconsDescConfirmBox.DeclineButton.onClick.AddListener(delegate
        {
            IconsDescConfirmBox.gameObject.SetActive(false);
        });
        // Frame index 0 is the same frame OnFallDownFinished restores when browsing resumes.
        WorkshopSelectionFrame.Instance.SetFrameIndex(0);
        LoadingScreen.Instance.ShowLoadingScreen = true;
    }

    void Start()
    {
        LeanTween.delayedCall(0.01f, FadeIn);
        ResetupInfo();
        WorkshopSelectionWheeler.Instance.RiseUp();
    }

    void FadeIn()
    {
        // The label slides in over 0.25 s, and both portraits wait 0.25 s so they start as it
        // finishes.
        LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.25f);
        LeanTween.moveX(LeftPortrait, DefaultLeftPortraitAnchoredPosition.x, 0.25f).setDelay(0.25f);
        LeanTween.moveX(RightPortrait, DefaultRightPortraitAnchoredPosition.x, 0.25f).setDelay(0.25f);
    }

    void Update()
    {
        base.Update();
        // Escape or cancel first closes an open confirm box; only when none was closed does it act
        // as a Back click, and only if that button is clickable, interactable and active. The
        // frame's handling ends here either way.
        if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
        {
            if (!GameSettings.TryCloseConfirmBox())
            {
                if (ButtonLeft.CanOnClick && ButtonLeft.interactable && ButtonLeft.gameObject.GetActive())
                {
                    ButtonLeft.ShowHandIfCan();
                    ButtonLeft.onClick.Invoke();
                    OSInputController.Instance.UpdateEscape();
                }
            }
            return;
        }
    }
    /// <summary>
    /// Edit choice. From GENTELMAN it stores the selected element's ID, switches to EDIT_MOD and
    /// tells the wheeler the selection is approved, after which WorkshopSelectionButton ignores
    /// further selections. From INFO_GENTELMAN it stores the ID and sets SelectInInfo, so
    /// OnHitFinished makes the wheeler fall. Other states only disable the elements and clear both
    /// flags.
    /// </summary>
    public void OnSelect()
    {
        WorkshopSelectionWheeler.Instance.EnableAllElements(false);
        IgnoreHit = false;
        SelectInInfo = false;
        if (State == SelectionState.GENTELMAN)
        {
            State = SelectionState.EDIT_MOD;
            Debug.Log("SetGentelmanOneId " + WorkshopSelectionWheeler.Instance.GetSelected().ID);
            GameSettings.Instance.SetGentelmanOneId(WorkshopSelectionWheeler.Instance.GetSelected().ID);
            WorkshopSelectionWheeler.Instance.OnSelectionApproved();
        }
        else
        if (State == SelectionState.INFO_GENTELMAN)
        {
            SelectInInfo = true;
            State = SelectionState.EDIT_MOD;
            GameSettings.Instance.SetGentelmanOneId(WorkshopSelectionWheeler.Instance.GetSelected().ID);
        }
    }

    /// <summary>
    /// Back. From GENTELMAN it stores the selected ID and sets BACKTOMENU, which OnFallDownFinished
    /// turns into loading the workshop main menu. From INFO_GENTELMAN it only closes the info panel
    /// over 0.3 s and returns to GENTELMAN, setting IgnoreHit so the Back hit neither hides the UI
    /// nor drops the wheeler.
    /// </summary>
    public void OnBack()
    {
        WorkshopSelectionWheeler.Instance.EnableAllElements(false);
        IgnoreHit = false;
        SelectInInfo = false;
        if (State == SelectionState.GENTELMAN)
        {
            GameSettings.Instance.SetGentelmanOneId(WorkshopSelectionWheeler.Instance.GetSelected().ID);
            State = SelectionState.BACKTOMENU;
        }
        else
        if (State == SelectionState.INFO_GENTELMAN)
        {
            IgnoreHit = true;
            State = SelectionState.GENTELMAN;
            WorkshopSelectionWheeler.Instance.OnHideInfo(0.3f);
        }
    }

    /// <summary>
    /// Only the STEAM source needs connectivity. It counts as offline when Steam is disabled in
    /// game state, the Steam manager isn't initialized, or the user isn't logged on; any other
    /// source is always online.
    /// </summary>
    bool IsOnline()
    {
        bool Online = true;
        if (WorkshopController.Instance.VisibleModsBySource == WorkshopController.EModSource.STEAM)
        {
            if (!GameState.Instance.SteamEnabled || !SteamManager.Initialized || !SteamUser.BLoggedOn())
            {
                Online = false;
            }
        }
        return Online;
    }

    /// <summary>
    /// Opens the box that matches the connection state; nothing is unsubscribed until the accept
    /// handler registered in Awake runs.
    /// </summary>
    public void TryUnsubscribe()
    {
        if (!IsOnline())
        {
            UnsubscribeDisconnectedConfirmBox.gameObject.SetActive(true);
        }
        else
        {
            UnsubscribeConfirmBox.gameObject.SetActive(true);
        }
    }

    public void OnUnsubscribe()
    {
        if (GameSettings.Instance.ShowWorkshopLogs)
        {
            Debug.Log("OnUnsubscribe");
        }
        // Without mod data on the selected element it logs and stops before the wheeler moves.
        if (WorkshopSelectionWheeler.Instance.GetSelected().ModData == null)
        {
            Debug.LogError("GetSelected().ModData == null");
            return;
        }
        // The wheeler falls at once, before the online check, so it drops even when the
        // disconnected box is shown instead.
        WorkshopSelectionWheeler.Instance.FallDown(0f, null);
        if (!IsOnline())
        {
            UnsubscribeDisconnectedConfirmBox.gameObject.SetActive(true);
        }
        else
        if (GameState.Instance.SteamEnabled && SteamManager.Initialized && OSSteamController.UnsubscribeItem(WorkshopSelectionWheeler.Instance.GetSelected().ModData._PublishedFileID))
        {
            // UnsubscribeItem runs inside the condition above. Only when it returns true and at
            // most one character-skin mod of the visible source is counted does the screen switch
            // to BACKTOMENU and hide label, portraits and buttons with no delay, so
            // OnFallDownFinished loads the workshop main menu.
            if (WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT) <= 1)
            {
                State = SelectionState.BACKTOMENU;
                HideUI(0);
                HideBottomButtons(0);
            }
        }
    }

    /// <summary>
    /// Toggles the info panel and ignores the call while the panel is still sliding. Opening fills
    /// it with the selected element's description and sets SelectInInfo; closing slides it out over
    /// 0.3 s. Both paths set IgnoreHit, so a following OnHitFinished returns early.
    /// </summary>
    public void OnInfo()
    {
        if (WorkshopSelectionWheeler.Instance.IsInfoSliding())
        {
            return;
        }
        IgnoreHit = true;
        SelectInInfo = false;
        if (State == SelectionState.GENTELMAN)
        {
            State = SelectionState.INFO_GENTELMAN;
            Info.SetGentelman(WorkshopSelectionWheeler.Instance.GetSelected().GentelmanDesc);
            WorkshopSelectionWheeler.Instance.OnShowInfo();
            SelectInInfo = true;
        }
        else
        if (State == SelectionState.INFO_GENTELMAN)
        {
            State = SelectionState.GENTELMAN;
            WorkshopSelectionWheeler.Instance.OnHideInfo(0.3f);
        }
    }

    /// <summary>
    /// Runs when a bottom button's hit finishes. The bottom buttons always retract, the right one
    /// after 0.2 s. Label and portraits retract only when State says the screen is leaving, and the
    /// wheeler falls for Back or for an edit chosen from the info panel. For example, Back in
    /// GENTELMAN sets BACKTOMENU, so everything hides, the wheeler falls, and OnFallDownFinished in
    /// that state loads the main menu.
    /// </summary>
    public void OnHitFinished(bool back)
    {
        if (IgnoreHit)
        {
            return;
        }
        SoundManager.Instance.PlayMenuSound("FallDownMed");
        HideBottomButtons(0.2f);
        if (State == SelectionState.EDIT_MOD || State == SelectionState.BACKTOMENU)
        {
            HideUI();
        }
        if (back || SelectInInfo)
        {
            WorkshopSelectionWheeler.Instance.FallDown(0.25f, null);
        }
    }

    /// <summary>
    /// The left button always drops over 0.25 s; rightButtonDelay staggers only the right one.
    /// </summary>
    public void HideBottomButtons(float rightButtonDelay = 0.25f)
    {
        LeanTween.moveY(SelectionBottomButtonLeft, -100, 0.25f);
        LeanTween.moveY(SelectionBottomButtonRight, -100, 0.25f).setDelay(rightButtonDelay);
    }

    /// <summary>
    /// Reverses FadeIn: the label goes to y=100 and the portraits go back to ±PortraitsOffset over
    /// PortraitsOffsetSpeed seconds, all after the same delay.
    /// </summary>
    public void HideUI(float delay = 0.25f)
    {
        LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, 100, 0.25f).setDelay(delay);
        LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(delay);
        LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(delay);
    }

    public void ResetupInfo()
    {
        // Parks the info panel at x=800 while keeping its original y.
        Info.RectTransform.anchoredPosition = new Vector2(800, DefaultInfoAnchoredPosition.y);
    }

    /// <summary>
    /// Branches on State. The browsing states close any open info panel instantly, reset the frame,
    /// slide the label back, and rebuild and raise the wheeler. BACKTOMENU and EDIT_MOD remove the
    /// selected element's animator and load a scene without fade-in. EDIT_MOD also sets
    /// LoadModWithID from the stored custom gentleman ID and PreviousSceneNameID to this scene
    /// before loading the editor.
    /// </summary>
    public void OnFallDownFinished()
    {
        if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN)
        {
            if (State == SelectionState.INFO_GENTELMAN)
            {
                State = SelectionState.GENTELMAN;
                WorkshopSelectionWheeler.Instance.OnHideInfo(0);
            }
            WorkshopSelectionFrame.Instance.SetFrameIndex(0);
            LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.25f);
            WorkshopSelectionWheeler.Instance.SetupGentelman();
            WorkshopSelectionWheeler.Instance.RiseUp();
        }
        else
        if (State == SelectionState.BACKTOMENU)
        {
            WorkshopSelectionWheeler.Instance.GetSelected().RemoveAnimator();
            GameSettings.Instance.StartWithFadeIn = false;
            GameSettings.Instance.LoadScene("workshop_main_menu", true);
        }
        else
        if (State == SelectionState.EDIT_MOD)
        {
            WorkshopSelectionWheeler.Instance.GetSelected().RemoveAnimator();
            GameSettings.Instance.StartWithFadeIn = false;
            WorkshopController.LoadModWithID = GameSettings.Instance.GetCustomGentelmanOneId();
            Debug.Log("Edit - LoadModWithID " + WorkshopController.LoadModWithID);
            WorkshopController.PreviousSceneNameID = "workshop_selection";
            GameSettings.Instance.LoadScene("workshop_editor", true);
        }
    }

    public void OnRiseUp()
    {
        // Refreshes the portrait only while browsing; SetPortrait checks the same two states
        // itself.
        if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN)
        {
            SetPortrait(WorkshopSelectionWheeler.Instance.GetSelected());            
        }
    }

    public void OnRiseUpFinished()
    {
        // The icon-description box is shown at most once, because the flag is set before the 0.5 s
        // delayed show and a later rise doesn't queue it again.
        if (!GameState.Instance.Data.WorkshopIconsDescPrompted)
        {
            GameState.Instance.Data.WorkshopIconsDescPrompted = true;
            LeanTween.delayedCall(0.5f, delegate ()
            {
                IconsDescConfirmBox.gameObject.SetActive(true);
            });
        }

        // The first rise moves from SELECTIONSTARTED to GENTELMAN and raises the bottom buttons.
        // Later rises in the browsing states also refresh the portrait. In EDIT_MOD or BACKTOMENU
        // nothing more happens.
        if (State == SelectionState.SELECTIONSTARTED)
        {
            State = SelectionState.GENTELMAN;
            LeanTween.moveY(SelectionBottomButtonLeft, 0, 0.25f);
            LeanTween.moveY(SelectionBottomButtonRight, 0, 0.25f);
        }
        else
        if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN)
        {
            SetPortrait(WorkshopSelectionWheeler.Instance.GetSelected());
            LeanTween.moveY(SelectionBottomButtonLeft, 0, 0.25f);
            LeanTween.moveY(SelectionBottomButtonRight, 0, 0.25f);
        }
    }

    /// <summary>
    /// The left slot shows the selected element itself. The right slot shows the character the mod
    /// replaces, when that name ID is non-empty and has a description, or the lock icon when the
    /// element is locked. If neither applies, it falls back to a half-size, mirrored,
    /// half-transparent singleplayer icon with the name hidden.
    /// </summary>
    public void SetPortrait(WorkshopSelectionElement element)
    {
        if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN)
        {
            SetPortraitAndName(LeftPortraitImage, LeftPortraitName, element);
            // Clearing the sprite first lets the null check below detect that no replaced
            // character was found.
            RightPortraitImage.sprite = null;

            if (element && element.ModData != null && element.ModData._CharacterData._ModedCharacterNameID.Length > 0)
            {
                var genRow = GentelmenListManager.GetGentelmanDesc(element.ModData._CharacterData._ModedCharacterNameID);
                if (genRow != null)
                {
                    string Name = string.Empty;
                    bool Locked = element.IsLocked();
                    Sprite sprite = GentelmanManager.Instance.GetPortraitAndName(element.ModData._CharacterData._ModedCharacterNameID, out Name);
                    RightPortraitImage.sprite = !Locked ? sprite : LockIcon;
                    RightPortraitImage.SetNativeSize();
                    // Undoes the fallback's mirrored half scale and transparency left over from an
                    // earlier call.
                    RightPortraitImage.transform.localScale = new Vector3(1, 1, 1);
                    RightPortraitImage.color = new Color(1, 1, 1, 1f);
                    RightPortraitName.gameObject.SetActive(true);
                    RightPortraitName.text = "as " + (!Locked ? Name : "Locked");
                }
            }

            if (RightPortraitImage.sprite == null)
            {
                RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_Singleplayer");
                if (RightPortraitImage.sprite != null)
                {
                    RightPortraitImage.transform.localScale = new Vector3(-0.5f, 0.5f, 1);
                    RightPortraitImage.color = new Color(1, 1, 1, 0.5f);
                    RightPortraitImage.SetNativeSize();
                    RightPortraitName.gameObject.SetActive(false);
                    RightPortraitName.text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing without an element or animator. The lock icon is used only when the element is
    /// locked and its spritesheet is built in, and a missing portrait also falls back to it. An ID
    /// with no description darkens the slot, shows "Locked" and locks the element. The left name
    /// slot always shows the real name; other slots hide it when locked.
    /// </summary>
    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, WorkshopSelectionElement element)
    {
        if(element == null || element.GentelmanAnimator == null)
        {
            return;
        }
        bool Locked = element.IsLocked() && GentelmenListManager.CheckSpritesheetIsBuiltIn(element.GentelmanDesc._Spritesheet);
        var portrait = !Locked ? element.GentelmanAnimator.GetPortrait() : LockIcon;
        if (portrait)
        {
            portraitSlot.sprite = portrait;
        }
        else
        {
            portraitSlot.sprite = LockIcon;
        }
        portraitSlot.SetNativeSize();
        portraitSlot.transform.localScale = new Vector3(1, 1, 1);
        portraitSlot.color = Color.white;
        string Name = "no_name";
        var genRow = GentelmenListManager.GetGentelmanDesc(element.ID);
        if (genRow == null)
        {
            if (GameSettings.Instance.ShowOtherLogs)
            {
                Debug.LogError("SetPortraitAndName genRow == null");
            }
            portraitSlot.color = Color.black;
            nameSlot.text = "Locked";
            element.SetLocked();
        }
        else
        {
            Name = GentelmenListManager.GetGentelmanDesc(element.ID)._Name;
            if (nameSlot == LeftPortraitName)
            {
                nameSlot.text = Name;
            }
            else
            {
                nameSlot.text = !Locked ? Name : "Locked";
            }
        }
    }

    public override void OnFadedIn()
    {
        base.OnFadedIn();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();
    }

    /// <summary>
    /// Missing or destroyed buttons are skipped through Unity's object truth test; with the right
    /// button present, the selected element must have ModData, since it is read here.
    /// </summary>
    public void EnableBottomButtons(bool enabled)
    {
        if (ButtonLeft)
        {
            ButtonLeft.interactable = enabled;
        }
        if (ButtonRight)
        {
            if (WorkshopSelectionWheeler.Instance.GetSelected().ModData._InternalData.Source == WorkshopController.EModSource.STEAM)
            {
                ButtonRight.interactable = enabled;
            }
            else
            {
                ButtonRight.interactable = enabled;
            }
        }
    }

    /// <summary>
    /// True while the info panel is open, and also after an edit chosen from it, when State is
    /// already EDIT_MOD but SelectInInfo is still set.
    /// </summary>
    public bool IsInfo()
    {
        return SelectInInfo || State == SelectionState.INFO_GENTELMAN;
    }
}
