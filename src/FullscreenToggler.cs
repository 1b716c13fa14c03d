/*
 * Keeps the window's fullscreen mode, the chosen resolution and an ON/OFF label in agreement.
 * OnToggleFullscreenButton switches mode from the UI: on entering fullscreen it saves the windowed
 * size and uses the last entry of Screen.resolutions; on leaving it restores the saved size.
 * Update watches Screen.fullScreen every frame and calls UpdateFullscreenResolution when the mode
 * changed by other means, which applies the same resolution rules. DuringChange connects the two
 * paths, so a change the button made itself is not handled a second time. The state is static and
 * shared by all instances, and Instance lets the static method refresh the label.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class FullscreenToggler : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened toggler; the static method uses it to reach
    /// UpdateFullscreenButton.
    /// </summary>
    static FullscreenToggler Instance;

    /// <summary>
    /// The windowed size saved just before entering fullscreen. -1 means nothing is saved, so
    /// leaving fullscreen falls back to the middle entry of Screen.resolutions.
    /// </summary>
    private static int PreviousScreenWidth = -1;
    private static int PreviousScreenHeight = -1;

    public GameObject FullScreenButton;
    bool WasFirstLateUpdate = false;
    /// <summary>
    /// The mode seen on the previous frame, compared in Update to detect a change.
    /// </summary>
    bool WasScreenFullScreen;
    public static bool IsFullScreen;
    /// <summary>
    /// Set by the button after its own switch, so the next UpdateFullscreenResolution call returns
    /// once and clears it.
    /// </summary>
    public static bool DuringChange;

	// Use this for initialization
	void Awake ()
	{
        IsFullScreen = Screen.fullScreen;
        WasScreenFullScreen = Screen.fullScreen;
        Instance = this;
	}

    void Update()
    {
        // The window changed its mode (the button's own change is skipped through DuringChange).
        if (Screen.fullScreen != WasScreenFullScreen)
        {
            WasScreenFullScreen = Screen.fullScreen;
            UpdateFullscreenResolution();
        }
    }

    void LateUpdate()
    {
        // Labels are written once, on the first LateUpdate, from the mode read in Awake.
        if (!WasFirstLateUpdate)
        {
            UpdateFullscreenButton();
            WasFirstLateUpdate = true;
        }
    }

    public static void UpdateFullscreenResolution()
    {
        // The switch came from OnToggleFullscreenButton, which already chose the resolution.
        // Clearing the flag lets the next outside change be handled.
        if (DuringChange)
        {
            DuringChange = false;
            return;
        }

        // somehow, the app went into fullscreen on it's own ...
        if (!IsFullScreen && Screen.fullScreen)
        {
            Debug.Log("UpdateFullscreenResolution IsFullScreen: "+IsFullScreen);

            PreviousScreenWidth = Screen.width;
            PreviousScreenHeight = Screen.height;

            var resolutions = Screen.resolutions;

            if (resolutions.Length > 0)
            {
                Screen.SetResolution(resolutions[resolutions.Length - 1].width,
                    resolutions[resolutions.Length - 1].height, true);
            }
            
            IsFullScreen = true;


            if (Instance)
            {
                Instance.UpdateFullscreenButton();
            }
        }
        else if (IsFullScreen && !Screen.fullScreen)
        {
            Debug.Log("UpdateFullscreenResolution IsFullScreen: "+IsFullScreen);

            var resolutions = Screen.resolutions;

            if (PreviousScreenWidth != -1)
            {
                Screen.SetResolution(PreviousScreenWidth, PreviousScreenHeight, false);
            }
            else if (resolutions.Length > 1)
            {
                // For example, 5 entries give (int)(5 * 0.5f) = 2, the third entry. This fallback
                // needs at least two entries.
                Screen.SetResolution(resolutions[(int) (resolutions.Length * 0.5f)].width, resolutions[(int) (resolutions.Length * 0.5f)].height, false);
            }
            
            IsFullScreen = false;

            if (Instance)
            {
                Instance.UpdateFullscreenButton();
            }
        }
    }

    public void OnToggleFullscreenButton()
    {
        Debug.Log("OnToggleFullscreenButton IsFullScreen: "+IsFullScreen);

        if (!IsFullScreen)
        {
            PreviousScreenWidth = Screen.width;
            PreviousScreenHeight = Screen.height;

            var resolutions = Screen.resolutions;

            if (resolutions.Length > 0)
            {
                Screen.SetResolution(resolutions[resolutions.Length - 1].width,
                    resolutions[resolutions.Length - 1].height, true);
            }
            
            IsFullScreen = true;
            // The mode is also set directly after SetResolution. DuringChange then makes Update's
            // resulting call skip.
            Screen.fullScreen = true;
            DuringChange = true;
        }
        else
        {
            var resolutions = Screen.resolutions;
            
            if (PreviousScreenWidth != -1)
            {
                Screen.SetResolution(PreviousScreenWidth, PreviousScreenHeight, false);
            }
            else if (resolutions.Length > 1)
            {
                Screen.SetResolution(resolutions[(int) (resolutions.Length * 0.5f)].width, resolutions[(int) (resolutions.Length * 0.5f)].height, false);
            }
            
            IsFullScreen = false;
            Screen.fullScreen = false;
            DuringChange = true;
        }

        UpdateFullscreenButton();
    }

    void UpdateFullscreenButton()
    {
        if (!FullScreenButton)
        {
            return;
        }

        // The true argument includes inactive children, so every Text under the button, hidden or
        // not, gets ON or OFF.
        var texts = FullScreenButton.GetComponentsInChildren<Text>(true);
        foreach (var t in texts)
        {
            if (IsFullScreen)
            {
                t.text = "ON";
            }
            else
            {
                t.text = "OFF";
            }

        }
    }
}
