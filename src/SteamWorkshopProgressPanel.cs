/*
 * Drives a panel that shows the progress of a Steam Workshop item upload. Every LateUpdate,
 * UpdateState asks OSSteamController for the current upload stage and byte counts, turns them into
 * a 0..1 fraction stored in CurrentDelta, and updates the status and byte labels. UpdateProgresUI
 * then eases the scrollbar toward that fraction and animates dots after the status text.
 * SetFinished, called from UpdateState when Steam is unavailable or from other code, enables the
 * close button, which stops the dot animation. Enabling or disabling the panel calls Reset, which
 * clears all progress state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Steamworks;

public class SteamWorkshopProgressPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in both the constructor and Awake, so it refers to the most recently created panel.
    /// </summary>
    public static SteamWorkshopProgressPanel Instance = null;
    public static GameObject ObjectInstance = null;
    [HideInInspector]
    public bool IsActive;

    public Text LeftLabelText;
    public Text RightLabelText;
    public Text ProgressText;
    public Scrollbar ProgressBar;
    public Button CloseButton;
    /// <summary>
    /// Taken from the close button's children in Awake; its alpha is dimmed while the button is
    /// disabled.
    /// </summary>
    Text CloseButtonText;
    ulong ContentTotalBytes;
    ulong PreviewImageTotalBytes;
    /// <summary>
    /// This and PrevTotalBytesFromSteam hold the last values read from Steam, so UpdateState only
    /// rebuilds its text when the stage or a byte count changes.
    /// </summary>
    ulong PrevCurrentBytesFromSteam;
    ulong PrevTotalBytesFromSteam;
    /// <summary>
    /// Target fraction that the bar eases toward; it is written only through SetNewProgres, which
    /// clamps it to 0..1.
    /// </summary>
    float CurrentDelta;
    /// <summary>
    /// Invalid means no stage has been seen yet, which turns off both the dot animation and the
    /// stage-specific failure hint.
    /// </summary>
    EItemUpdateStatus PrevStatus;
    string PrevStatusName = string.Empty;

    /// <summary>
    /// The bar share for each EItemUpdateStatus value, indexed by the enum value; the six entries
    /// add up to exactly 1.0.
    /// </summary>
    readonly float[] DefaultMaxDeltaPerState = { 0.00f, 0.05f, 0.05f, 0.75f, 0.10f, 0.05f };
    /// <summary>
    /// Stays null until the first status change, when it falls back to the default table.
    /// </summary>
    float[] MaxDeltaPerState;

    /// <summary>
    /// Index is the power of 1024 computed in SizeSuffix.
    /// </summary>
    static readonly string[] SizeSuffixes =
       { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

    SteamWorkshopProgressPanel()
    {
        Instance = this;
    }

    void Awake()
    {
        Instance = this;
        ObjectInstance = gameObject;
        // Closing only deactivates the object, which runs OnDisable and so Reset.
        CloseButton.onClick.AddListener(delegate ()
        {
            gameObject.SetActive(false);
        });
        // Passing true lets the lookup find the text even if it is inactive.
        CloseButtonText = CloseButton.GetComponentInChildren<Text>(true);
        Reset();
    }

    void OnEnable()
    {
        // Clears any UI selection so that no earlier control keeps focus while the panel is open.
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        IsActive = true;
        Reset();
    }
    void OnDisable()
    {
        IsActive = false;
        Reset();
    }

    public void Reset()
    {
        ProgressBar.value = 0.0f;
        ProgressBar.size = 0.0f;
        ProgressText.text = "0%";
        RightLabelText.text = string.Empty;
        ContentTotalBytes = 0;
        PreviewImageTotalBytes = 0;
        PrevCurrentBytesFromSteam = 0;
        PrevTotalBytesFromSteam = 0;
        CurrentDelta = 0f;
        RightLabelText.gameObject.SetActive(false);
        PrevStatus = EItemUpdateStatus.k_EItemUpdateStatusInvalid;
        PrevStatusName = string.Empty;
        // The close button stays disabled until SetFinished runs.
        SetCloseButtonInteractable(false);
    }

    void LateUpdate()
    {
        // State is read first so the bar eases toward the value fetched in this same frame.
        UpdateState();
        UpdateProgresUI();
    }

    void SetCloseButtonInteractable(bool value)
    {
        // Acts only on a change; the text is drawn at 50% alpha while the button is disabled.
        if (CloseButton && CloseButton.interactable != value)
        {
            CloseButton.interactable = value;
            if (CloseButtonText)
            {
                Color TextColor = CloseButtonText.color;
                TextColor.a = value ? 1.0f : 0.5f;
                CloseButtonText.color = TextColor;
            }
        }
    }

    public void UpdateState()
    {
        if (GameState.Instance.SteamEnabled && SteamManager.Initialized)
        {
            ulong UploadedBytes = 0;
            ulong TotalBytes = 0;
            EItemUpdateStatus UpdateStatus = OSSteamController.GetItemUploadingProgress(out UploadedBytes, out TotalBytes);
            // An invalid status means Steam reports no upload, so the panel is left unchanged.
            if (UpdateStatus != EItemUpdateStatus.k_EItemUpdateStatusInvalid)
            {
                if (UpdateStatus != PrevStatus || UploadedBytes != PrevCurrentBytesFromSteam || TotalBytes != PrevTotalBytesFromSteam)
                {
                    string Message = string.Empty;
                    float CurrentProgress = 0.0f;
                    float MaxDeltaForThisState = 0.0f;
                    if (MaxDeltaPerState == null)
                    {
                        MaxDeltaPerState = DefaultMaxDeltaPerState;
                    }

                    // Progress is the sum of the shares of all earlier stages plus a part of the
                    // current stage. The stage's enum value indexes MaxDeltaPerState, so the enum
                    // order must match the six entries. With the default table, uploading content
                    // at half done gives 0.00 + 0.05 + 0.05 + 0.75 * 0.5 = 0.475.
                    for (int i = 0; i < (int)UpdateStatus; i++)
                    {
                        CurrentProgress += MaxDeltaPerState[i];
                    }
                    MaxDeltaForThisState = MaxDeltaPerState[(int)UpdateStatus];
                    // With a zero total, only the shares of finished stages count, which also
                    // avoids dividing by zero.
                    if (TotalBytes > 0)
                    {
                        CurrentProgress += ((float)UploadedBytes / (float)TotalBytes) * MaxDeltaForThisState;
                    }
                    CurrentProgress = Mathf.Clamp(CurrentProgress, 0.0f, 1.0f);

                    switch (UpdateStatus)
                    {
                        case EItemUpdateStatus.k_EItemUpdateStatusPreparingConfig:
                            Message = "processing configuration data";
                            break;
                        case EItemUpdateStatus.k_EItemUpdateStatusPreparingContent:
                            Message = "reading and processing content";
                            break;
                        case EItemUpdateStatus.k_EItemUpdateStatusUploadingContent:
                            Message = "uploading content changes";
                            break;
                        case EItemUpdateStatus.k_EItemUpdateStatusUploadingPreviewFile:
                            Message = "uploading preview file image";
                            break;
                        case EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges:
                            Message = "committing all changes";
                            break;
                        default:
                            Message = "processing...";
                            break;
                    }
                    // The label is replaced only when the stage changes, because the dot animation
                    // edits it between changes. Setting DotsCount to 3 makes the next tick wrap to
                    // zero dots.
                    if (UpdateStatus != PrevStatus)
                    {
                        LeftLabelText.text = Message;
                        PrevStatus = UpdateStatus;
                        PrevStatusName = Message;
                        DotsCount = 3;
                    }

                    PrevCurrentBytesFromSteam = UploadedBytes;
                    PrevTotalBytesFromSteam = TotalBytes;

                    SetNewProgres(CurrentProgress);

                    string TotalLoadedString = SizeSuffix((long)UploadedBytes) + " / " + SizeSuffix((long)TotalBytes);

                    Debug.Log("Uploading: " + Mathf.FloorToInt(CurrentProgress * 100.0f) + " % in Total | Current status: " + Message + " (" + TotalLoadedString + ")");

                    // The byte label is shown only while Steam reports a nonzero total.
                    if (TotalBytes > 0)
                    {
                        if (!RightLabelText.gameObject.GetActive())
                        {
                            RightLabelText.gameObject.SetActive(true);
                        }
                        if (RightLabelText.text != TotalLoadedString)
                        {
                            RightLabelText.text = TotalLoadedString;
                        }
                    }
                    else
                    {
                        if (RightLabelText.gameObject.GetActive())
                        {
                            RightLabelText.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            // If Steam becomes unavailable during an upload, the upload is reported as failed
            // once; afterwards the button is interactable, so this does not repeat.
            if(!CloseButton.interactable)
            {
                SetFinished();
            }
        }
    }

    /// <summary>
    /// On success, the bar is filled to 100%. Otherwise the label shows a failure, with
    /// resultString appended when it is non-empty. If a stage was seen, a hint based on the last
    /// stage is passed to PrintInfoBox. steamResult is only checked for the content upload stage.
    /// </summary>
    public void SetFinished(bool success = false, string resultString = "", EResult steamResult = EResult.k_EResultOK)
    {
        SetCloseButtonInteractable(true);
        RightLabelText.gameObject.SetActive(false);

        DotsCount = 3;
        if (success)
        {
            SetNewProgres(1.0f);
            LeftLabelText.text = "Submitting Success!";
        }
        else
        {
            LeftLabelText.text = "Submitting Fail!" + (resultString.Length > 0 ? " " + resultString : "");

            // If no stage was ever reported, only the label changes and no info box appears.
            if (PrevStatus != EItemUpdateStatus.k_EItemUpdateStatusInvalid)
            {
                string ErrorMessage = string.Empty;
                if (PrevStatusName.Length > 0)
                {
                    ErrorMessage = "Submitting fail during " + PrevStatusName + ". ";
                }
                else
                {
                    // Falls back to the enum's own name when no message was stored.
                    ErrorMessage = "Submitting Fail! Last State: " + PrevStatus + ". ";
                }
                if (PrevStatus == EItemUpdateStatus.k_EItemUpdateStatusPreparingConfig)
                {
                    ErrorMessage += "Probably your item does not exist already in the workshop.";
                }
                else if (PrevStatus == EItemUpdateStatus.k_EItemUpdateStatusPreparingContent)
                {
                    ErrorMessage += "Probably there is a problem with access to the files of your item.";
                }
                else if (PrevStatus == EItemUpdateStatus.k_EItemUpdateStatusUploadingContent)
                {
                    if (steamResult == EResult.k_EResultLimitExceeded)
                    {
                        ErrorMessage += "It is probably a problem with content or preview image file size.";
                    }
                    else
                    {
                        ErrorMessage += "It is probably a problem with the network connection.";
                    }
                }
                else if (PrevStatus == EItemUpdateStatus.k_EItemUpdateStatusUploadingPreviewFile)
                {
                    ErrorMessage += "Probably there is a problem with access to the preview image file or it does not exist.";
                }

                WorkshopEditorController.PrintInfoBox(ErrorMessage);
            }

        }
    }

    /// <summary>
    /// Formats a byte count with one decimal place. For example, 1536 gives a log base 1024 of
    /// about 1.06, so mag is 1, and 1536/1024 prints as "1.5 KB".
    /// </summary>
    static string SizeSuffix(long value)
    {
        if (value < 0) { return "-" + SizeSuffix(-value); }
        if (value == 0) { return "0.0 bytes"; }

        // The truncated log picks the largest unit whose value is at least 1.
        int mag = (int)Mathf.Log(value, 1024);
        // Shifting by mag*10 divides by 1024^mag.
        decimal adjustedSize = (decimal)value / (1L << (mag * 10));

        int SizeSuffixNumberPrecision = 1;

        // Values that would round to four digits move up one unit. For example, 1,048,000 bytes is
        // 1023.4 KB, which rounds past 1000 and so becomes 0.999, printed as "1.0 MB".
        if (Mathf.Round((float)adjustedSize * 10f) / 10f >= 1000)
        {
            mag += 1;
            adjustedSize /= 1024;
        }

        return string.Format("{0:n" + SizeSuffixNumberPrecision + "} {1}",
            adjustedSize,
            SizeSuffixes[mag]);
    }

    public void SetContentTotalBytes(long value)
    {
        ContentTotalBytes = (ulong)value;
    }
    public void SetPreviewImageTotalBytes(long value)
    {
        PreviewImageTotalBytes = (ulong)value;
    }

    public void SetNewProgres(float value)
    {
        CurrentDelta = Mathf.Clamp(value, 0.0f, 1.0f);
    }

    public void UpdateProgresUI()
    {
        if (ProgressBar.size != CurrentDelta)
        {
            // Uses unscaled time so the bar still moves when timeScale is zero. The rate is 20
            // when the target is full, so completion snaps quickly, and 5 otherwise. The
            // percentage follows the displayed size, not the target.
            ProgressBar.size = Mathf.Lerp(ProgressBar.size, CurrentDelta, Time.unscaledDeltaTime * (CurrentDelta >= 1.0f ? 20 : 5));
            ProgressText.text = Mathf.RoundToInt(ProgressBar.size * 100.0f) + "%";
        }

        // Dots are animated only while a stage is known and the close button is still disabled,
        // that is, while an upload is running.
        if (LeftLabelText.text.Length > 0 && PrevStatus != EItemUpdateStatus.k_EItemUpdateStatusInvalid && !CloseButton.interactable)
        {
            // Time.time times 2, floored, changes twice per second, so the dots advance every half
            // second.
            int TimeStamp = Mathf.FloorToInt(Time.time * 2.0f);
            if (LastTimeStamp != TimeStamp)
            {
                LastTimeStamp = TimeStamp;

                // Cycles through 0, 1, 2 and 3 dots.
                DotsCount++;

                string NewDots = string.Empty;
                if (DotsCount > 3)
                {
                    DotsCount = 0;
                }
                for (int i = 0; i < DotsCount; i++)
                {
                    NewDots += ".";
                }

                // Existing trailing dots are stripped before new ones are added. This also trims
                // the dots of "processing...", so that message animates the same way as the
                // others.
                string NewText = LeftLabelText.text.TrimEnd('.') + NewDots;
                if (LeftLabelText.text != NewText)
                {
                    LeftLabelText.text = NewText;
                }
            }
        }
    }

    /// <summary>
    /// Animation state for UpdateProgresUI, reset to 3 whenever the label text is replaced.
    /// </summary>
    int DotsCount = 0;
    int LastTimeStamp = 0;

}
