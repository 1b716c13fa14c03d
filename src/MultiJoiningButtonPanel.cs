using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The online menu (scene "multijoining"): a public game or a private one by password, and while
/// OSNetController joins, the label that reports progress with Cancel. Buttons: 0 public game,
/// 1 private game, 2 join the private game, 3 back or cancel. A click hits the button, the
/// buttons fall, then the next menu rises.
/// </summary>
public class MultiJoiningButtonPanel : VerticalButtonPanel
{
	public static MultiJoiningButtonPanel MultiJoiningButtonPanelInstance;
	public MainMenuLabel Label;
	public MainMenuButton[] Buttons = new MainMenuButton[4];
	public InputField Password;
	private MenuState State = MenuState.MULTIONLINE;
	private bool Back;

	public enum MenuState
	{
		JOINONLINE,
		MULTIPRIVATE,
		LOADING,
		MULTIONLINE
	}

	public static MultiJoiningButtonPanel Get()
	{
		return MultiJoiningButtonPanelInstance;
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
		VerticalButtonPanel.Instance = this;
		MultiJoiningButtonPanelInstance = this;
		// A new online session: no result of an earlier duel (such as leaving a local one) carries over.
		GameSettings.Instance.ResetMultiplayerData();
		IgnoreClick = true;
		DontMoveHands = true;
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].Index = i;
		}
	}

	private void Start()
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetupUnderCamera();
		}
		Label.SetupUnderCamera();
		RiseUp();
	}

	private void Update()
	{
		base.Update();
		// Escape clicks Back (Cancel while joining), as in the other menus, but not once the stage loads.
		if (OSInputController.Instance.IsEscape(true) && State != MenuState.LOADING && Buttons[3].CanOnClick)
		{
			LeanTween.moveLocalY(Hands.gameObject, Buttons[3].gameObject.transform.localPosition.y - 10f, Hands.IsShowed ? 0.1f : 0f);
			OnClick(3);
			OSInputController.Instance.UpdateEscape(true);
		}
	}

	/// <summary>The room is met: the stage loads.</summary>
	public void OnLoading()
	{
		State = MenuState.LOADING;
	}

	void RiseUp()
	{
		SoundManager.Instance.PlayMenuSound("SlideInBig");
		SelectedIndex = -1;
		bool[] shown = { State == MenuState.MULTIONLINE, State == MenuState.MULTIONLINE, State == MenuState.MULTIPRIVATE, true };
		Label.gameObject.SetActive(State == MenuState.JOINONLINE);
		Label.GetUp(0f);
		Password.gameObject.SetActive(State == MenuState.MULTIPRIVATE);
		Buttons[3].SetText(ScriptLocalization.Get(State == MenuState.JOINONLINE ? "OnlineMulti/CANCEL" : "MainMenu/BACK"));
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].gameObject.SetActive(shown[i]);
			Buttons[i].GetUp(0.1f * i);
		}
		LeanTween.delayedCall(0.75f, () =>
		{
			IgnoreClick = false;
			DontMoveHands = false;
			SetButtonsRaycastTarget(Buttons, true);
		});
	}

	public override void OnSelect(int index, bool fromSelect = false)
	{
		if (index != SelectedIndex)
		{
			SelectedIndex = index;
			if (!fromSelect)
			{
				EventSystem.current.SetSelectedGameObject(Buttons[index].gameObject);
			}
			if (!DontMoveHands)
			{
				Hands.Show(Buttons[index].gameObject);
				LeanTween.moveLocalY(Hands.gameObject, Buttons[index].gameObject.transform.localPosition.y - 10f, 0.1f);
			}
		}
	}

	public override void OnDeselect(int index)
	{
		SelectedIndex = -1;
		if (!DontMoveHands)
		{
			Hands.Hide();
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
		IgnoreClick = true;
		DontMoveHands = true;
		Hands.Hit();
	}

	public override void OnHit()
	{
		ClickedButton.Shrink();
		Label.FallDown(0f);
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[Buttons.Length - 1 - i].FallDown(0.1f * i);
		}
		LeanTween.delayedCall(0.65f, OnFallDownFinished);
	}

	/// <summary>The stage (GameSettings.NetMySceneId) is proposed to the opponent; a joined room's stage wins.</summary>
	void OnFallDownFinished()
	{
		switch (ClickedButton.Index)
		{
		case 0:
			GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PUBLIC;
			State = MenuState.JOINONLINE;
			OSNetController.Get().JoinOrCreateCustomPublicRoom(Google2u.SceneList.Instance.GetRow(GameSettings.Instance.NetMySceneId)._UnitySceneName);
			break;
		case 1:
			State = MenuState.MULTIPRIVATE;
			break;
		case 2:
			// No password, no join: the private menu rises again.
			if (Password.text.Length == 0)
			{
				break;
			}
			GameSettings.Instance.OnlineMultiPlayerGameType = GameSettings.EOnlineMultiPlayerGameType.PRIVATE;
			State = MenuState.JOINONLINE;
			Label.SetText(ScriptLocalization.Get("OnlineMulti/JOINING_TO_GAME"));
			OSNetController.Get().JoinOrCreatePrivateRoom(Google2u.SceneList.Instance.GetRow(GameSettings.Instance.NetMySceneId)._UnitySceneName, Password.text);
			break;
		case 3:
			if (State == MenuState.JOINONLINE)
			{
				OSNetController.Get().Disconnect();
				State = GameSettings.Instance.OnlineMultiPlayerGameType == GameSettings.EOnlineMultiPlayerGameType.PRIVATE ? MenuState.MULTIPRIVATE : MenuState.MULTIONLINE;
			}
			else if (State == MenuState.MULTIPRIVATE)
			{
				State = MenuState.MULTIONLINE;
			}
			else
			{
				Back = true;
				GameSettings.Instance.LoadScene("menu", true);
				return;
			}
			break;
		}
		RiseUp();
	}

	public override void OnHitFinished()
	{
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		Hands.Hide();
	}
}
