/*
 * The menu runs a fixed cycle. Awake blocks input, then RiseUp lifts the buttons one after another
 * and unblocks input 0.75s later. OnClick locks input again and starts the hands' hit. OnHit drops
 * the buttons, and 0.65s later OnFallDownFinished starts the chosen entry. QuitNotConfirmed starts
 * the cycle over.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The main menu's button panel: 0 single player, 1 local multiplayer, 2 online, 3 workshop,
/// 4 quit. A click hits the button with the hands, the buttons fall, then the entry runs.
/// </summary>
public class MainMenuButtonPanel : VerticalButtonPanel
{
	public static MainMenuButtonPanel MainMenuButtonPanelInstance;

	public MainMenuButton[] Buttons = new MainMenuButton[5];

	void Awake()
	{
		Instance = this;
		MainMenuButtonPanelInstance = this;
		SelectedIndex = -1;
		// Clicks stay blocked until the buttons have risen in Ini.
		IgnoreClick = true;
		DontMoveHands = true;
		for (int i = 0; i < Buttons.Length; i++)
		{
			// Each button's Index is its position in the array, so the inspector order decides
			// which entry it runs.
			Buttons[i].Index = i;
		}
	}

	void Start()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetupUnderCamera();
		}
	}

	void OnDestroy()
	{
		Instance = null;
		MainMenuButtonPanelInstance = null;
	}

	void Update()
	{
		base.Update();
		// Escape or cancel closes an open confirm box first, otherwise it clicks Quit.
		if ((OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsCancel(-1, true)) && !GameSettings.TryCloseConfirmBox() && Buttons[4].CanOnClick)
		{
			// When the hands are hidden, the duration is 0, so they jump straight onto the Quit
			// button.
			LeanTween.moveLocalY(Hands.gameObject, Buttons[4].gameObject.transform.localPosition.y - 10f, Hands.IsShowed ? 0.1f : 0f);
			OnClick(4);
			OSInputController.Instance.UpdateEscape(true);
		}
	}

	/// <summary>The splash has played: the buttons rise.</summary>
	public void Ini()
	{
		NewStartController.WasSplashScreen = true;
		RiseUp();
	}

	public void QuitNotConfirmed()
	{
		RiseUp();
	}

	void RiseUp()
	{
		SoundManager.Instance.PlayMenuSound("SlideInBig");
		if (!EventSystem.current.alreadySelecting)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
		SelectedIndex = -1;
		for (int i = 0; i < Buttons.Length; i++)
		{
			// With five buttons the delays run from 0 to 0.4s, so all of them start rising well
			// before OnRiseUpFinished at 0.75s.
			Buttons[i].GetUp(0.1f * i);
		}
		LeanTween.delayedCall(0.75f, OnRiseUpFinished);
	}

	void OnRiseUpFinished()
	{
		IgnoreClick = false;
		DontMoveHands = false;
		// This gives back the raycast targets that OnClick removed from every button except the
		// one clicked.
		SetButtonsRaycastTarget(Buttons, true);
		// A button selected during the rise only sets SelectedIndex, because DontMoveHands is
		// still true, so the hands move to it here.
		if (SelectedIndex != -1)
		{
			LeanTween.moveLocalY(Hands.gameObject, Buttons[SelectedIndex].gameObject.transform.localPosition.y - 10f, 0.1f);
			Hands.Show(Buttons[SelectedIndex].gameObject);
		}
	}

	public override void OnSelect(int index, bool fromSelect = false)
	{
		// Selecting the button that is already selected does nothing, so the hands are not moved
		// again.
		if (index != SelectedIndex)
		{
			SelectedIndex = index;
			if (!fromSelect)
			{
				EventSystem.current.SetSelectedGameObject(Buttons[index].gameObject);
			}
			if (!DontMoveHands && MainMenuHands.Instance)
			{
				MainMenuHands.Instance.Show(Buttons[index].gameObject);
				LeanTween.moveLocalY(Hands.gameObject, Buttons[index].gameObject.transform.localPosition.y - 10f, 0.1f);
			}
		}
	}

	public override void OnDeselect(int index)
	{
		SelectedIndex = -1;
		if (!DontMoveHands && MainMenuHands.Instance)
		{
			MainMenuHands.Instance.Hide();
		}
		if (!EventSystem.current.alreadySelecting)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public override void OnClick(int index)
	{
		if (IgnoreClick)
		{
			return;
		}
		ClickedButton = Buttons[index];
		SetButtonsRaycastTarget(Buttons, false, ClickedButton);
		// Further clicks are ignored from here until the next OnRiseUpFinished.
		IgnoreClick = true;
		DontMoveHands = true;
		Hands.Hit();
	}

	public override void OnHit()
	{
		ClickedButton.Shrink();
		for (int i = 0; i < Buttons.Length; i++)
		{
			// The buttons fall in reverse order: Quit at 0s and the first button at 0.4s.
			Buttons[Buttons.Length - 1 - i].FallDown(0.1f * i);
		}
		LeanTween.delayedCall(0.65f, OnFallDownFinished);
	}

	public override void OnHitFinished()
	{
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		Hands.Hide();
	}

	void OnFallDownFinished()
	{
		switch (ClickedButton.Index)
		{
		case 0:
			NewStartController.Instance.OnPlaySinglePlayer();
			// On the first single-player start, before TutorialPrompted is set, the tutorial
			// prompt is shown in place of the selection scene.
			if (!GameState.Instance.Data.TutorialPrompted)
			{
				NewStartController.Instance.ShowTutorialPrompt();
				return;
			}
			GameSettings.Instance.LoadScene("newselection", true);
			break;
		case 1:
			NewStartController.Instance.OnPlayLocalMultiPlayer();
			GameSettings.Instance.LoadScene("newselection", true);
			break;
		case 2:
			NewStartController.Instance.OnPlayMultiPlayer();
			GameSettings.Instance.LoadScene("multijoining", true);
			break;
		case 3:
			NewStartController.Instance.OnStartWorkshop();
			GameSettings.Instance.LoadScene("workshop_main_menu", true);
			break;
		case 4:
			NewStartController.Instance.Quit();
			break;
		}
	}
}
