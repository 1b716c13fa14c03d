/*
 * Three-button menu on the win/lose screen whose labels, visible buttons and actions depend on
 * WinLoseController's Type and State. RiseUp brings the buttons into place, and OnRiseUpFinished
 * accepts input 0.75 s later. OnHit, the hit callback, drops the buttons with a stagger; 0.75 s
 * later OnFallDownFinished raises them again unless the state is MAINMENU or START. IgnoreClick
 * and DontMoveHands block input and hand movement during these animations. A disconnect or abandon
 * that arrives mid-rise is stored in OpponentLeftWhenRisen and handled when the rise ends.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WinLoseButtonPanel : VerticalButtonPanel
{
	/// <summary>
	/// Slots by index, as labelled in SetButtonsTexts: 0 rematch, 1 random rematch or replay, 2
	/// back; the code uses slots 0 to 2 directly.
	/// </summary>
	public MainMenuButton[] Buttons = new MainMenuButton[3];

	public MainMenuLabel JoiningOnlineLabel;

	private float FirstPositionY;

	/// <summary>
	/// True from RiseUp until OnRiseUpFinished.
	/// </summary>
	private bool RisingUp;

	private bool OpponentLeftWhenRisen;

	/// <summary>
	/// Set by the first disconnect or abandon that drops the buttons; nothing here resets it, so
	/// later calls only log.
	/// </summary>
	private bool AlreadyAbandoned;

	private void Awake()
	{
		VerticalButtonPanel.Instance = this;
		GameSettings.Instance.LastSceneWasInWinLose = true;
		SelectedIndex = -1;
		// Clicks and hand moves stay off until the first rise finishes.
		IgnoreClick = true;
		DontMoveHands = true;
		// Slot numbers match the array order that OnClick and OnSelect index into.
		Buttons[0].Index = 0;
		Buttons[1].Index = 1;
		Buttons[2].Index = 2;
		FirstPositionY = Buttons[0].gameObject.transform.localPosition.y;
		JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("StageMenu/WAITING_FOR_OPPONENT");
		JoiningOnlineLabel.gameObject.SetActive(false);
	}

	private void Start()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetupUnderCamera();
		}
		JoiningOnlineLabel.SetupUnderCamera();
	}

	private void Update()
	{
		base.Update();
		// Escape or cancel acts as Back, except when the key just closed a confirm box or button 2
		// can't take a click.
		if ((OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsCancel(-1, restricted: true)) && !GameSettings.TryCloseConfirmBox() && Buttons[2].CanOnClick)
		{
			// The hands jump to Back first, instantly if they are hidden, so the hit lands on that
			// button.
			LeanTween.moveLocalY(Hands.gameObject, Buttons[2].gameObject.transform.localPosition.y - 10f, Hands.IsShowed ? 0.1f : 0f);
			OnClick(2);
			OSInputController.Instance.UpdateEscape(true);
		}
	}

	private void SetButtonsTexts()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			// Every button is enabled again here; RiseUp may then disable the rematch buttons.
			Buttons[i].SetInteractable(true);
		}
		switch (WinLoseController.Instance.Type)
		{
		case WinLoseController.WinLose.MULTIPLAYER_WIN:
			Buttons[0].SetTextAndIcon(ScriptLocalization.Get("StageMenu/REMATCH"), GameSettings.Instance.GetIcon("MenuIcon_Rematch"));
			Buttons[1].SetTextAndIcon(ScriptLocalization.Get("StageMenu/RANDOM_REMATCH"), GameSettings.Instance.GetIcon("MenuIcon_RandomRematch"));
			Buttons[2].SetTextAndIcon(ScriptLocalization.Get("StageMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			break;
		case WinLoseController.WinLose.MULTIPLAYER_LOSE:
			Buttons[0].SetTextAndIcon(ScriptLocalization.Get("StageMenu/REMATCH"), GameSettings.Instance.GetIcon("MenuIcon_Rematch"));
			Buttons[1].SetTextAndIcon(ScriptLocalization.Get("StageMenu/RANDOM_REMATCH"), GameSettings.Instance.GetIcon("MenuIcon_RandomRematch"));
			Buttons[2].SetTextAndIcon(ScriptLocalization.Get("StageMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			break;
		// Abandoned and disconnected matches only label Back; RiseUp hides the other two buttons.
		case WinLoseController.WinLose.MULTIPLAYER_ABANDONED:
		case WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED:
			Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			break;
		// A single-player loss uses slots 1 and 2; RiseUp hides slot 0.
		case WinLoseController.WinLose.SINGLE_LOSE:
			Buttons[1].SetTextAndIcon(ScriptLocalization.Get("StageMenu/REPLAY"), GameSettings.Instance.GetIcon("MenuIcon_Replay"));
			Buttons[2].SetTextAndIcon(ScriptLocalization.Get("StageMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			break;
		}
	}

	public override void OnClick(int index)
	{
		if (IgnoreClick)
		{
			return;
		}
		// Clicks on a disabled button still block input and trigger the hit, but a disabled
		// rematch button's action does not run.
		ClickedButton = Buttons[index];
		// Only an interactable button turns off pointer hits on the panel.
		if (ClickedButton.interactable)
		{
			SetButtonsRaycastTarget(Buttons, false, ClickedButton);
		}
		// Blocks repeat clicks until the next rise finishes.
		IgnoreClick = true;
		DontMoveHands = true;
		Hands.Hit();
		switch (WinLoseController.Instance.Type)
		{
		// In single-player, slot 0 has no action: slot 1 continues and slot 2 goes back.
		case WinLoseController.WinLose.SINGLE_LOSE:
			switch (index)
			{
			case 1:
				WinLoseController.Instance.OnContinue();
				break;
			case 2:
				WinLoseController.Instance.OnBack();
				break;
			}
			break;
		case WinLoseController.WinLose.MULTIPLAYER_WIN:
		case WinLoseController.WinLose.MULTIPLAYER_LOSE:
		case WinLoseController.WinLose.MULTIPLAYER_ABANDONED:
		case WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED:
			// Outside CHOICE, for example while waiting for a rematch, only Back does anything.
			if (WinLoseController.Instance.State == WinLoseController.WinLoseState.CHOICE)
			{
				switch (index)
				{
				case 0:
					if (ClickedButton.interactable)
						WinLoseController.Instance.OnRematch();
					break;
				case 1:
					if (ClickedButton.interactable)
						WinLoseController.Instance.OnRandomRematch();
					break;
				case 2:
					WinLoseController.Instance.OnBack();
					break;
				}
			}
			else if (index == 2)
			{
				WinLoseController.Instance.OnBack();
			}
			break;
		}
	}

	private void OnFallDownFinished()
	{
		// MAINMENU and START do not bring the buttons back up after they fall.
		if (WinLoseController.Instance.State != WinLoseController.WinLoseState.MAINMENU && WinLoseController.Instance.State != WinLoseController.WinLoseState.START)
		{
			RiseUp();
		}
	}

	public void RiseUp()
	{
		RisingUp = true;
		SoundManager.Instance.PlayMenuSound("SlideInBig");
		// The event system rejects a selection change while it is already selecting, so the clear
		// is skipped then.
		if (!EventSystem.current.alreadySelecting)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
		SelectedIndex = -1;
		SetButtonsTexts();
		// CHOICE shows every usable button. The waiting, left and disconnected states show the
		// status label and Back. Otherwise abandoned or disconnected matches show Back alone.
		if (WinLoseController.Instance.State == WinLoseController.WinLoseState.CHOICE)
		{
			if (WinLoseController.Instance.Type == WinLoseController.WinLose.SINGLE_LOSE)
			{
				Buttons[0].gameObject.SetActive(false);
				Buttons[1].GetUp(0f);
				Buttons[2].GetUp(0.1f);
			}
			else
			{
				// Rematch is disabled while RandomRematchReceived is set, and random rematch while
				// RematchReceived is set.
				Buttons[0].SetInteractable(!WinLoseController.Instance.RandomRematchReceived);
				Buttons[1].SetInteractable(!WinLoseController.Instance.RematchReceived);
				// Rise delays grow with the slot index, the reverse of the fall order in OnHit.
				Buttons[0].GetUp(0f);
				Buttons[1].GetUp(0.1f);
				Buttons[2].GetUp(0.2f);
			}
		}
		else if (WinLoseController.Instance.State == WinLoseController.WinLoseState.WAITING_FOR_REMATCH || WinLoseController.Instance.State == WinLoseController.WinLoseState.OPPONENT_LEFT || WinLoseController.Instance.State == WinLoseController.WinLoseState.I_LEFT || WinLoseController.Instance.State == WinLoseController.WinLoseState.DISCONNECTED)
		{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			JoiningOnlineLabel.gameObject.SetActive(true);
			// WAITING_FOR_REMATCH matches no branch, so the label keeps its last text: the waiting
			// message from Awake unless one of these branches changed it before.
			if (WinLoseController.Instance.State == WinLoseController.WinLoseState.I_LEFT)
			{
				JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("StageMenu/ABANDONED");
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			}
			else if (WinLoseController.Instance.State == WinLoseController.WinLoseState.OPPONENT_LEFT)
			{
				JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("StageMenu/OPPONENT_LEFT");
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			}
			else if (WinLoseController.Instance.State == WinLoseController.WinLoseState.DISCONNECTED)
			{
				JoiningOnlineLabel.GetComponentInChildren<Text>().text = ScriptLocalization.Get("OnlineMulti/DISCONNECTED");
				Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			}
			JoiningOnlineLabel.GetUp(0f);
			Buttons[2].GetUp(0.1f);
		}
		else if (WinLoseController.Instance.Type == WinLoseController.WinLose.MULTIPLAYER_ABANDONED)
		{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			Buttons[2].GetUp(0f);
		}
		else if (WinLoseController.Instance.Type == WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED)
		{
			Buttons[0].gameObject.SetActive(false);
			Buttons[1].gameObject.SetActive(false);
			Buttons[2].SetTextAndIcon(ScriptLocalization.Get("MainMenu/BACK"), GameSettings.Instance.GetIcon("MenuIcon_Back"));
			Buttons[2].GetUp(0f);
		}
		// Input comes back only after 0.75 s, once the staggered rise has had time to end.
		LeanTween.delayedCall(0.75f, OnRiseUpFinished);
	}

	private void OnRiseUpFinished()
	{
		IgnoreClick = false;
		DontMoveHands = false;
		SetButtonsRaycastTarget(Buttons, true);
		RisingUp = false;
		// A leave that arrived during the rise runs now, which drops the buttons again.
		if (OpponentLeftWhenRisen)
		{
			OnDisconnectOrOpponentAbandoned();
			OpponentLeftWhenRisen = false;
		}
		else if (SelectedIndex != -1)
		{
			LeanTween.moveLocalY(Hands.gameObject, Buttons[SelectedIndex].gameObject.transform.localPosition.y - 10f, 0.1f);
			Hands.Show(Buttons[SelectedIndex].gameObject);
		}
	}

	public override void OnSelect(int index, bool fromSelect = false)
	{
		// Selecting the same slot again does nothing.
		if (index != SelectedIndex)
		{
			SelectedIndex = index;
			// When the event system made the selection itself, it is not set a second time.
			if (!fromSelect)
			{
				EventSystem.current.SetSelectedGameObject(Buttons[index].gameObject);
			}
			if (!DontMoveHands && MainMenuHands.Instance)
			{
				MainMenuHands.Instance.Show(Buttons[index].gameObject);
				// The hands sit 10 units below the button's local y.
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

	public override void OnHit()
	{
		// Falls run bottom-up: the label and Back at once, then slots 1 and 0 at 0.1 s steps.
		ClickedButton.Shrink();
		JoiningOnlineLabel.FallDown(0f);
		Buttons[2].FallDown(0f);
		Buttons[1].FallDown(0.1f);
		Buttons[0].FallDown(0.2f);
		// After 0.75 s, OnFallDownFinished decides whether to rise again.
		LeanTween.delayedCall(0.75f, OnFallDownFinished);
	}

	public override void OnHitFinished()
	{
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		Hands.Hide();
		WinLoseController.Instance.OnHitFinished();
	}

	public void OnDisconnectOrOpponentAbandoned()
	{
		Debug.Log("OnDisconnectOrOpponentAbandoned");
		// During a rise the call is put off until OnRiseUpFinished, so the rise is not cut short.
		if (RisingUp)
		{
			Debug.Log("OnDisconnectOrOpponentAbandoned:OpponentLeftWhenRisen");
			OpponentLeftWhenRisen = true;
			return;
		}
		if (!AlreadyAbandoned)
		{
			AlreadyAbandoned = true;
		}
		else
		{
			Debug.Log("OnDisconnectOrOpponentAbandoned:AlreadyAbandoned");
			return;
		}
		// The same drop as OnHit but without shrinking a clicked button; the next rise shows the
		// layout for the new state.
		JoiningOnlineLabel.FallDown(0f);
		Buttons[2].FallDown(0f);
		Buttons[1].FallDown(0.1f);
		Buttons[0].FallDown(0.2f);
		LeanTween.delayedCall(0.75f, OnFallDownFinished);
	}

	public void OnFadeOut()
	{
		// Back is disabled and then dropped alone; the other buttons and the label stay where they
		// are.
		Buttons[2].SetInteractable(false);
		Buttons[2].FallDown(0f);
	}
}
