/*
 * Runs a Unity editor screen where the user builds a character-skin mod, then loads, saves,
 * publishes or deletes it. The user picks a base character, types a name and biography, and may
 * swap in a PNG spritesheet and a voice-over folder. Awake wires the UI listeners and parks the
 * widgets off-screen, Start loads an existing mod when WorkshopController.LoadModWithID is set,
 * and FadeIn tweens everything into place. Each edit writes into ModData and
 * TemporaryGentelmenDesc, marks the mod dirty and reruns CheckState, which decides whether Save,
 * Publish and Delete are enabled. Saving copies assets into the custom-content folder through
 * coroutines that share static copy counters, then writes a JSON .osm file; leaving tweens the
 * widgets out and loads the previous scene.
 */
using Google2u;
using I2.Loc;
using SFB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorkshopEditorController : MonoBehaviour
{
    /// <summary>
    /// Width and height in pixels of the square portrait that GetPortraitFromFile cuts out of a
    /// skin texture.
    /// </summary>
    private static int PortraitSize = 43;

    /// <summary>
    /// Assigned in Awake. The static PrintInfoBox and the DirectoryCopy coroutine reach the live
    /// editor's panels through it.
    /// </summary>
    public static WorkshopEditorController Instance;

    public CameraController MyCameraController;

    public SimpleButton BackButton;

    public SimpleButton PublishButton;

    public SimpleButton DeleteButton;

    public SimpleButton SaveButton;

    public RectTransform LeftPortrait;

    public RectTransform RightPortrait;

    public Text LeftPortraitName;

    public Text RightPortraitName;

    public Image LeftPortraitImage;

    public Image RightPortraitImage;

    public InputField ModIDInputField;

    /// <summary>
    /// The on-screen anchored positions are captured in Awake before each widget is moved
    /// off-screen to y 100. FadeIn tweens the widgets back to these values, so they must be read
    /// before the first move.
    /// </summary>
    private Vector2 DefaultModIDInputFieldPos;

    public Text ModIDWarningText;

    private Vector2 DefaultModIDWarningTextPos;

    public Toggle ModActiveToggle;

    private Vector2 DefaultModActiveTogglePos;

    public Dropdown ModedCharacterDropDown;

    private Vector2 DefaultModedCharacterDropDownPos;

    /// <summary>
    /// Stays false until OnModedCharacterChanged has run once. While a mod is being loaded, that
    /// first change therefore plays no introduction clip; every later change does.
    /// </summary>
    private bool WasFirstOnModedCharacterChanged;

    public RectTransform OverrideButtonsContainer;

    private Vector2 DefaultOverrideButtonsContainerPos;

    public Button DefaultSkinButton;

    public Button OverrideSkinButton;

    public Button DefaultVoiceButton;

    public Button OverrideVoiceButton;

    public RectTransform AnimationsFrameTransform;

    public WorkshopAnimationFrame MyWorkshopAnimationFrame;

    private float DefaultAnimationsFramePosX;

    public RectTransform InfoTransform;

    private float DefaultInfoPosX;

    public InputField NameInputField;

    public InputField BiographyInputField;

    public InputField WeaknessInputField;

    public Sprite LockIcon;

    public Text Label;

    private Localize LabelLocalization;

    public Image ElementFrameNotify;

    public ConfirmBox PublishConfirmBox;
    
    public ConfirmBox AgreementConfirmBox;

    public ConfirmBox DeleteConfirmBox;

    public ConfirmBox ExitWithoutSaveConfirmBox;

    public ConfirmBox SaveConfirmBox;

    public ConfirmBox PreviewImageConfirmBox;

    public bool PublishAfterSave;

    public SteamWorkshopSubmitPanel SubmitPanel;

    public SteamWorkshopProgressPanel SubmitProgressPanel;

    public ProgressPanel CopyingProgressPanel;

    public InfoBox ResultInfoBox;

    /// <summary>
    /// Character row built in Awake that drives the preview animation and PlaySpecialClip. Its
    /// name, bio, spritesheet and _VO_ID are written together with ModData._CharacterData, so the
    /// preview follows the mod being edited.
    /// </summary>
    public GentelmenListRow TemporaryGentelmenDesc;

    /// <summary>
    /// True after any edit since the last load or successful save. While it is set, Publish stays
    /// disabled and Back asks for confirmation before leaving.
    /// </summary>
    private bool ModIsDirty;

    /// <summary>
    /// Written by CheckCanSave from the field checks alone, before the dirty flag is applied.
    /// CheckCanPublish requires it, so a clean but incomplete mod cannot be published.
    /// </summary>
    private bool ModIsComplete;

    [HideInInspector]
    public bool WasSomeChangesBeforeSubmit;

    public WorkshopController.WorkshopMod ModData = new WorkshopController.WorkshopMod();

    public EditorState State = EditorState.EDITING;

    /// <summary>
    /// Starts true so a loaded mod is valid without a check. CheckModIDCorrect recomputes it on
    /// every edit of the ID field.
    /// </summary>
    private bool ModIDIsCorrect = true;

    /// <summary>
    /// When set, OnFadedOut syncs the hidden-mods list with the active toggle and saves GameState.
    /// Save, delete and publish set it, and so does the active toggle, but only after Start.
    /// </summary>
    private bool WasSomeModsChanges;

    private bool IgnoreHit;

    private bool SelectInInfo;

    [HeaderAttribute("DEBUG ONLY")]
    public bool UnsubscribeAllSteamItems;

    /// <summary>
    /// Becomes true at the end of Start. Work done while PerformLoadMod runs inside Start therefore
    /// skips audio handling, and voice changes made then do not count as user edits.
    /// </summary>
    private bool WasStart;

    /// <summary>
    /// Collects error messages from one save run. PerformSaveMod clears it, and a non-empty result
    /// is shown in the result info box when the save ends.
    /// </summary>
    private string SaveResult = string.Empty;

    /// <summary>
    /// Collects per-file and per-directory copy errors during a voice-over copy. Any text here
    /// makes CopyVoCoroutine report failure.
    /// </summary>
    private string CopyingResult = string.Empty;

    /// <summary>
    /// Outcome of the last CopyVoCoroutine run. SaveModCoroutine reads it right after the copy
    /// coroutine returns.
    /// </summary>
    private bool VoCopyingSuccessed;

    private bool VoCopyingFinished;

    /// <summary>
    /// Static cancel flag that the copy panel's close button sets. DirectoryCopy checks it before
    /// each file and before each subfolder, so a copy stops at the next file boundary.
    /// </summary>
    private static bool BreakCopying;

    /// <summary>
    /// Number of DirectoryCopy calls still in progress. When it drops to zero, the last exiting
    /// call sets it to -1, and CopyVoCoroutine waits for that value as the done signal.
    /// </summary>
    private static int DuringCopyingDirsCount = 0;

    /// <summary>
    /// In SwitchState only BACK_TO_WORKSHOP has exit tweens, and OnFallDownFinished acts only on
    /// that state; EDITOR_STARTED is used by OnRiseUpFinished to switch into EDITING.
    /// </summary>
    public enum EditorState
    {
        BACK_TO_WORKSHOP,
        EDITING,
        SAVE_MOD,
        EDITOR_STARTED
    }

    /// <summary>
    /// On the first edit this sets the flag and reruns CheckState so Save can light up; later calls
    /// skip that work. The submit flag below is set on every call, because the flag is already true
    /// by then.
    /// </summary>
    public void SetDirty()
    {
        if (ModIsDirty == false)
        {
            Debug.Log("Set ModIsDirty");
            ModIsDirty = true;
            CheckState();
        }
        if (ModIsDirty)
        {
            WasSomeChangesBeforeSubmit = true;
        }
    }

    /// <summary>
    /// Runs before Start. It registers Instance, starts a fresh mod with a new secret key, builds
    /// the dropdown, hooks every field and button listener, and moves the widgets off-screen so
    /// FadeIn can slide them in.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        MustacheController.Get();
        MainMenuMusic.Get();

        SubmitProgressPanel.gameObject.SetActive(true);    //you need to do that to run SubmitProgressPanel awake method
        SubmitProgressPanel.gameObject.SetActive(false);

        // These defaults describe a brand-new mod; PerformLoadMod later replaces them with the
        // stored mod's data when one is loaded.
        ModData._Type = WorkshopController.EModType.CHARACTER_SKIN;
        ModData._SecretKey = WorkshopController.GenerateSecretKey();

        if (GameState.Instance.SteamEnabled)
        {
            OSSteamController.UsedSteamWorkshopItemIDs.Clear();
        }

        LabelLocalization = Label.GetComponent<Localize>();
        TemporaryGentelmenDesc = new GentelmenListRow("@TemporaryGenetelman", "@TemporaryGenetelman", string.Empty, "0", "200", string.Empty, "2k", "0", "0", "TRUE", string.Empty, string.Empty, string.Empty, string.Empty, "FALSE\n", "FALSE\n", "0", "-1");
        // Off-screen start positions: the label and top widgets sit at y 100, buttons at y -100,
        // portraits outside by PortraitsOffset, and the side frames at x ±800. FadeIn and
        // SwitchState tween between these and the defaults.
        Label.rectTransform.anchoredPosition = new Vector2(0f, 100f);

        LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0f);
        RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0f);

        // Each widget's default keeps its x value and only the y changes here, so FadeIn needs to
        // tween only the y axis.
        DefaultModIDInputFieldPos = (ModIDInputField.transform as RectTransform).anchoredPosition;
        (ModIDInputField.transform as RectTransform).anchoredPosition = new Vector2(DefaultModIDInputFieldPos.x, 100f);

        DefaultModIDWarningTextPos = (ModIDWarningText.transform as RectTransform).anchoredPosition;
        (ModIDWarningText.transform as RectTransform).anchoredPosition = new Vector2(DefaultModIDWarningTextPos.x, 100f);
        (ModIDWarningText.gameObject).SetActive(false);

        DefaultModActiveTogglePos = (ModActiveToggle.transform as RectTransform).anchoredPosition;
        (ModActiveToggle.transform as RectTransform).anchoredPosition = new Vector2(DefaultModActiveTogglePos.x, 100f);

        DefaultModedCharacterDropDownPos = (ModedCharacterDropDown.transform as RectTransform).anchoredPosition;
        (ModedCharacterDropDown.transform as RectTransform).anchoredPosition = new Vector2(DefaultModedCharacterDropDownPos.x, 100f);

        DefaultOverrideButtonsContainerPos = (OverrideButtonsContainer.transform as RectTransform).anchoredPosition;
        (OverrideButtonsContainer.transform as RectTransform).anchoredPosition = new Vector2(DefaultOverrideButtonsContainerPos.x, 100f);

        (BackButton.transform as RectTransform).anchoredPosition = new Vector2(0f, -100f);
        (PublishButton.transform as RectTransform).anchoredPosition = new Vector2(0f, -100f);
        (DeleteButton.transform as RectTransform).anchoredPosition = new Vector2(0f, -100f);
        (SaveButton.transform as RectTransform).anchoredPosition = new Vector2(0f, -100f);

        DefaultAnimationsFramePosX = AnimationsFrameTransform.anchoredPosition.x;
        AnimationsFrameTransform.anchoredPosition = new Vector2(-800f, 0f);

        DefaultInfoPosX = InfoTransform.anchoredPosition.x;
        InfoTransform.anchoredPosition = new Vector2(800f, 0f);

        LeftPortraitName.text = string.Empty;
        RightPortraitName.text = string.Empty;

        // The field is cleared and locked before its listener is attached, so this assignment does
        // not mark the mod dirty. The ID is filled by UpdateID from the name instead.
        ModIDInputField.text = string.Empty;
        ModIDInputField.interactable = false;
        ModIDInputField.textComponent.color = GameSettings.Instance.FontColorDisabled;
        // Fires for typed text and for text written by UpdateID or PerformLoadMod. It stores the
        // ID, marks the mod dirty, revalidates it, and refreshes the buttons.
        ModIDInputField.onValueChange.AddListener(delegate (string value)
        {
            ModData._NameID = value;
            SetDirty();
            CheckModIDCorrect();
            CheckState();
        });

        // The name is written to both ModData and TemporaryGentelmenDesc. UpdateID then rewrites
        // the ID field, and that write fires the ID listener above in turn.
        NameInputField.onValueChange.AddListener(delegate (string value) {
            ModData._CharacterData._Name = TemporaryGentelmenDesc._Name = value;
            UpdateID();
            SetDirty();
            CheckState();
        });

        BiographyInputField.onValueChange.AddListener(delegate (string value) {
            ModData._CharacterData._Bio = TemporaryGentelmenDesc._Bio = value;
            SetDirty();
            CheckState();
        });

        // Option 0 is the localized prompt, so each character option sits one index higher.
        // OnModedCharacterChanged and PerformLoadMod map option i to
        // GentelmenList.Instance.rowNames[i - 1].
        ModedCharacterDropDown.options.Clear();
        Dropdown.OptionData empty_option = new Dropdown.OptionData();
        empty_option.text = ScriptLocalization.Get("SteamWorkshop/SELECT_MODED_CELEBRITY");
        ModedCharacterDropDown.options.Add(empty_option);
        foreach (GentelmenListRow gentelmenDesc in GentelmenListManager.GetGentelmanList(true, true))
        {
            Dropdown.OptionData option = new Dropdown.OptionData();
            option.text = gentelmenDesc._Name;
            ModedCharacterDropDown.options.Add(option);
        }
        ModedCharacterDropDown.onValueChanged.AddListener(delegate (int value)
        {         
            SetDirty();
            CheckState();

            OnModedCharacterChanged(value);
        });

        ModActiveToggle.onValueChanged.AddListener(delegate (bool value)
        {
            OnModActiveToggleChanged(value);
        });

        DefaultSkinButton.onClick.AddListener(OnDefaultSkinClick);
        OverrideSkinButton.onClick.AddListener(OnOverrideSkinClick);

        DefaultVoiceButton.onClick.AddListener(OnDefaultVoiceClick);
        OverrideVoiceButton.onClick.AddListener(OnOverrideVoiceClick);

        // SimpleButton runs OnPointerClickAction on click. Update also invokes BackButton's action
        // directly when Escape or cancel is pressed.
        BackButton.OnPointerClickAction = delegate () {
            OnBack();
        };
        PublishButton.OnPointerClickAction = delegate () {
            OnPublishMod();
        };
        DeleteButton.OnPointerClickAction = delegate () {
            OnDeleteMod();
        };
        SaveButton.OnPointerClickAction = delegate () {
            OnSaveMod();
        };

        // The Localize component is switched off so it cannot overwrite this composed text, which
        // is the prompt followed by the agreement URL.
        AgreementConfirmBox.InfoText.GetComponent<Localize>().enabled = false;
        AgreementConfirmBox.InfoText.text = ScriptLocalization.Get("SteamWorkshop/LEGAL_AGREEMENT_PROMPT") + ".\n\n"+ OSSteamController.WorkshopLegalAgreementURL;
       
        AgreementConfirmBox.DeclineButton.onClick.AddListener(delegate ()
        {
            CloseAgreementConfirm();
        });

        DeleteConfirmBox.DeclineButton.onClick.AddListener(delegate () {
            DeleteConfirmBox.gameObject.SetActive(false);
        });
        ExitWithoutSaveConfirmBox.DeclineButton.onClick.AddListener(delegate () {
            ExitWithoutSaveConfirmBox.gameObject.SetActive(false);
        });
        SaveConfirmBox.DeclineButton.onClick.AddListener(delegate () {
            SaveConfirmBox.gameObject.SetActive(false);
        });

        // The box is closed first, so a publish deferred until the agreement closed still runs,
        // and only then does the agreement page open.
        AgreementConfirmBox.AcceptButton.onClick.AddListener(delegate ()
        {
            CloseAgreementConfirm();
            WorkshopController.Instance.RedirectToAgreementPage();
        });
        DeleteConfirmBox.AcceptButton.onClick.AddListener(delegate () {
            DeleteConfirmBox.gameObject.SetActive(false);
            PerformDeleteMod();
        });
        // The dirty flag is cleared first, so TryBackToMainMenu goes straight to SwitchState
        // instead of reopening this box.
        ExitWithoutSaveConfirmBox.AcceptButton.onClick.AddListener(delegate () {
            ExitWithoutSaveConfirmBox.gameObject.SetActive(false);
            ModIsDirty = false;
            TryBackToMainMenu();
        });
        // This is a normal user save: not from publishing, with no callback, copying all files,
        // and with the voice-copy progress bar shown.
        SaveConfirmBox.AcceptButton.onClick.AddListener(delegate () {
            SaveConfirmBox.gameObject.SetActive(false);
            PerformSaveMod(false, null, false, true);
        });

        // Hidden at start; PerformPrintInfoBox reopens it on the first message of a batch.
        ResultInfoBox.gameObject.SetActive(false);
        ResultInfoBox.OKButton.onClick.AddListener(delegate () {
            ResultInfoBox.gameObject.SetActive(false);
        });

        LoadingScreen.Instance.ShowLoadingScreen = true;
    }

    private void UpdateID()
    {
        // The ID is derived from the name only for a new mod until its first save; a loaded mod
        // keeps its stored ID.
        // For example, " Mr.  Big " trims to "Mr.  Big", then becomes "Mr. Big", then "Mr._Big",
        // and finally "Mr_Big".
        if(WorkshopController.LoadModWithID.Length <= 0 && ModData._InternalData.ModDirectoryPath.Length <= 0)
        {
            string new_value = NameInputField.text;
            new_value = new_value.TrimStart(new char[] { ' ' }).TrimEnd(new char[] { ' ' });
            // One pass of Replace collapses only non-overlapping pairs of spaces. For example "a
            // b" (three spaces) becomes "a  b", and then "a__b" in the next step.
            new_value = new_value.Replace("  ", " ");
            new_value = new_value.Replace(" ", "_");
            new_value = Regex.Replace(new_value, "[^a-zA-Z0-9_-]", string.Empty);
            ModIDInputField.text = new_value;
        }
    }

    /// <summary>
    /// Both agreement buttons end here. The method acts only while the box is visible, runs a
    /// publish the submit panel asked to defer, then clears that request so it runs once.
    /// </summary>
    private void CloseAgreementConfirm()
    {
        if(AgreementConfirmBox.gameObject.GetActive())
        {
            AgreementConfirmBox.gameObject.SetActive(false);
            if (SubmitPanel.PublishAfterAgreementClose)
            {
                SubmitPanel.PerformPublish();
            }
            SubmitPanel.PublishAfterAgreementClose = false;
        }
    }

    /// <summary>
    /// Order matters here. CheckState sets the initial buttons, PerformLoadMod fills the fields,
    /// FadeIn is scheduled, and WasStart is set last, so the listener side effects of loading are
    /// not treated as user changes.
    /// </summary>
    private void Start()
    {
        if (CanvasController.Instance)
        {
            CanvasController.Instance.ElementFrameNotify = ElementFrameNotify;
        }

        GameSettings.Instance.LastWasSelectionScene = true;

        // Multiplayer and no-game-type modes use the "YOU" selection label; every other game type
        // uses the player-one label.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER || GameSettings.Instance.GameType == GameSettings.EGameType.NONE)
        {
            LabelLocalization.SetTerm("Selection/GENTELMAN_SELECTION_YOU", null);
        }
        else
        {
            LabelLocalization.SetTerm("Selection/GENTELMAN_SELECTION_1", null);
        }
        CheckState();
        if (WorkshopController.LoadModWithID.Length > 0)
        {
            PerformLoadMod();
        }

        // The slide-in starts a quarter second after Start, which gives the loading work above a
        // frame or more to settle.
        LeanTween.delayedCall(0.25f, FadeIn);


        WasStart = true;
    }

    /// <summary>
    /// Most widgets tween for 0.25 s after a 0.25 s delay. The bottom buttons rise in a chain: Back
    /// at 0 s, Publish at 0.1 s, Delete at 0.2 s and Save at 0.3 s.
    /// </summary>
    private void FadeIn()
    {
        SoundManager.Instance.PlayMenuSound("SlideInBig");
        LeanTween.moveY((Label.rectTransform), 0f, 0.25f);
        LeanTween.moveY((ModIDInputField.transform as RectTransform), DefaultModIDInputFieldPos.y, 0.25f).setDelay(0.25f);
        LeanTween.moveY((ModIDWarningText.transform as RectTransform), DefaultModIDWarningTextPos.y, 0.25f).setDelay(0.25f);
        LeanTween.moveY((ModActiveToggle.transform as RectTransform), DefaultModActiveTogglePos.y, 0.25f).setDelay(0.25f);
        LeanTween.moveY((ModedCharacterDropDown.transform as RectTransform), DefaultModedCharacterDropDownPos.y, 0.25f).setDelay(0.25f);
        LeanTween.moveY((OverrideButtonsContainer.transform as RectTransform), DefaultOverrideButtonsContainerPos.y, 0.25f).setDelay(0.25f);
        LeanTween.moveX(LeftPortrait, 0f, 0.25f).setDelay(0.25f);
        LeanTween.moveX(RightPortrait, 0f, 0.25f).setDelay(0.25f);
        float addingDelay = 0f;
        LeanTween.moveY((BackButton.transform as RectTransform), 0f, 0.25f);
        LeanTween.moveY((PublishButton.transform as RectTransform), 0f, 0.25f).setDelay(addingDelay += 0.1f);
        LeanTween.moveY((DeleteButton.transform as RectTransform), 0f, 0.25f).setDelay(addingDelay += 0.1f);
        LeanTween.moveY((SaveButton.transform as RectTransform), 0f, 0.25f).setDelay(addingDelay += 0.1f);
        LeanTween.moveX(AnimationsFrameTransform, DefaultAnimationsFramePosX, 0.25f).setDelay(0.25f);
        LeanTween.moveX(InfoTransform, DefaultInfoPosX, 0.25f).setDelay(0.25f);
    }

    /// <summary>
    /// Finds the owned character-skin mod whose internal ID equals LoadModWithID and hands its data
    /// to ModData. It then fills the fields and restores the base character, voice and skin. If no
    /// mod matches, LoadModWithID is cleared, so the editor then behaves as for a new mod.
    /// </summary>
    private void PerformLoadMod()
    {
        // Cleared so that only a published mod shows its item-ID message, which
        // SetNewPublishFileID writes below.
        LeftPortraitName.text = string.Empty;
        if (WorkshopController.LoadModWithID.Length > 0)
        {
            Debug.Log("PerformLoadMod: " + WorkshopController.LoadModWithID);
            bool found_mod = false;
            foreach (WorkshopController.WorkshopMod mod in WorkshopController.Instance.GetOwnedMods(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.EModSource.MAX_COUNT, WorkshopController.EModState.MAX_COUNT))
            {
                if (mod._InternalData.ID == WorkshopController.LoadModWithID && mod._Type == WorkshopController.EModType.CHARACTER_SKIN && mod._CharacterData != null)
                {
                    // This walks the full character list with a running index. Only entries past
                    // the built-in rows are compared with LoadModWithID; the one that matches
                    // selects the mod's base character in the dropdown.
                    int char_index = 0;
                    foreach (GentelmenListRow gentelmanDesc in GentelmenListManager.GetGentelmanList(false, false))
                    {
                        if (char_index >= GentelmenList.Instance.rowNames.Length)
                        {
                            string characterNameIDToCheck = GentelmenListManager.GetGentelmanNameByIndex(char_index);
                            if (WorkshopController.LoadModWithID == characterNameIDToCheck)
                            {
                                for (int dropdown_index = 0; dropdown_index < GentelmenList.Instance.rowNames.Length; dropdown_index++)
                                {
                                    if (GentelmenList.Instance.rowNames[dropdown_index] == mod._CharacterData._ModedCharacterNameID)
                                    {
                                        // The +1 skips the prompt option. Setting the value fires
                                        // the dropdown listener, which calls
                                        // OnModedCharacterChanged and so updates the right
                                        // portrait and the preview.
                                        ModedCharacterDropDown.value = dropdown_index + 1;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                        char_index++;
                    }
                    // ModData receives the stored mod before the fields are set. Listener writes
                    // from the next lines then land on top of the loaded data rather than being
                    // overwritten by it.
                    mod.CopyTo(ModData, false);
                    if (ModData._PublishedFileID > 0)
                    {
                        SetNewPublishFileID(ModData._PublishedFileID);
                    }
                    // LoadModWithID is non-empty here, so the name listener's UpdateID call leaves
                    // this field untouched. The locked field also lets CheckState enable Delete.
                    ModIDInputField.text = mod._NameID;
                    ModIDInputField.interactable = false;
                    ModIDInputField.textComponent.color = GameSettings.Instance.FontColorDisabled;
                    NameInputField.text = mod._CharacterData._Name;
                    BiographyInputField.text = mod._CharacterData._Bio;
                    // The toggle is on unless the mod's ID is in HiddenMods. WasStart is still
                    // false, so this change does not set WasSomeModsChanges.
                    ModActiveToggle.isOn = true;
                    for (int i = GameState.Instance.Data.HiddenMods.List.Count - 1; i >= 0; i--)
                    {
                        if (ModData._InternalData.ID == GameState.Instance.Data.HiddenMods.List[i])
                        {
                            ModActiveToggle.isOn = false;
                            break;
                        }
                    }
                    // Built-in voice IDs need no work. An external voice is looked up
                    // case-insensitively in AdditionalVOList; if it is not there, it is loaded
                    // from <ModDirectoryPath>/<NameID>/voice_over, the folder SaveModCoroutine
                    // copies voice files into.
                    if (mod._CharacterData._VO_ID.Length > 0)
                    {
                        if (WorkshopController.IsExternalVoice(mod._CharacterData._VO_ID) == false)
                        {
                            Debug.Log("VO_ID Is BuiltIn.");
                        }
                        else
                        {
                            bool was_found = false;
                            foreach (GentelmenListManager.AdditionalVO additonal_vo in GentelmenListManager.AdditionalVOList)
                            {
                                if (additonal_vo._VO_ID.ToLower() == mod._CharacterData._VO_ID.ToLower())
                                {
                                    was_found = true;
                                    SetNewVoiceFromPath(additonal_vo._Path);
                                    Debug.Log("VO Was Loaded.");
                                    break;
                                }
                            }
                            if (was_found == false)
                            {
                                string voice_path = Path.Combine(mod._InternalData.ModDirectoryPath, mod._NameID);
                                voice_path = Path.Combine(voice_path, "voice_over");
                                Debug.Log("Load new VO from " + voice_path + " for old _VO_ID: " + mod._CharacterData._VO_ID);
                                SetNewVoiceFromPath(voice_path);
                            }
                        }
                    }
                    // A spritesheet name without ".png" is matched against the built-in sheets and
                    // previewed directly. If that fails, the lookup tries
                    // AdditionalSpritesheetList, then the saved character_skin file, and finally
                    // falls back to the base character's skin.
                    if (mod._CharacterData._Spritesheet.Length > 0)
                    {
                        bool found_skin_path = false;
                        if (mod._CharacterData._Spritesheet.ToLower().Contains(".png") == false)
                        {
                            List<GentelmenListRow> allGentelmen = GentelmenListManager.GetGentelmanList(true, false);
                            int gentelman_index = 0;
                            foreach (GentelmenListRow gentelmenDesc in allGentelmen)
                            {
                                if (gentelmenDesc._Spritesheet.ToLower() == mod._CharacterData._Spritesheet.ToLower())
                                {
                                    found_skin_path = true;
                                    Debug.Log("Spritesheet Is BuiltIn.");
                                    string characterName = string.Empty;
                                    // gentelman_index counts positions in the same list being
                                    // walked, so the portrait comes from the matching row.
                                    Sprite portait = GentelmanManager.Instance.GetPortraitAndName(gentelman_index, out characterName);
                                    SetPortraitSprite(LeftPortraitImage, portait);
                                    // The built-in sheet is paired with TemporaryGentelmenDesc's
                                    // offsets and animation scheme, the same values
                                    // SetNewSkinFromPath uses for custom skins.
                                    GentelmanSpritesheet gentelmanSpritesheet = new GentelmanSpritesheet(gentelmenDesc._Spritesheet, TemporaryGentelmenDesc._SpritesheetOffsetX, TemporaryGentelmenDesc._SpritesheetOffsetY);
                                    OSAnimationManager.Instance.LoadAnimator(TemporaryGentelmenDesc._AnimationScheme, gentelmanSpritesheet);
                                    MyWorkshopAnimationFrame.SetupGentelman("@TemporaryGenetelman", TemporaryGentelmenDesc._AnimationScheme, gentelmanSpritesheet, TemporaryGentelmenDesc, false);
                                    MyWorkshopAnimationFrame.Ini();
                                    break;
                                }
                                gentelman_index += 1;
                            }
                        }
                        if (found_skin_path == false)
                        {
                            bool was_found = false;
                            foreach (GentelmenListManager.AdditionalSpritesheet additional_spritesheet in GentelmenListManager.AdditionalSpritesheetList)
                            {
                                if (additional_spritesheet._Spritesheet_ID.ToLower() == mod._CharacterData._Spritesheet.ToLower())
                                {
                                    was_found = true;
                                    SetNewSkinFromPath(additional_spritesheet._Path);
                                    Debug.Log("Spritesheet Was Loaded.");
                                    break;
                                }
                            }
                            if (was_found == false)
                            {
                                string skin_path = Path.Combine(mod._InternalData.ModDirectoryPath, mod._NameID);
                                skin_path = Path.Combine(skin_path, "character_skin");
                                skin_path = Path.Combine(skin_path, mod._CharacterData._Spritesheet);
                                if (File.Exists(skin_path))
                                {
                                    SetNewSkinFromPath(skin_path);
                                }
                                else
                                {
                                    // A missing skin file clears the spritesheet, and
                                    // OnDefaultSkinClick then rebuilds the preview from the base
                                    // character.
                                    OnDefaultSkinClick();
                                }
                            }
                        }
                    }
                    else
                    {
                        OnDefaultSkinClick();
                    }
                    found_mod = true;
                    break;
                }
                if (found_mod)
                {
                    break;
                }
            }
            // The listeners fired during loading marked the mod dirty; clearing the flag here
            // makes a freshly loaded mod start clean, so Publish is available right away.
            if (found_mod)
            {
                ModIsDirty = false;
            }
            else
            {
                WorkshopController.LoadModWithID = string.Empty;
            }
            CheckState();
        }
    }

    /// <summary>
    /// Stores the item ID and writes the localized published message into the left name slot, with
    /// the ID put in place of [ITEM_ID].
    /// </summary>
    public void SetNewPublishFileID(ulong newPublishFileID)
    {
        Debug.Log("SetNewPublishFileID: " + newPublishFileID);
        if (ModData != null)
        {
            ModData._PublishedFileID = newPublishFileID;
            LeftPortraitName.text = ScriptLocalization.Get("SteamWorkshop/MOD_PUBLISHED_MESSAGE").Replace("[ITEM_ID]", ModData._PublishedFileID.ToString());
        }
        else
        {
            Debug.LogError("ModData == null");
        }
    }

    /// <summary>
    /// Escape or cancel closes the topmost dialog, one per press, in this order: generic confirm
    /// boxes, the result info box, copy progress, submit progress, then the submit panel (cancel
    /// before close). If none of these is open, it triggers Back.
    /// </summary>
    private void Update()
    {
        if (OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsCancel(-1, true))
        {
            if (GameSettings.TryCloseConfirmBox() == false)
            {
                if (ResultInfoBox && ResultInfoBox.gameObject.GetActive())
                {
                    if (ResultInfoBox.OKButton.gameObject.GetActive() && ResultInfoBox.OKButton.interactable)
                    {
                        ResultInfoBox.OKButton.onClick.Invoke();
                    }
                }
                else if (CopyingProgressPanel && CopyingProgressPanel.gameObject.GetActive())
                {
                    if (CopyingProgressPanel.CloseButton.gameObject.GetActive() && CopyingProgressPanel.CloseButton.interactable)
                    {
                        CopyingProgressPanel.CloseButton.onClick.Invoke();
                    }
                }
                else if (SubmitProgressPanel && SubmitProgressPanel.gameObject.GetActive())
                {
                    if (SubmitProgressPanel.CloseButton.gameObject.GetActive() && SubmitProgressPanel.CloseButton.interactable)
                    {
                        SubmitProgressPanel.CloseButton.onClick.Invoke();
                    }
                }
                else if (SubmitPanel && SubmitPanel.gameObject.GetActive())
                {
                    if (SubmitPanel.CancelButton.gameObject.GetActive() && SubmitPanel.CancelButton.interactable)
                    {
                        SubmitPanel.CancelButton.onClick.Invoke();
                    }
                    else if (SubmitPanel.CloseButton.gameObject.GetActive() && SubmitPanel.CloseButton.interactable)
                    {
                        SubmitPanel.CloseButton.onClick.Invoke();
                    }
                }
                else if (BackButton.CanOnClick && BackButton.interactable && BackButton.gameObject.GetActive())
                {
                    if (BackButton.OnPointerClickAction != null)
                    {
                        BackButton.OnPointerClickAction();
                    }
                    // The escape press is consumed, and the method returns early so the
                    // PublishAfterSave check below waits for the next frame.
                    OSInputController.Instance.UpdateEscape(true);
                    return;
                }
            }
        }
        // PublishAfterSave is cleared as soon as the save confirmation box is no longer shown.
        if (PublishAfterSave)
        {
            if (SaveConfirmBox.gameObject.GetActive() == false)
            {
                PublishAfterSave = false;
            }
        }
    }

    /// <summary>
    /// An ID is accepted for an existing mod without checks. A new ID must be 3 to 32 characters
    /// long and must not match, ignoring case, an owned custom character mod or a built-in row
    /// name. For example, "ab" fails on length, while "Mr_Big" passes when unused.
    /// </summary>
    private void CheckModIDCorrect()
    {
        ModIDIsCorrect = false;
        string incorrectMessage = string.Empty;

        bool editingExistedMod = false;
        if (WorkshopController.LoadModWithID.Length > 0)
        {
            editingExistedMod = true;
        }
        if (editingExistedMod)
        {
            ModIDIsCorrect = true;
        }
        else
        {
            if (ModIDInputField.text.Length < 3 || ModIDInputField.text.Length > 32)
            {
                incorrectMessage = ScriptLocalization.Get("SteamWorkshop/ID_ALPHANUMERIC_INFO");
            }
            else
            {
                bool found = false;
                foreach (WorkshopController.WorkshopMod m in WorkshopController.Instance.AllOwnedCharacterMods)
                {
                    // Uniqueness is checked case-insensitively against custom character mods
                    // already owned, and below against the built-in gentlemen.
                    if(m._NameID.ToLower() == ModIDInputField.text.ToLower() && m._Type == WorkshopController.EModType.CHARACTER_SKIN && m._InternalData.Source == WorkshopController.EModSource.CUSTOM)
                    {
                        found = true;
                        break; 
                    }
                }
                // Array.Exists compares every built-in row name in lower case, so "Mr_Big" and
                // "mr_big" count as the same ID.
                if(found || Array.Exists(GentelmenList.Instance.rowNames, n => n.ToLower() == ModIDInputField.text.ToLower()))
                {
                    incorrectMessage = ScriptLocalization.Get("SteamWorkshop/ID_EXIST_INFO");
                }
                else
                {
                    ModIDIsCorrect = true;
                }
            }
        }

        if (!ModIDIsCorrect)
        {
            ModIDWarningText.gameObject.SetActive(true);
            ModIDWarningText.text = incorrectMessage;
        }
        else
        {
            ModIDWarningText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// CheckCanSave must run first, because CheckCanPublish reads the Save button state and
    /// ModIsComplete that it sets.
    /// </summary>
    private void CheckState(bool notify = false)
    {
        CheckCanSave(notify);
        CheckCanPublish();
        // Delete needs a mod on disk, which the locked ID field signals (it is locked on load and
        // after a successful save), plus a non-empty stored ID.
        bool canDelete = ModIDInputField.interactable == false && ModData._NameID.Length > 0;
        if (DeleteButton.interactable != canDelete)
        {
            DeleteButton.SetInteractable(canDelete);
        }
    }

    /// <summary>
    /// Field checks run in order: base character, ID, name, biography. Only the first failing field
    /// is highlighted when notify is true, and the weakness field is not checked.
    /// </summary>
    private void CheckCanSave(bool notify = false)
    {
        bool canSave = true;

        if (ModedCharacterDropDown.value <= 0)
        {
            if (notify)
            {
                CanvasController.Instance.ShowElementFrameNotify(ModedCharacterDropDown.transform as RectTransform);
            }
            canSave = false;
        }
        else
        {
            // A name that produced an empty or rejected ID is reported on the name field, because
            // the ID is derived from the name.
            if ((!ModIDIsCorrect || ModIDInputField.text.Length <= 0) && NameInputField.text.Length > 0)
            {
                if (notify)
                {
                    CanvasController.Instance.ShowElementFrameNotify(NameInputField.transform as RectTransform);
                }
                canSave = false;
            }
            else if (NameInputField.text.Length <= 0)
            {
                if (notify)
                {
                    CanvasController.Instance.ShowElementFrameNotify(NameInputField.transform as RectTransform);
                }
                canSave = false;
            }
            else if (BiographyInputField.text.Length <= 0)
            {
                if (notify)
                {
                    CanvasController.Instance.ShowElementFrameNotify(BiographyInputField.transform as RectTransform);
                }
                canSave = false;
            }
        }

        // Completeness is recorded before the dirty gate. A complete mod with no unsaved edits
        // therefore has Save disabled but still counts as complete for publishing.
        ModIsComplete = canSave;

        if (ModIsDirty == false)
        {
            canSave = false;
        }
        
        if (SaveButton.interactable != canSave)
        {
            SaveButton.SetInteractable(canSave);            
        }

        // The revert buttons are enabled only when an external skin or voice is set, since
        // otherwise the base character's assets are already in use.
        bool hasExternalSkin = WorkshopController.IsExternalSkin(ModData._CharacterData._Spritesheet);
        if (DefaultSkinButton.interactable != hasExternalSkin)
        {
            DefaultSkinButton.interactable = hasExternalSkin;
        }
        bool hasExternalVoice = WorkshopController.IsExternalVoice(ModData._CharacterData._VO_ID);
        if (DefaultVoiceButton.interactable != hasExternalVoice)
        {
            DefaultVoiceButton.interactable = hasExternalVoice;
        }
    }

    /// <summary>
    /// Publishing needs a saved, complete mod. For example, editing the bio makes the mod dirty:
    /// Save turns on and Publish off. After a successful save, Save turns off and Publish turns on.
    /// With notify set, the Save button is highlighted as the blocker.
    /// </summary>
    private void CheckCanPublish(bool notify = false)
    {
        bool canPublish = true;

        // The Save button being enabled means there are unsaved changes, so publishing is refused.
        if (SaveButton.IsActive() && SaveButton.interactable)
        {
            if (notify)
            {
                CanvasController.Instance.ShowElementFrameNotify(SaveButton.transform as RectTransform);
            }
            canPublish = false;
        }
        if (ModIsDirty || !ModIsComplete)
        {
            canPublish = false;
        }
        if (PublishButton.interactable != canPublish)
        {
            PublishButton.SetInteractable(canPublish);
        }
    }    
 
    public void OnSelect()
    {
        IgnoreHit = false;
        SelectInInfo = false;
    }

    /// <summary>
    /// Replays the base-character change for the current dropdown value, which rebuilds the
    /// portraits and the preview.
    /// </summary>
    public void RefreshGraphics()
    {
        OnModedCharacterChanged(ModedCharacterDropDown.value);
    }

    /// <summary>
    /// Applies a dropdown choice. Option 0 clears the base character. Any other option shows the
    /// base's weakness and portrait and, unless a custom skin is set, takes the base's spritesheet
    /// for the preview and left portrait. It then decides whether the voice should follow the new
    /// base.
    /// </summary>
    private void OnModedCharacterChanged(int index)
    {
        string prevID = ModData._CharacterData._ModedCharacterNameID;
        string currentVOID = string.Empty;
        if (index > 0)
        {
            // The index is shifted by one because option 0 is the prompt.
            string characterNameID = GentelmenList.Instance.rowNames[index - 1];
            ModData._CharacterData._ModedCharacterNameID = characterNameID;
            GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc(characterNameID, false);
            if (gentelmanDesc == null)
            {
                Debug.LogError("gentelmenDesc == null");
                WeaknessInputField.text = "Error - gentelmenDesc == null!";
            }
            else
            {
                WeaknessInputField.text = gentelmanDesc._VulnerabilityDesc;
                string characterName = string.Empty;
                Sprite portait = GentelmanManager.Instance.GetPortraitAndName(characterNameID, out characterName);
                SetPortraitSprite(RightPortraitImage, portait);
                // A custom skin survives a base change; only a non-external spritesheet is
                // replaced by the new base's sheet.
                if (!WorkshopController.IsExternalSkin(ModData._CharacterData._Spritesheet))
                {
                    ModData._CharacterData._Spritesheet = gentelmanDesc._Spritesheet;
                    SetPortraitSprite(LeftPortraitImage, RightPortraitImage.sprite);
                    GentelmanSpritesheet gentelmanSpritesheet = new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY);
                    OSAnimationManager.Instance.LoadAnimator(gentelmanDesc._AnimationScheme, gentelmanSpritesheet);
                    MyWorkshopAnimationFrame.SetupGentelman(characterNameID, gentelmanDesc._AnimationScheme, gentelmanSpritesheet, gentelmanDesc, false);
                    MyWorkshopAnimationFrame.Ini();
                }
                currentVOID = gentelmanDesc._VO_ID;
            }
        }
        else
        {
            SetPortraitSprite(RightPortraitImage, null);
            ModData._CharacterData._ModedCharacterNameID = string.Empty;
            WeaknessInputField.text = string.Empty;
        }

        if (!WorkshopController.IsExternalVoice(ModData._CharacterData._VO_ID))
        {
            // prevVOID starts as the previous character ID and is replaced by that character's
            // voice ID when its row is found.
            string prevVOID = prevID;
            GentelmenListRow prevGentelmanDesc = GentelmenListManager.GetGentelmanDesc(prevID, false);
            if(prevGentelmanDesc!= null)
            {
                prevVOID = prevGentelmanDesc._VO_ID;
            }
            // The preview voice switches to the new base only when it was empty or still the
            // previous base's voice. For example, going from base A to base B with A's voice
            // selected gives B's voice; ModData's own _VO_ID is cleared, so the save writes the
            // base voice.
            if(TemporaryGentelmenDesc._VO_ID == string.Empty || TemporaryGentelmenDesc._VO_ID == prevVOID || ModData._CharacterData._VO_ID == string.Empty || ModData._CharacterData._VO_ID == prevVOID)
            {
                ModData._CharacterData._VO_ID = string.Empty;
                TemporaryGentelmenDesc._VO_ID = currentVOID;
            }
        }

        // The introduction clip plays on every change except the first one made while a mod is
        // loading.
        if (WasFirstOnModedCharacterChanged || WorkshopController.LoadModWithID.Length <= 0)
        {
            PlaySpecialClip("INTRODUCTION");
        }
        WasFirstOnModedCharacterChanged = true;
    }

    /// <summary>
    /// Marks the mod dirty only when a skin was actually set. After clearing it,
    /// OnModedCharacterChanged finds no external skin and restores the base character's sheet.
    /// </summary>
    private void OnDefaultSkinClick()
    {
        Debug.Log("OnDefaultSkinClick");
        if (ModData._CharacterData._Spritesheet != string.Empty)
        {
            SetDirty();
        }
        ModData._CharacterData._Spritesheet = TemporaryGentelmenDesc._Spritesheet = string.Empty;
        OnModedCharacterChanged(ModedCharacterDropDown.value);
        CheckState();
    }

    /// <summary>
    /// Opens a PNG file picker rooted in the custom-content folder, creating the folder if needed.
    /// A picked file goes to SetNewSkinFromPath; a cancelled or failed pick leaves everything
    /// unchanged.
    /// </summary>
    private void OnOverrideSkinClick()
    {
        Debug.Log("OnOverrideSkinClick");
        var extensions = new[] { new ExtensionFilter("OhSir skin texture files ", "png") };
        string customContentDir = WorkshopController.Instance.GetCustomContentLocalization();
        string pickedFile = string.Empty;
        try
        {
            if (Directory.Exists(customContentDir) == false)
            {
                Debug.LogError("customContentDir not exist!: " + customContentDir);
                Directory.CreateDirectory(customContentDir);
            }
            string initialSkinsFilderPath = customContentDir;
            initialSkinsFilderPath = initialSkinsFilderPath.Replace(@"\", "/");
            var paths = StandaloneFileBrowser.OpenFilePanel("Choose Gentelman Skin Texture", initialSkinsFilderPath, extensions, false);
            if (paths.Length > 0 && paths[0].Length > 0)
            {
                pickedFile = Uri.UnescapeDataString(paths[0]);
                pickedFile = pickedFile.Replace("file:///", "/");
                pickedFile = pickedFile.Replace(@"\", "/");
            }
            Debug.Log(pickedFile);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
        if (pickedFile.Length > 0)
        {
            SetNewSkinFromPath(pickedFile);
        }
    }

    /// <summary>
    /// Loads the skin texture and cuts a PortraitSize square at the portrait offsets from
    /// TemporaryGentelmenDesc. The offset is counted from the top, but Unity texture rectangles
    /// start at the bottom, so y is flipped. For example, a height of 512 and offset 10 gives y =
    /// 512 - 10 - 43 = 459.
    /// </summary>
    public Sprite GetPortraitFromFile(string skin_file_path)
    {
        Texture2D skinTexture = GentelmenListManager.LoadGentelmanTexture(skin_file_path, true, false);
        Sprite portrait = Sprite.Create(skinTexture, new Rect(TemporaryGentelmenDesc._PortaitOffsetX, skinTexture.height - TemporaryGentelmenDesc._PortaitOffsetY - PortraitSize, WorkshopEditorController.PortraitSize, WorkshopEditorController.PortraitSize), new Vector2(0.5f, 0.5f), 50f);
        portrait.name = "WorkshopEditorController_GetPortraitFromFile";
        return portrait;
    }

    /// <summary>
    /// Accepts an existing file whose path contains ".png" in any case. It stores the path in both
    /// data objects, rebuilds the animated preview and left portrait, and marks the mod dirty.
    /// During loading that flag is cleared afterwards by PerformLoadMod.
    /// </summary>
    private void SetNewSkinFromPath(string source_skin_path)
    {
        Debug.Log("SetNewSkinFromPath: '" + source_skin_path + "'");

        if (WasStart)
        {
            VOPlayer.Instance.SkipAudio();
        }

        if (File.Exists(source_skin_path) == false)
        {
            Debug.LogError("source_skin_path not exist!: " + source_skin_path);
            return;
        }
        // The check looks for ".png" anywhere in the lower-cased path, not only at the end.
        if (source_skin_path.ToLower().Contains(".png") == false)
        {
            Debug.LogError("source_skin_path is not a png file!: " + source_skin_path);
            return;
        }
        Debug.Log("LoadAnimator: " + source_skin_path);

        // Both ModData and TemporaryGentelmenDesc get the full source path here; SaveModCoroutine
        // later reduces it to a file name in the saved copy.
        ModData._CharacterData._Spritesheet = TemporaryGentelmenDesc._Spritesheet = source_skin_path;
        {
            GentelmanSpritesheet newSpritesheet = new GentelmanSpritesheet(TemporaryGentelmenDesc._Spritesheet, TemporaryGentelmenDesc._SpritesheetOffsetX, TemporaryGentelmenDesc._SpritesheetOffsetY);
            OSAnimationManager.Instance.LoadAnimator(TemporaryGentelmenDesc._AnimationScheme, newSpritesheet);
            MyWorkshopAnimationFrame.SetupGentelman("@TemporaryGenetelman", TemporaryGentelmenDesc._AnimationScheme, newSpritesheet, TemporaryGentelmenDesc, false);
            MyWorkshopAnimationFrame.Ini();
            SetPortraitSprite(LeftPortraitImage, GetPortraitFromFile(source_skin_path));
            SetDirty();
            CheckState();
        }
    }

    /// <summary>
    /// Opens a folder picker in the custom-content folder. The folder is used only if
    /// CheckIsVoiceOverAtPath accepts it, and a rejected folder also shows an info message.
    /// </summary>
    private void OnOverrideVoiceClick()
    {
        Debug.Log("OnOverrideVoiceClick");

        if (WasStart)
        {
            VOPlayer.Instance.SkipAudio();
        }
        
        string new_voice_path = string.Empty;
        try
        {
            string voiceFilderPath = WorkshopController.Instance.GetCustomContentLocalization();
            if (Directory.Exists(voiceFilderPath) == false)
            {
                Debug.LogError("myWorkshopDir not exist!: " + voiceFilderPath);
                Directory.CreateDirectory(voiceFilderPath);
            }
            string initialVoiceFilderPath = voiceFilderPath;
            initialVoiceFilderPath = initialVoiceFilderPath.Replace(@"\", "/");
            // The folder path gets the same unescaping and slash normalising as the skin picker.
            var paths = StandaloneFileBrowser.OpenFolderPanel("Choose Folder With New VoiceOver", initialVoiceFilderPath, false);
            string pickedFolder = string.Empty;
            if (paths.Length > 0 && paths[0].Length > 0)
            {
                pickedFolder = Uri.UnescapeDataString(paths[0]);
                pickedFolder = pickedFolder.Replace("file:///", "/");
                pickedFolder = pickedFolder.Replace(@"\", "/");
            }
            if (pickedFolder.Length > 0 && CheckIsVoiceOverAtPath(pickedFolder))
            {
                new_voice_path = pickedFolder;
            }
            Debug.Log(pickedFolder);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
        if (new_voice_path.Length > 0)
        {
            SetNewVoiceFromPath(new_voice_path);
        }
    }

    /// <summary>
    /// Registers a new voice folder once, using the path as both ID and path, and loads it for
    /// selection. It then sets the path as the voice in both data objects. After Start it also
    /// plays the introduction and marks the mod dirty; during loading it only assigns.
    /// </summary>
    private void SetNewVoiceFromPath(string new_voice_path)
    {
        Debug.Log("SetNewVoiceFromPath: " + new_voice_path);
        if (new_voice_path.Length > 0)
        {
            // AdditionalVOContains prevents the same folder from being added and loaded twice when
            // it is picked again.
            if (GentelmenListManager.AdditionalVOContains(new_voice_path) == false)
            {
                GentelmenListManager.AdditionalVO additonal = new GentelmenListManager.AdditionalVO();
                additonal._VO_ID = new_voice_path;
                additonal._Path = new_voice_path;
                GentelmenListManager.AdditionalVOList.Add(additonal);
                VOManager.Instance.LoadForSelection(new_voice_path, string.Empty);
            }
            
            ModData._CharacterData._VO_ID = TemporaryGentelmenDesc._VO_ID = new_voice_path;
            
            if (WasStart)
            {
                if (WasFirstOnModedCharacterChanged || WorkshopController.LoadModWithID.Length <= 0)
                {
                    PlaySpecialClip("INTRODUCTION");
                }
                SetDirty();
            }
            CheckState();
        }
    }

    /// <summary>
    /// Stops any playing audio and looks up the clip in the current preview voice. For an external
    /// voice without that clip, it falls back to the base character's voice. It logs when nothing
    /// is found and plays the clip only if one was resolved.
    /// </summary>
    public void PlaySpecialClip(string clipName)
    {
        VOPlayer.Instance.SkipAudio();
        AudioClip clip = null;
        if(TemporaryGentelmenDesc._VO_ID.Length > 0)
        {
            clip = VOManager.Instance.GetSpecialClip(TemporaryGentelmenDesc._VO_ID, clipName);
        }
        if (clip == null)
        {
            if(WorkshopController.IsExternalVoice(TemporaryGentelmenDesc._VO_ID))
            {
                // The fallback needs a chosen base character with a voice ID; with neither, the
                // clip stays null and only an error is logged.
                if (ModData != null && ModData._CharacterData._ModedCharacterNameID.Length > 0)
                {
                    GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc(ModData._CharacterData._ModedCharacterNameID, true);
                    if (gentelmanDesc != null && gentelmanDesc._VO_ID.Length > 0)
                    {
                        clip = VOManager.Instance.GetSpecialClip(gentelmanDesc._VO_ID, clipName);
                        if (clip == null)
                        {
                            Debug.LogError("No _ModedCharacterNameID Clip: " + clipName);
                        }
                    }
                }
                if (clip == null)
                {
                    Debug.LogError("No Custom VO Clip: " + clipName);
                }
                else
                {
                    if (GameSettings.Instance.ShowOtherLogs)
                        Debug.Log("No Custom VO Clip: " + clipName + " but loaded from base character.");
                }
            }
            else if (TemporaryGentelmenDesc._VO_ID.Length > 0)
            {
                Debug.LogError("No Clip: " + clipName);
            }
        }
        if (clip != null)
        {
            VOPlayer.Instance.PlayStereo(clip, null, 0f, 1f, 1f, 0f);
        }

    }
    /// <summary>
    /// A folder counts as voice-over when at least one direct subfolder is named atoms, scenes or
    /// specials, ignoring case. For example, a folder holding "Scenes" and "music" gives a count of
    /// 1 and passes. A missing or non-matching folder also shows an info box.
    /// </summary>
    private bool CheckIsVoiceOverAtPath(string voice_path)
    {
        Debug.Log("CheckIsVoiceOverAtPath: " + voice_path);
        if (Directory.Exists(voice_path))
        {
            DirectoryInfo characterVODir = new DirectoryInfo(voice_path);
            if (characterVODir != null)
            {
                int propper_directory_count = 0;
                DirectoryInfo[] dirs = characterVODir.GetDirectories();
                foreach (DirectoryInfo dir in dirs)
                {
                    string lower_name = dir.Name.ToLower();
                    if (lower_name == "atoms" || lower_name == "scenes" || lower_name == "specials")
                    {
                        propper_directory_count += 1;
                    }
                }
                if(propper_directory_count > 0)
                {
                    Debug.Log("Is Voice Over at this Path");
                    return true;
                }
            }
        }
        Debug.LogError("There Is no Voice Over at this Path");
        PrintInfoBox("There is no proper Voice Over at Path: \"" + voice_path + "\"");
        return false;
    }

    /// <summary>
    /// Marks the mod dirty only when a voice was set. With ModData's voice empty,
    /// OnModedCharacterChanged restores the base character's voice to the preview.
    /// </summary>
    private void OnDefaultVoiceClick()
    {
        Debug.Log("OnDefaultVoiceClick");
        if (ModData._CharacterData._VO_ID != string.Empty)
        {
            SetDirty();
        }
        ModData._CharacterData._VO_ID = TemporaryGentelmenDesc._VO_ID = string.Empty;
        OnModedCharacterChanged(ModedCharacterDropDown.value);
        CheckState();
    }

    /// <summary>
    /// Only the fact of a change is recorded; OnFadedOut applies the toggle's final state to
    /// HiddenMods when leaving.
    /// </summary>
    private void OnModActiveToggleChanged(bool value)
    {
        if (WasStart)
        {
            WasSomeModsChanges = true;
        }
    }

    public void OnBack()
    {
        Debug.Log("OnBack");

        if (WasStart)
        {
            VOPlayer.Instance.SkipAudio();
        }

        this.IgnoreHit = false;
        // Only EDITING reacts, so pressing Back again while already leaving does nothing.
        if (this.State == EditorState.EDITING)
        {
            TryBackToMainMenu();
        }
 
    }

    /// <summary>
    /// Unsaved edits open the exit confirmation; its accept button clears the dirty flag and calls
    /// this method again.
    /// </summary>
    private void TryBackToMainMenu()
    {
        Debug.Log("TryBackToMainMenu");
        if (ModIsDirty)
        {
            ExitWithoutSaveConfirmBox.gameObject.SetActive(true);
        }
        else
        {
            SwitchState(EditorState.BACK_TO_WORKSHOP);
        }
    }

    public void OnPublishMod()
    {
        if (WasStart)
        {
            VOPlayer.Instance.SkipAudio();
        }

        // CheckCanSave runs first without highlights so ModIsComplete and the Save button state
        // are current; then the publish check highlights the Save button if it blocks publishing.
        CheckCanSave();
        CheckCanPublish(true);
        if (PublishButton.IsActive() && PublishButton.interactable)
        {
            TryPublishMod();
        }
    }
    /// <summary>
    /// The submit panel takes over the publish flow from here; WasSomeModsChanges makes leaving
    /// reload the mod list.
    /// </summary>
    private void TryPublishMod()
    {
        SubmitPanel.gameObject.SetActive(true);
        SubmitPanel.Initialize(ModData);
        WasSomeModsChanges = true;
    }

    public void OnDeleteMod()
    {
        if (WasStart)
        {
            VOPlayer.Instance.SkipAudio();
        }

        CheckState();
        // The checks are repeated after CheckState so the confirm box opens only for a saved mod.
        if (!ModIDInputField.interactable && DeleteButton.IsActive() && DeleteButton.interactable)
        {
            DeleteConfirmBox.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Refuses when no mod directory is recorded or it no longer exists. Otherwise it deletes the
    /// directory with all its contents, the .osm file, preview, skin and voice copies, and then
    /// leaves the editor. A failed delete shows the error and stays.
    /// </summary>
    private void PerformDeleteMod()
    {
        if (ModData._InternalData.ModDirectoryPath.Length <= 0)
        {
            PrintInfoBox("PerformDeleteMod - ModDirectoryPath is empty!");
            return;
        }
        if (Directory.Exists(ModData._InternalData.ModDirectoryPath) == false)
        {
            PrintInfoBox("PerformDeleteMod - Mod Directory doesn't exist! " + ModData._InternalData.ModDirectoryPath);
            return;
        }
        // Set before deleting so that leaving saves GameState and reloads the custom mod list.
        WasSomeModsChanges = true;
        SetDirty();
        try
        {
            Directory.Delete(ModData._InternalData.ModDirectoryPath, true);
            SwitchState(EditorState.BACK_TO_WORKSHOP);
        }
        catch (Exception ex)
        {
            PrintInfoBox("Delete Mod Fail! " + ex);
        }
    }

    /// <summary>
    /// Re-evaluates with field highlights, then asks for confirmation. The save itself starts from
    /// the confirm box's accept button.
    /// </summary>
    public void OnSaveMod()
    {
        if (WasStart)
        {
            VOPlayer.Instance.SkipAudio();
        }

        CheckCanSave(true);
        CheckCanPublish();
        if (SaveButton.IsActive() && SaveButton.interactable)
        {
            SaveConfirmBox.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Copies only .wav files from the chosen voice folder into the mod folder. It shows byte
    /// progress, waits for the recursive DirectoryCopy through the shared counter, then reports the
    /// result in VoCopyingSuccessed. Any error text or a cancel counts as failure.
    /// </summary>
    private IEnumerator CopyVoCoroutine(string voFullPath, string characterVOSaveDir, bool showProgressBar = true)
    {
        Debug.Log("Start CopyVoCoroutine...");
        BreakCopying = false;
        DuringCopyingDirsCount = 0;
        CopyingResult = string.Empty;
        VoCopyingSuccessed = true;
        long bytes_to_copy = 0;
        if (Directory.Exists(voFullPath) == false)
        {
            CopyingResult += "\nVoice Over Source Directory doesnt'e exist! " + voFullPath;
            // With no source folder the done signal is set at once, so the wait below returns
            // immediately and the error is reported.
            DuringCopyingDirsCount = -1;
        }
        else
        {
            try
            {
                Debug.Log("copying vo...");
                // The total .wav size, as reported by GetDirectorySize, becomes the progress bar's
                // TotalBytes; DirectoryCopy adds each file's length to CurrentBytes.
                bytes_to_copy = WorkshopController.GetDirectorySize(voFullPath, true, new string[] { ".wav" });
                if (showProgressBar)
                {
                    CopyingProgressPanel.gameObject.SetActive(true);
                    CopyingProgressPanel.Reset();
                    CopyingProgressPanel.SetCloseButtonInteractable(true);
                    // Closing the panel during the copy cancels it at the next file boundary. The
                    // listeners left by an earlier copy (its cancel, and the close that the
                    // panel's SetFinished adds) are removed first.
                    CopyingProgressPanel.CloseButton.onClick.RemoveAllListeners();
                    CopyingProgressPanel.CloseButton.onClick.AddListener(delegate {
                        BreakCopying = true;
                    });
                    CopyingProgressPanel.TotalBytes = bytes_to_copy;
                    CopyingProgressPanel.UpdateProgress(ScriptLocalization.Get("SteamWorkshop/COPYING_VO_FILES"), string.Empty, -1f, -1, -1);
                }
                // Started without yielding on it; this coroutine tracks completion through the
                // counter, which DirectoryCopy also updates while recursing into subfolders.
                StartCoroutine(DirectoryCopy(voFullPath, characterVOSaveDir, true, showProgressBar, new string[] { ".wav" }));
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                VoCopyingSuccessed = false;
                SaveResult += "Copy Voice Over directory fail: " + ex + "\n\n";
                DuringCopyingDirsCount = -1;
            }
        }
        // Waits until DirectoryCopy signals completion by driving DuringCopyingDirsCount below
        // zero (set at once when no copy could start), or until the user cancels. The counter was
        // reset to 0 above, so this cannot pass before the first DirectoryCopy call has run.
        yield return new WaitUntil(() => { return (DuringCopyingDirsCount < 0 || BreakCopying); });
        if(CopyingResult.Length > 0)
        {
            PrintInfoBox("Copying Voice Over FAIL!\n" + CopyingResult);
        }
        if (showProgressBar)
        {
            // Only a clean, uncancelled copy hides the panel. On failure it stays open with the
            // failure text until the user closes it.
            if (!BreakCopying && VoCopyingSuccessed)
            {
                CopyingProgressPanel.SetFinished(true, ScriptLocalization.Get("SteamWorkshop/COPYING_SUCCESS"));
                CopyingProgressPanel.gameObject.SetActive(false);
            }
            else
            {
                CopyingProgressPanel.SetFinished(true, ScriptLocalization.Get("SteamWorkshop/COPYING_FAIL"));
            }
        }
        // Errors collected during the copy, or a cancel, override the success flag set at the
        // start.
        if (CopyingResult.Length > 0 || BreakCopying)
        {
            VoCopyingSuccessed = false;
        }
        // After a short pause the shared statics are reset, so the next copy starts from a clean
        // state.
        yield return new WaitForSeconds(0.1f);

        BreakCopying = false;
        DuringCopyingDirsCount = -1;
        CopyingResult = string.Empty;
        VoCopyingFinished = true;
        Debug.Log("End CopyVoCoroutine");
        yield break;
    }

    /// <summary>
    /// Starts the save coroutine and returns at once; the save runs over later frames, and its
    /// outcome reaches the caller through actionOnFinish.
    /// </summary>
    public bool PerformSaveMod(bool fromPublish = false, Action<bool> actionOnFinish = null, bool saveOnlyModFile = false, bool showCopyingVOProgressBar = true)
    {
        Debug.Log("PerformSaveMod()");
        bool success = false;
        SaveResult = string.Empty;
        string customContentDir = WorkshopController.Instance.GetCustomContentLocalization();
        StartCoroutine(SaveModCoroutine(customContentDir, fromPublish, actionOnFinish, saveOnlyModFile, showCopyingVOProgressBar));
        return success;
    }

    /// <summary>
    /// Writes the mod under customContentDir. For NameID "Mr_Big" the layout is Mr_Big/Mr_Big.osm
    /// and Mr_Big/Mr_Big_th.png, plus Mr_Big/Mr_Big/character_skin and Mr_Big/Mr_Big/voice_over.
    /// Directory-creation failures stop the save. Preview, skin and voice copy errors are only
    /// added to SaveResult, but a failed voice copy still marks the save failed.
    /// </summary>
    private IEnumerator SaveModCoroutine(string customContentDir, bool fromPublish = false, Action<bool> actionOnFinish = null, bool saveOnlyModFile = false, bool showCopyingVOProgressBar = true)
    {
        Debug.Log("Start SaveModCoroutine...");
        bool success = false;
        {
            bool copyingVoOK = true;
            {
                bool isImportatnException = false;
                {
                    bool canContinue = true;
                    // Saves that do not come from the publish flow flag the mod data as dirty once
                    // any edit was made in this session.
                    if (!fromPublish && WasSomeChangesBeforeSubmit)
                    {
                        ModData._IsDirty = true;
                    }

                    if (!Directory.Exists(customContentDir))
                    {
                        Debug.Log("Creating CustomContent directory: " + customContentDir);
                        try
                        {
                            Directory.CreateDirectory(customContentDir);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                            SaveResult += "Create CustomContent Directory fail: " + ex;
                            isImportatnException = true;
                        }
                    }

                    if (!isImportatnException)
                    {
                        // saveDir holds the .osm file and the preview image; the nested
                        // modContentSaveDir below holds the skin and voice folders.
                        string saveDir = Path.Combine(customContentDir, ModData._NameID);
                        if (!Directory.Exists(saveDir))
                        {
                            try
                            {
                                Debug.Log("Creating mod directory: " + saveDir);
                                Directory.CreateDirectory(saveDir);
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError(ex);
                                SaveResult += "Create mod Directory fail: " + ex;
                                isImportatnException = true;                                
                            }
                        }

                        if(!isImportatnException)
                        {
                            string modContentSaveDir = Path.Combine(saveDir, ModData._NameID);
                            if(canContinue)
                            {
                                // The file is written from a separate object, so ModData keeps
                                // full source paths for further editing while the saved data gets
                                // names relative to the mod folder.
                                WorkshopController.WorkshopMod modDataFile = new WorkshopController.WorkshopMod();
                                ModData.CopyTo(modDataFile, true);
                                {
                                    // An empty ID or "0" means none was assigned yet, so one is
                                    // generated from ModData with GetModID.
                                    string thisModID = ModData._InternalData.ID;
                                    if (thisModID.Length <= 0 || thisModID == "0")
                                    {
                                        thisModID = WorkshopController.GetModID(ModData);
                                    }

                                    string previewImageFullPath = ModData._InternalData.PreviewImagePath;
                                    // The preview is always saved as <NameID>_th.png next to the
                                    // .osm file.
                                    string copyPreviewImageFileDest = ModData._NameID + "_th.png";                                    
                                    if (previewImageFullPath.Length > 0)
                                    {
                                        if (!saveOnlyModFile)
                                        {
                                            Debug.Log("previewImageFullPath " + previewImageFullPath);
                                            string copyPreviewImageFilePath = Path.Combine(saveDir, copyPreviewImageFileDest);
                                            Debug.Log("copyPreviewImageFileDest " + copyPreviewImageFilePath);
                                            // Full paths are compared so that re-saving a loaded
                                            // mod, whose preview already lives at the destination,
                                            // does not copy a file onto itself.
                                            if (Path.GetFullPath(previewImageFullPath) != Path.GetFullPath(copyPreviewImageFilePath))
                                            {
                                                try
                                                {
                                                    Debug.Log("Copy preview image " + previewImageFullPath);
                                                    File.Copy(previewImageFullPath, copyPreviewImageFilePath, true);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Debug.LogError(ex);
                                                    SaveResult += "Copy preview image fail: " + ex + "\n\n";
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("No preview image");
                                    }



                                    // Created even when the skin is built in, because everything
                                    // after it depends on this step succeeding.
                                    string characterSkinSaveDir = Path.Combine(modContentSaveDir, "character_skin");
                                    if (!Directory.Exists(characterSkinSaveDir))
                                    {
                                        {
                                            try
                                            {
                                                Debug.Log("Creating character_skin directory: " + characterSkinSaveDir);
                                                Directory.CreateDirectory(characterSkinSaveDir);
                                            }
                                            catch (Exception ex)
                                            {
                                                Debug.LogError(ex);
                                                SaveResult += "Create character_skin Directory fail: " + ex;
                                                isImportatnException = true;
                                            }
                                        }
                                    }
                                    if (!isImportatnException)
                                    {
                                        // A custom skin is stored in the file as its file name
                                        // only, and the file is copied into character_skin.
                                        // PerformLoadMod joins that name back onto the mod folder.
                                        string skinFullPath = modDataFile._CharacterData._Spritesheet;
                                        if (skinFullPath.Length > 0)
                                        {
                                            if (!GentelmenListManager.CheckSpritesheetIsBuiltIn(skinFullPath))
                                            {
                                                string skinFileName = Path.GetFileName(skinFullPath);
                                                modDataFile._CharacterData._Spritesheet = skinFileName;
                                                if (!saveOnlyModFile)
                                                {
                                                    string copySkinFileDest = Path.Combine(characterSkinSaveDir, Path.GetFileName(skinFullPath));
                                                    if (Path.GetFullPath(skinFullPath) != Path.GetFullPath(copySkinFileDest))
                                                    {
                                                        try
                                                        {
                                                            Debug.Log("Copy skin texture " + skinFullPath);
                                                            File.Copy(skinFullPath, copySkinFileDest, true);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Debug.LogError(ex);
                                                            SaveResult += "Copy skin texture fail: " + ex + "\n\n";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (modDataFile._CharacterData._ModedCharacterNameID.Length > 0)
                                        {
                                            // With no skin chosen, the base character's
                                            // spritesheet is written, so the saved mod still names
                                            // a sheet whenever its base is known.
                                            GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc(modDataFile._CharacterData._ModedCharacterNameID, false);
                                            if (gentelmanDesc != null)
                                            {
                                                modDataFile._CharacterData._Spritesheet = gentelmanDesc._Spritesheet;
                                            }
                                        }

                                        // A custom voice folder's .wav files are copied into
                                        // voice_over, and the saved _VO_ID becomes the mod ID
                                        // instead of the local folder path. With no voice chosen,
                                        // the base character's voice ID is written.
                                        string voFullPath = modDataFile._CharacterData._VO_ID;
                                        if (voFullPath.Length > 0)
                                        {
                                            if (!GentelmenListManager.CheckVOIsBuiltIn(voFullPath))
                                            {
                                                Debug.Log("copying vo dir" + voFullPath);
                                                string characterVOSaveDir = Path.Combine(modContentSaveDir, "voice_over");
                                                if (!Directory.Exists(characterVOSaveDir))
                                                {
                                                    {
                                                        try
                                                        {
                                                            Debug.Log("Creating voice_over directory: " + characterVOSaveDir);
                                                            Directory.CreateDirectory(characterVOSaveDir);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Debug.LogError(ex);
                                                            SaveResult += "Create voice_over Directory fail: " + ex;
                                                            isImportatnException = true;
                                                        }
                                                    }
                                                }
                                                if (!isImportatnException)
                                                {
                                                    if (!saveOnlyModFile && Path.GetFullPath(voFullPath) != Path.GetFullPath(characterVOSaveDir))
                                                    {
                                                        // The save waits here until the voice copy and its
                                                        // progress panel finish.
                                                        yield return StartCoroutine(CopyVoCoroutine(voFullPath, characterVOSaveDir, showCopyingVOProgressBar));
                                                        if (!VoCopyingSuccessed)
                                                        {
                                                            copyingVoOK = false;
                                                        }
                                                    }
                                                    // The ID swap happens even when the copy was skipped
                                                    // because only the mod file is saved or the source
                                                    // is already the destination folder.
                                                    modDataFile._CharacterData._VO_ID = thisModID;
                                                }
                                            }
                                        }
                                        else if (modDataFile._CharacterData._ModedCharacterNameID.Length > 0)
                                        {
                                            GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc(modDataFile._CharacterData._ModedCharacterNameID, false);
                                            if (gentelmanDesc != null)
                                            {
                                                modDataFile._CharacterData._VO_ID = gentelmanDesc._VO_ID;
                                            }
                                        }

                                        // The .osm file holds the JSON produced by JsonUtility
                                        // from modDataFile.
                                        string modSaveFilePath = Path.Combine(saveDir, modDataFile._NameID + ".osm");
                                        Debug.Log("Writing mod file to " + modSaveFilePath);

                                        // Only the copy's internal data is cleared before
                                        // serialising; ModData's own internal data is updated
                                        // below after the write succeeds.
                                        modDataFile._InternalData = null;

                                        try
                                        {
                                            string modJSONString = JsonUtility.ToJson(modDataFile);
                                            File.WriteAllText(modSaveFilePath, modJSONString);
                                            success = true;

                                            // After the first successful write the mod has an ID
                                            // and a directory. The ID field is locked for good,
                                            // which also stops UpdateID from regenerating it and
                                            // lets Delete be used.
                                            ModData._InternalData.ID = thisModID;
                                            ModData._InternalData.ModDirectoryPath = saveDir;

                                            ModIDInputField.interactable = false;
                                            ModIDInputField.textComponent.color = GameSettings.Instance.FontColorDisabled;

                                            GameSettings.Instance.SetGentelmanOneId(thisModID);
                                            // After a first save made from the workshop main menu,
                                            // leaving returns to the selection scene, filtered to
                                            // custom mods, instead of the menu.
                                            if (WorkshopController.PreviousSceneNameID == "workshop_main_menu")
                                            {
                                                WorkshopController.Instance.VisibleModsBySource = WorkshopController.EModSource.CUSTOM;
                                                WorkshopController.PreviousSceneNameID = "workshop_selection";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Debug.LogError(ex);
                                            SaveResult += "Writing *.osm file fail: " + ex + "\n\n";
                                        }
                                    }
                                }
                            }
                            
                        }
                    }
                }
            }        
            if (SaveResult.Length > 0)
            {
                PrintInfoBox("Saving mod fails:\n" + SaveResult);
            }
            // A failed voice copy makes the whole save count as failed even when the .osm file was
            // written, so the mod stays dirty.
            if (!copyingVoOK)
            {
                success = false;
            }
        }
        // Only a full success clears the dirty flag and makes leaving reload the mod list;
        // CheckState then refreshes Save and Publish.
        if (success)
        {
            ModIsDirty = false;
            WasSomeModsChanges = true;
            if(GameSettings.Instance.ShowWorkshopLogs)
                Debug.Log("Save Mod Success!");
        }
        else
        {
            if (GameSettings.Instance.ShowWorkshopLogs)
                Debug.LogError("Save Mod Fail!");
        }
        CheckState();

        // Callers such as the publish flow continue from this callback, since PerformSaveMod
        // returns before the save runs.
        if(actionOnFinish != null)
        {
            Debug.Log("actionOnFinish: " + actionOnFinish);
            actionOnFinish(success);
        }
        Debug.Log("End SaveModCoroutine success: " + success);
        yield break;
    }

    /// <summary>
    /// Recursive copy that skips files already up to date. Each call raises DuringCopyingDirsCount
    /// on entry and lowers it on exit, and subfolders are awaited, so a parent stays counted while
    /// its children run. For a root with two subfolders the count goes 1, 2, 1, 2, 1, then 0, which
    /// becomes -1.
    /// </summary>
    private IEnumerator DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool progressBar = false, string[] onlyFilesWithExtensions = null)
    {
        if (!BreakCopying)
        {
            DuringCopyingDirsCount++;

            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            {
                DirectoryInfo[] dirs = dir.GetDirectories();
                if (!dir.Exists)
                {
                    CopyingResult += "\nDirectoryCopy FAIL! Source directory does not exist or could not be found: " + sourceDirName + "\n";
                    throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
                }

                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    if (BreakCopying)
                    {
                        break;
                    }
                    // This list is a whitelist: files whose extension (compared case-insensitively)
                    // is not in it are skipped. With a null or empty list, every file is copied.
                    if (onlyFilesWithExtensions != null && onlyFilesWithExtensions.Length > 0)
                    {
                        bool extensionMatches = false;
                        foreach (string allowedExtension in onlyFilesWithExtensions)
                        {
                            if (file != null && file.Extension.ToLower() == allowedExtension.ToLower())
                            {
                                extensionMatches = true;
                                break;
                            }
                        }
                        if (!extensionMatches)
                        {
                            continue;
                        }
                    }
                    if (file == null || !file.Exists)
                    {
                        CopyingResult += "\nCopying file fail! File disappear during copying: " + file.FullName + "\n";
                    }
                    else
                    {
                        string temppath = Path.Combine(destDirName, file.Name);
                        // Progress advances by each file's size, even when the copy is skipped
                        // because the file is already up to date, so the bar reaches the total.
                        if (progressBar && Instance && Instance.CopyingProgressPanel)
                        {
                            Instance.CopyingProgressPanel.CurrentBytes += file.Length;
                            Instance.CopyingProgressPanel.UpdateProgress(string.Empty, file.Name, -1f, -1, -1);
                        }
                        // Only files missing at the destination, or older there than at the
                        // source, are copied; this keeps a repeated save of the same voice folder
                        // quick.
                        if (!File.Exists(temppath) || File.GetLastWriteTime(temppath) < file.LastWriteTime)
                        {
                            if (progressBar)
                            {
                                // A near-zero wait hands control back to Unity before each copy,
                                // so the progress panel can redraw between files.
                                yield return new WaitForSeconds(0.000001f);
                            }
                            try
                            {
                                file.CopyTo(temppath, true);
                            }
                            catch
                            {
                                CopyingResult += "\nCan't override file! " + file.FullName + "\n";
                                Debug.LogError("Can't override file: " + file.FullName);
                            }
                        }
                    }
                }
                // A cancel also stops the walk into subfolders.
                if (!BreakCopying)
                {
                    if (copySubDirs)
                    {
                        foreach (DirectoryInfo subdir in dirs)
                        {
                            if (subdir == null || !subdir.Exists)
                            {
                                CopyingResult += "\nCopying direcotry Fail! Directory disappear during copying: " + subdir.FullName + "\n";
                                Debug.LogError("Copying direcotry Fail! Directory disappear during copying: " + subdir.FullName);
                            }
                            else
                            {
                                string temppath = Path.Combine(destDirName, subdir.Name);
                                yield return StartCoroutine(DirectoryCopy(subdir.FullName, temppath, copySubDirs, progressBar, onlyFilesWithExtensions));
                            }
                        }
                    }
                }
            }
            // Leaving a nested call drops the count back to the parent's value; only the outermost
            // exit reaches zero.
            DuringCopyingDirsCount--;
        }
        // Zero becomes the -1 done signal. This also fires when a cancel makes a call skip its
        // body with nothing in progress.
        if (DuringCopyingDirsCount <= 0)
        {
            DuringCopyingDirsCount = -1;
        }
        yield break;
    }

    /// <summary>
    /// Records the new state. BACK_TO_WORKSHOP plays the slide-out, reversing FadeIn with the same
    /// button chain. OnFallDownFinished is scheduled once the tweens end; for example the buttons
    /// add 0.3 s, so it runs after 0.55 s.
    /// </summary>
    public void SwitchState(EditorState newState, MainMenuButton clickedButton = null)
    {
        Debug.Log("SwitchState: " + newState);
        if (this.State != newState)
        {
            this.State = newState;
        }
        float delay = 0f;
        switch (State)
        {
            case EditorState.BACK_TO_WORKSHOP:
                SoundManager.Instance.PlayMenuSound("FallDownBig");
                LeanTween.moveY((ModIDInputField.transform as RectTransform), 100f, 0.25f).setDelay(0.25f);
                LeanTween.moveY((ModActiveToggle.transform as RectTransform), 100f, 0.25f).setDelay(0.25f);
                LeanTween.moveY((ModedCharacterDropDown.transform as RectTransform), 100f, 0.25f).setDelay(0.25f);
                LeanTween.moveY((OverrideButtonsContainer.transform as RectTransform), 100f, 0.25f).setDelay(0.25f);
                LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
                LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
                
                LeanTween.moveY((BackButton.transform as RectTransform), -100f, 0.25f);
                LeanTween.moveY((PublishButton.transform as RectTransform), -100f, 0.25f).setDelay(delay += 0.1f);
                LeanTween.moveY((DeleteButton.transform as RectTransform), -100f, 0.25f).setDelay(delay += 0.1f);
                LeanTween.moveY((SaveButton.transform as RectTransform), -100f, 0.25f).setDelay(delay += 0.1f);
                LeanTween.moveY((Label.rectTransform), 100f, 0.25f).setDelay(0.25f);
                LeanTween.moveX(AnimationsFrameTransform, -800f, 0.25f).setDelay(0.25f);
                LeanTween.moveX(InfoTransform, 800f, 0.25f).setDelay(0.25f);
                break;
        }

        // For states without tweens the delay stays 0 and the callback runs after 0.25 s.
        LeanTween.delayedCall(delay + 0.25f, OnFallDownFinished);
    }

    public void OnHitFinished(bool back)
    {
        if (this.IgnoreHit)
        {
            return;
        }
    }

    /// <summary>
    /// Acts only in BACK_TO_WORKSHOP. It stores pending mod changes and then loads the previous
    /// scene; if that scene is empty, or is selection with no owned character mods of the visible
    /// source, it loads the workshop main menu instead.
    /// </summary>
    public void OnFallDownFinished()
    {
        EditorState state = this.State;
        if (state != EditorState.SAVE_MOD)
        {
            if (state != EditorState.EDITING)
            {
                if (state == EditorState.BACK_TO_WORKSHOP)
                {
                    // OnFadedOut runs before the scene load so hidden mods, GameState and the mod
                    // list are updated first.
                    this.OnFadedOut();
                    GameSettings.Instance.StartWithFadeIn = false;
                    if(WorkshopController.PreviousSceneNameID.Length > 0)
                    {
                        if(WorkshopController.PreviousSceneNameID == "workshop_selection" && WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT) <= 0)
                        {
                            GameSettings.Instance.LoadScene("workshop_main_menu", true);
                        }
                        else
                        {
                            GameSettings.Instance.LoadScene(WorkshopController.PreviousSceneNameID, true);
                        }
                    }
                    else
                    {
                        GameSettings.Instance.LoadScene("workshop_main_menu", true);
                    }
                }
            }
        }
    }

    public void OnRiseUp()
    {
    }

    /// <summary>
    /// Completes the rise-in by moving EDITOR_STARTED into EDITING.
    /// </summary>
    public void OnRiseUpFinished()
    {
        if (this.State == EditorState.EDITOR_STARTED)
        {
            this.SwitchState(EditorState.EDITING, null);
        }
    }

    /// <summary>
    /// Applies only while editing. The left slot shows the element, and an empty right slot gets a
    /// game-type icon, mirrored by a negative x scale, at half size and half transparent.
    /// </summary>
    public void SetPortrait(WorkshopSelectionElement element, bool locked)
    {
        if (this.State == EditorState.EDITING)
        {
            SetPortraitAndName(LeftPortraitImage, LeftPortraitName, element, locked);
            if (RightPortraitImage.sprite == null)
            {
                if (GameSettings.Instance.GameType == GameSettings.EGameType.NONE)
                {
                    if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
                    {
                        RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_Singleplayer");
                    }
                    else
                    {
                        RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_Career");
                    }
                }
                else if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
                {
                    RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_LocalMulti");
                }
                if (RightPortraitImage.sprite != null)
                {
                    RightPortraitImage.transform.localScale = new Vector3(-0.5f, 0.5f, 1f);
                    RightPortraitImage.color = new Color(1f, 1f, 1f, 0.5f);
                    RightPortraitImage.SetNativeSize();
                }
            }
        }
    }

    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string elementID)
    {
        SetPortraitAndName(portraitSlot, nameSlot, WorkshopSelectionWheeler.Instance.GetElementByID(elementID), false);
    }

    /// <summary>
    /// A locked element shows LockIcon and the fixed text "Locked" instead of the animator portrait
    /// and the character name.
    /// </summary>
    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, WorkshopSelectionElement element, bool locked = false)
    {
        SetPortraitSprite(portraitSlot, (!locked) ? element.GentelmanAnimator.GetPortrait() : this.LockIcon);
        nameSlot.text = ((!locked) ? GentelmenListManager.GetGentelmanDesc(element.ID, false)._Name : "Locked");
    }

    /// <summary>
    /// Scale is reset to 1 each time, which undoes the mirrored placeholder scale that SetPortrait
    /// may have applied.
    /// </summary>
    public void SetPortraitSprite(Image portraitSlot, Sprite sprite)
    {
        portraitSlot.sprite = sprite;
        portraitSlot.SetNativeSize();
        portraitSlot.transform.localScale = new Vector3(1f, 1f, 1f);
        // A null sprite is made fully transparent, because a Unity Image with no sprite would
        // otherwise draw a solid rectangle.
        if (sprite == null)
        {
            portraitSlot.color = new Color(1f, 1f, 1f, 0f);
        }
        else
        {
            portraitSlot.color = Color.white;
        }
    }

    public void OnFadedIn()
    {
    }

    /// <summary>
    /// When mods changed, it syncs HiddenMods with the active toggle: the ID is added when the
    /// toggle is off and missing, and removed when it is on and present. It then saves GameState.
    /// Every call reloads custom mods and clears LoadModWithID, so the next editor visit starts
    /// from a new mod.
    /// </summary>
    public void OnFadedOut()
    {
        if (WasSomeModsChanges)
        {
            // A mod with no ID or secret key has no mod ID to store, so only the GameState save
            // runs.
            if (ModData._NameID.Length > 0 && ModData._SecretKey.Length > 0)
            {
                string modID = WorkshopController.GetModID(ModData);
                int idInHiddenModsIndex = -1;
                for (int j = GameState.Instance.Data.HiddenMods.List.Count - 1; j >= 0; j--)
                {
                    if (GameState.Instance.Data.HiddenMods.List[j] == modID)
                    {
                        idInHiddenModsIndex = j;
                        break;
                    }
                }
                if (!ModActiveToggle.isOn)
                {
                    if (idInHiddenModsIndex == -1)
                    {
                        GameState.Instance.Data.HiddenMods.Add(modID);
                    }
                }
                else if (idInHiddenModsIndex != -1)
                {
                    GameState.Instance.Data.HiddenMods.List.RemoveAt(idInHiddenModsIndex);
                }
            }
            GameState.Instance.Save();
        }
        WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.CUSTOM, false);
        WorkshopController.LoadModWithID = string.Empty;
    }

    /// <summary>
    /// The first message of a batch opens the box with fresh text; later messages while it is open
    /// are appended below a dashed separator.
    /// </summary>
    private void PerformPrintInfoBox(string newString)
    {
        Debug.Log("PerformPrintInfoBox: " + newString);
        if (ResultInfoBox)
        {
            if (!ResultInfoBox.gameObject.GetActive())
            {
                ResultInfoBox.gameObject.SetActive(true);
                ResultInfoBox._Text.text = string.Empty;
            }
            else
            {
                ResultInfoBox._Text.text += "\n--------------------------------------------------------------------\n";
            }
            ResultInfoBox._Text.text += (newString) + "\n";
        }
    }

    /// <summary>
    /// Static so the copy and save code can report errors; without a live editor and box, the
    /// message is only logged.
    /// </summary>
    public static void PrintInfoBox(string newString)
    {
        Debug.Log("PrintInfoBox: " + newString);
        if (Instance && Instance.ResultInfoBox)
        {
            Instance.PerformPrintInfoBox(newString);
        }        
    }
}
