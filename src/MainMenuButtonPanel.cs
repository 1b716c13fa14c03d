/// <summary>
/// The main menu's button panel.
/// </summary>
public class MainMenuButtonPanel : VerticalButtonPanel
{
	const string Issue = "Main menu: the start of the game";

	public static MainMenuButtonPanel MainMenuButtonPanelInstance;

	void Awake()
	{
		Instance = this;
		MainMenuButtonPanelInstance = this;
	}

	public void Ini()
	{
		throw new System.NotImplementedException(Issue);
	}

	/// <summary>
	/// Restores the menu after Quit was declined.
	/// </summary>
	public void QuitNotConfirmed()
	{
		throw new System.NotImplementedException(Issue);
	}

	public override void OnSelect(int index, bool fromSelect = false)
	{
		throw new System.NotImplementedException(Issue);
	}

	public override void OnDeselect(int index)
	{
		throw new System.NotImplementedException(Issue);
	}

	public override void OnClick(int index)
	{
		throw new System.NotImplementedException(Issue);
	}

	public override void OnHit()
	{
		throw new System.NotImplementedException(Issue);
	}

	public override void OnHitFinished()
	{
		throw new System.NotImplementedException(Issue);
	}
}
