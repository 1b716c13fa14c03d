/*
 * Runs the screen shown after a single-player match: it shows the win or lose result, an optional
 * story-mode statistics panel and credits, then leaves for a menu or reloads a scene. Awake parks
 * the label, portraits, bottom buttons and face away from their resting spots. Once the camera
 * fade-in ends, or at once from Start, OnFadedInFix slides them in, and OnRiseUp and
 * OnRiseUpFinished raise the face, the summary panel and the reward hands. While credits are up,
 * that entrance waits for OnCloseCredits. A left or right button hit ends in OnHitFinished, which
 * reverses the motion; OnFallDownFinished and OnFadedOut then pick the next scene from the Back
 * flag and the game mode.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using I2.Loc;
using UnityEngine.UI;
using UnityEngine.iOS;
using Google2u;


public class SingleModeFinishedController : GameController
{
	/// <summary>
	/// Set in Awake; the button lambdas call through it rather than capturing this.
	/// </summary>
	public static SingleModeFinishedController Instance;

	public RectTransform SelectionBottomButtonLeft;
	public RectTransform SelectionBottomButtonCenter;
	public RectTransform SelectionBottomButtonRight;

	public CreditsScreen MyCreditsScreen;
	public MainMenuButton CreditsBackButton;

	public RectTransform LeftPortrait;
	public Text LeftPortraitName;
	public Image LeftPortraitImage;

	public RectTransform RightPortrait;
	public Text RightPortraitName;
	public Image RightPortraitImage;

	public RectTransform LabelContainerRectTransform;
	/// <summary>
	/// Resting position of the label container, stored before Awake moves it up to y=100, so
	/// OnFadedInFix can tween it back.
	/// </summary>
	Vector2 DefaultLabelContainerAnchoredPosition;
	public Text Label;

	public RectTransform SummaryPanel;
	public RectTransform SummaryContent;
	public GameObject SummaryRowPrefab;
	public Text InfoText;
	public Text InfoColTwoText;

	public RectTransform ConditionCompletedHand;
	public RectTransform ComebackUnlockedHand;
	public RectTransform CampaignCompletedHand;
	public RectTransform NewUnlockHand;

	public Image FaceImage;
	public Sprite FaceLose;
	public Sprite FaceWin;

	/// <summary>
	/// When true, OnHitFinished returns before starting any tween.
	/// </summary>
	bool IgnoreHit = false;

	/// <summary>
	/// Set by OnBack and read after the fall-down to choose the back route over the replay route;
	/// OnPlayAgain leaves it false.
	/// </summary>
	bool Back = false;

	public Text ContinuationsValueText;
	public Text TimeValueText;
	public Text BestInsultValueText;

	public AnimationCurve RiseUpCurve;

	[HideInInspector]
	public SelectionBottomButton ButtonLeft;
	[HideInInspector]
	public SelectionBottomButton ButtonCenter;
	[HideInInspector]
	public SelectionBottomButton ButtonRight;

	/// <summary>
	/// Counts finished hand animations so each one plays a louder audience sound; see
	/// PlayAudienceVO.
	/// </summary>
	int PlayAudienceVOCount = 0;

	void Awake()
	{
		base.Awake ();

		Instance = this;

		MustacheController.Get();

		MainMenuMusic.Get();

		DefaultLabelContainerAnchoredPosition = LabelContainerRectTransform.anchoredPosition;
		// Parks the label at y=100, above its resting spot; OnFadedInFix brings it down and
		// OnHitFinished sends it up again.
		LabelContainerRectTransform.anchoredPosition = new Vector2(DefaultLabelContainerAnchoredPosition.x, 100f);

		// Portraits start pushed outward by PortraitsOffset and later slide to x=0.
		LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0f);
		RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0f);

		// Bottom buttons start 100 units below their slots; OnRiseUpFinished raises the left and
		// right ones, and the center one rises only with credits.
		SelectionBottomButtonLeft.anchoredPosition = new Vector2(0f, -100f);
		SelectionBottomButtonCenter.anchoredPosition = new Vector2(0f, -100f);
		SelectionBottomButtonRight.anchoredPosition = new Vector2(0f, -100f);

		LeftPortraitName.text = string.Empty;
		RightPortraitName.text = string.Empty;

		ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
		ButtonCenter = SelectionBottomButtonCenter.GetComponentInChildren<SelectionBottomButton>();
		ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();

		// In story mode the left button is labelled as a return to story mode, otherwise as a
		// plain back button; either way it calls OnBack.
		if ( GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY )
		{
			Localize backLocalize = ButtonLeft.GetComponentInChildren<Localize>();
			backLocalize.SetTerm( "MainMenu/STORYMODE" );
		}
		else
		{
			Localize backLocalize = ButtonLeft.GetComponentInChildren<Localize>();
			backLocalize.SetTerm( "MainMenu/BACK" );
		}

		Localize closeLocalize = ButtonCenter.GetComponentInChildren<Localize>();
		closeLocalize.SetTerm( "MainMenu/BACK" );

		ButtonLeft.OnClickAction = () => { Instance.OnBack(); };
		ButtonCenter.OnClickAction = () => { Instance.OnCloseCredits(); };
		// The center button closes the credits; it stays disabled until Start's delayed tween
		// completes.
		ButtonCenter.interactable = false;
		ButtonRight.OnClickAction = () => { Instance.OnPlayAgain(); };

		// Only the left and right buttons get a hit-finished callback, and both start the exit
		// sequence.
		ButtonLeft.OnHitFinishedAction = () => { Instance.OnHitFinished(true); };
		ButtonRight.OnHitFinishedAction = () => { Instance.OnHitFinished(false); };

		GameState.Instance.SetupScene(GameSettings.Instance.CurrentCampaignStageIndex);

		// Each reward hand starts hidden with pivot x=0, which matches factor 0 in its OnStratch
		// callback.
		ConditionCompletedHand.pivot = new Vector2(0f, 0.5f);
		ConditionCompletedHand.gameObject.SetActive(false);

		ComebackUnlockedHand.pivot = new Vector2(0f, 0.5f);
		ComebackUnlockedHand.gameObject.SetActive(false);

		CampaignCompletedHand.pivot = new Vector2(0f, 0.5f);
		CampaignCompletedHand.gameObject.SetActive(false);

		NewUnlockHand.pivot = new Vector2(0f, 0.5f);
		NewUnlockHand.gameObject.SetActive(false);

		// ME gives the win text and winning face, OPPONENT the loss text, and any other value the
		// abandoned text; both non-win cases use the losing face.
		if ( GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME )
		{
			Label.text = ScriptLocalization.Get("StageMenu/WIN");
			FaceImage.sprite = FaceWin;
		}
		else
		{
			if (GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.OPPONENT )
			{
				Label.text = ScriptLocalization.Get("StageMenu/LOSE");
			}
			else
			{
				Label.text = ScriptLocalization.Get("StageMenu/ABANDONED");
			}
			FaceImage.sprite = FaceLose;
		}
	}

	void OnCloseCredits ()
	{
		// Starts the entrance that OnFadedIn held back while credits were up; OnFadedInFix runs at
		// most once, so a repeated close does not replay it.
		OnFadedInFix();

		// Cleared so a later OnFadedIn no longer treats credits as pending.
		GameSettings.Instance.IsShowingCreditsAfterLastUnlock = false;

		MyCreditsScreen.FadeOut ();

		ButtonCenter.interactable = false;
		LeanTween.moveY( SelectionBottomButtonCenter, -100f, 0.25f );
	}

	void InsertNewSummaryRow (string labelString, string valueString)
	{
		// Rows stack under SummaryContent in insertion order, and the prefab must have children
		// named Label and Value.
		GameObject newRow = Instantiate(SummaryRowPrefab, SummaryContent.transform, false);
		Text newLabel = newRow.transform.FindChild("Label").GetComponent<Text>();
		newLabel.text = labelString;
		Text newValue = newRow.transform.FindChild("Value").GetComponent<Text>();
		newValue.text = valueString;
	}

	/// <summary>
	/// Slides the panel sideways by shifting both anchors: value 0 places it on the right half (x
	/// 0.5 to 1), value 1 just off screen (x 1.5 to 2), and tweens pass through the values between.
	/// </summary>
	void UpdateSummaryPanelAnchors (float value)
	{
		SummaryPanel.anchorMin = new Vector2(0.5f + value, 0f);
		SummaryPanel.anchorMax = new Vector2(1f + value, 1f);
	}

	void Start()
	{
		// The face starts at y=-300, out of view, and OnRiseUp raises it to -10.
		FaceImage.rectTransform.anchoredPosition = new Vector2( FaceImage.rectTransform.anchoredPosition.x, -300f );

		UpdateSummaryPanelAnchors( 1f );

		// With a fade-in, the end of the camera fade triggers OnFadedIn; without one it is called
		// here so the entrance still runs.
		if (GameSettings.Instance.StartWithFadeIn)
		{
			CameraController.SetFadeInProgress(0f, true);
			CameraController.FadeIn(0f);
		}
		else
		{
			OnFadedIn();
		}

		// Only in story mode: nothing is written when the gentleman id is empty, and when it has
		// no saved data a no-statistics message replaces the rows and the second column is hidden.
		if ( GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY )
		{
			string key = GameSettings.Instance.GetGentelmanOneId(true);
			if ( key.Length > 0 )
			{
				if ( GameState.Instance.Data.Gentelmans.ContainsKey( key ) )
				{
					string debugString = string.Empty;
					GameState.GameData.GameStatsData gameStats = GameState.Instance.LastGameStats;

					InsertNewSummaryRow( "Cliffhangers", gameStats.TotalCliffhangers.ToString() );
					// Example: 125.6 s rounds to 126 s, shown as "02:06"; 119.7 s rounds to 120 s,
					// shown as "02:00".
					int totalSeconds = Mathf.RoundToInt(gameStats.TotalTimeInGame);
					int minutes = totalSeconds / 60;
					int seconds = totalSeconds % 60;
					InsertNewSummaryRow( "Time In Game", string.Format("{0:00}:{1:00}", minutes, seconds) );
					InsertNewSummaryRow( "Best Insult Score", gameStats.BestInsultScore.ToString() );
					InsertNewSummaryRow( "Total Combos", gameStats.TotalCombos.ToString() );
					InsertNewSummaryRow( "Comebacks Used",  gameStats.TotalComebacksUsed.ToString() );

					InfoText.lineSpacing = InfoColTwoText.lineSpacing;
					InfoText.text = debugString;
				}
				else
				{
					InfoText.lineSpacing = 1f;
					InfoText.text = ScriptLocalization.Get("CampaignScreen/NO_STATISTICS");
					InfoColTwoText.gameObject.SetActive(false);
				}
			}
		}

		// After the last unlock the credits play first; the center button starts rising after 11 s
		// and becomes clickable when its 1 s tween completes, 12 s in.
		if ( GameSettings.Instance.IsShowingCreditsAfterLastUnlock )
		{
			MyCreditsScreen.gameObject.SetActive(true);
			LeanTween.moveY( SelectionBottomButtonCenter, 0f, 1f ).setDelay(11f).setOnComplete(()=>{ ButtonCenter.interactable = true; });
		}
	}
		
	void Update ()
	{
		base.Update ();

		// Escape or cancel first closes an open confirm box, and acts on the screen only when none
		// was open.
		if( OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsCancel(-1, true) )
		{
			if ( ! GameSettings.TryCloseConfirmBox() )
			{
				// With credits up, escape acts as a center-button click, but only while that
				// button is visible, enabled and clickable.
				if(MyCreditsScreen.gameObject.GetActive())
				{
					if( ButtonCenter && ButtonCenter.gameObject.GetActive() && ButtonCenter.interactable && ButtonCenter.CanOnClick )
					{
						ButtonCenter.onClick.Invoke();
					}
				}
				else if( ButtonLeft.CanOnClick && ButtonLeft.interactable && ButtonLeft.gameObject.GetActive()  )
				{
					// Otherwise escape acts as a left back-button press.
					ButtonLeft.ShowHandIfCan();
					ButtonLeft.onClick.Invoke();
					OSInputController.Instance.UpdateEscape (true);
				}
			}
		}
	}

	public override void OnResolutionMutliplayerCalculated (float multiplier)
	{
	}

	public void OnPlayAgain ()
	{
	}

	public void OnBack ()
	{
		// Only records the choice; the scene change waits for the hit animation to reach
		// OnHitFinished.
		Back = true;
	}

	public void OnHitFinished( bool back )
	{
		if ( IgnoreHit )
		{
			return;
		}

		// Reverses the entrance: buttons drop, label and portraits retract, then the face and the
		// panel fall, staggered by delays from 0 to 0.5 s.
		LeanTween.moveY( SelectionBottomButtonLeft, -100f, 0.25f );
		LeanTween.moveY( SelectionBottomButtonRight, -100f, 0.25f ).setDelay(0.25f);
		LeanTween.moveY( LabelContainerRectTransform, 100f, 0.25f ).setDelay(0.25f);
		LeanTween.moveX( LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed ).setDelay(0.25f);
		LeanTween.moveX( RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed ).setDelay(0.25f);

		// Only hands shown by OnRiseUpFinished are folded back, by tweening their pivot factor
		// from 1 to 0.
		if ( ConditionCompletedHand.gameObject.GetActive() )
		{
			LeanTween.value( gameObject, OnStratchConditionCompletedHand, 1f, 0f, 0.25f );
		}

		if ( ComebackUnlockedHand.gameObject.GetActive() )
		{
			LeanTween.value( gameObject, OnStratchComebackUnlockedHand, 1f, 0f, 0.25f );
		}

		if ( CampaignCompletedHand.gameObject.GetActive() )
		{
			LeanTween.value( gameObject, OnStratchCampaignCompletedHand, 1f, 0f, 0.25f );
		}

		if ( NewUnlockHand.gameObject.GetActive() )
		{
			LeanTween.value( gameObject, OnStratchNewUnlockHand, 1f, 0f, 0.25f );
		}

		SoundManager.Instance.PlayMenuSound("FallDownMed");
		LeanTween.moveY( FaceImage.rectTransform, -300f, 0.25f ).setDelay(0.4f);
		// The panel tween starts last, after 0.5 s, and its end drives OnFallDownFinished.
		LeanTween.value( SummaryPanel.gameObject, UpdateSummaryPanelAnchors, 0f, 1f, 0.25f ).setDelay(0.5f).setOnComplete(OnFallDownFinished);
	}

	public void OnFallDownFinished()
	{
		// The replay route shows the loading screen and fades the camera, whose end calls
		// OnFadedOut; the back route calls OnFadedOut at once, with no fade.
		if ( ! Back )
		{
			LoadingScreen.Instance.ShowLoadingScreen = true;
			LoadingScreen.Instance.Show();
			CameraController.FadeOut(0f);
		}
		else
		{
			OnFadedOut();
		}
	}

	public void OnRiseUp ()
	{
		Google2u.SceneListRow sceneData = Google2u.SceneList.Instance.GetRow ( GameSettings.Instance.SceneId );
		// Portraits are filled just before they rise, using the ids fetched with false, while
		// Start's statistics lookup passes true.
		SetPortraitAndName( LeftPortraitImage, LeftPortraitName, GameSettings.Instance.GetGentelmanOneId(false));
		SetPortraitAndName( RightPortraitImage, RightPortraitName, GameSettings.Instance.GetGentelmanTwoId(false));

		LeanTween.moveY( FaceImage.rectTransform, -10f, 0.4f ).setEase(RiseUpCurve);
		// The face rises over 0.4 s; the panel follows 0.25 s later on the same curve, and its end
		// runs OnRiseUpFinished.
		LeanTween.value( SummaryPanel.gameObject, UpdateSummaryPanelAnchors, 1f, 0f, 0.4f ).setDelay(0.25f).setEase(RiseUpCurve).setOnComplete(OnRiseUpFinished);
	}

	public void OnRiseUpFinished ()
	{
		if ( GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME )
		{
			SoundManager.Instance.PlayGameSound("AudienceWin");
		}
		else
		{
			SoundManager.Instance.PlayGameSound("AudienceLose");
		}

		LeanTween.moveY( SelectionBottomButtonLeft, 0f, 0.25f );
		LeanTween.moveY( SelectionBottomButtonRight, 0f, 0.25f );

		// Each shown hand waits delayTime, then adds increase to it: with all four shown, the
		// delays are 0.25, 0.70, 1.15 and 1.60 s.
		float increase = 0.45f;
		float delayTime = 0.25f;
		float myDuration = 0.3f;

		if ( GameSettings.Instance.FreshFinishedConditionsInLastGame > 0 )
		{
			ConditionCompletedHand.gameObject.SetActive(true);
			LeanTween.value( gameObject, OnStratchConditionCompletedHand, 0f, 1f, myDuration ).setDelay(delayTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall( delayTime, ()=>{ SoundManager.Instance.PlayButtonFinish();} );
			delayTime += increase;
		}

		if ( GameSettings.Instance.FreshUnlockedComebacksInLastGame > 0 )
		{
			ComebackUnlockedHand.gameObject.SetActive(true);
			LeanTween.value( gameObject, OnStratchComebackUnlockedHand, 0f, 1f, myDuration ).setDelay(delayTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall( delayTime, ()=>{ SoundManager.Instance.PlayButtonFinish();} );
			delayTime += increase;
		}

		// The campaign hand needs fresh finished conditions and a completed career; its callback
		// also plays the gentleman's special voice clip when his description is found.
		if ( GameSettings.Instance.FreshFinishedConditionsInLastGame > 0 && GameState.Instance.IsCareerCompleted( GameSettings.Instance.GetGentelmanOneId(true) ) )
		{
			CampaignCompletedHand.gameObject.SetActive(true);
			LeanTween.value( gameObject, OnStratchCampaignCompletedHand, 0f, 1f, myDuration ).setDelay(delayTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall( delayTime, ()=>{ 
				SoundManager.Instance.PlayButtonFinish(); 
				GentelmenListRow gentelmen = GentelmenListManager.GetGentelmanDesc( GameSettings.Instance.GetGentelmanOneId(false) );
				if ( gentelmen != null )
				{
					VOPlayer.Instance.PlayStereo( VOManager.Instance.GetSpecialClip(gentelmen._VO_ID, "HAHA") );
				}
				} );
			delayTime += increase;
		}

		if ( GameState.Instance.IsFreshNewContentUnlocked ( ) )
		{	
			NewUnlockHand.gameObject.SetActive(true);
			LeanTween.value( gameObject, OnStratchNewUnlockHand, 0f, 1f, myDuration ).setDelay(delayTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall( delayTime, ()=>{ SoundManager.Instance.PlayButtonFinish(); } );
			delayTime += increase;
		}

		// Cleared after use so a later visit to this screen does not show the same rewards again.
		GameSettings.Instance.FreshFinishedConditionsInLastGame = 0;
		GameSettings.Instance.FreshUnlockedComebacksInLastGame = 0;
	}

	/// <summary>
	/// Each finished hand raises the audience level: calls one to four play low, medium, high and
	/// critical sounds, and later calls play nothing but still count.
	/// </summary>
	void PlayAudienceVO ()
	{
		switch ( PlayAudienceVOCount )
		{
		case 0: SoundManager.Instance.PlayGameSound("AudienceInsultLow"); break;
		case 1: SoundManager.Instance.PlayGameSound("AudienceInsultMed"); break;
		case 2: SoundManager.Instance.PlayGameSound("AudienceInsultHi"); break;
		case 3: SoundManager.Instance.PlayGameSound("AudienceInsultCritical"); break;
		}
		PlayAudienceVOCount++;
	}

	void OnStratchConditionCompletedHand ( float factor )
	{
		// Factor 0 keeps pivot x at 0 and factor 1 moves it to 0.5; with anchoredPosition fixed,
		// this shifts the hand left by half its width, so the tween slides it in or out.
		ConditionCompletedHand.pivot = new Vector2( factor * 0.5f, 0.5f);
	}

	void OnStratchComebackUnlockedHand ( float factor )
	{
		ComebackUnlockedHand.pivot = new Vector2( factor * 0.5f, 0.5f);
	}

	void OnStratchCampaignCompletedHand ( float factor )
	{
		CampaignCompletedHand.pivot = new Vector2( factor * 0.5f, 0.5f);
	}

	void OnStratchNewUnlockHand ( float factor )
	{
		NewUnlockHand.pivot = new Vector2( factor * 0.5f, 0.5f);
	}

	public void SetPortraitAndName ( Image portraitSlot, Text nameSlot, string gentelmanId )
	{
		// Looks up the description by id, then puts its portrait, sized to the sprite and tinted
		// white, and its name into the given slots.
		GentelmenListRow gentelman = GentelmenListManager.GetGentelmanDesc( gentelmanId );
		portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelman);
		portraitSlot.SetNativeSize();
		portraitSlot.color = Color.white;
		nameSlot.text = gentelman._Name;
	}

	/// <summary>
	/// Guards OnFadedInFix so the entrance runs once, whether reached from OnFadedIn or
	/// OnCloseCredits.
	/// </summary>
	bool WasFadedInFix = false;

	void OnFadedInFix ()
	{
		if ( ! WasFadedInFix )
		{
			// The fade-in sound plays only when the entrance follows the credits.
			if ( GameSettings.Instance.IsShowingCreditsAfterLastUnlock )
			{
				SoundManager.Instance.PlayMenuSound( "ScreenFadeIn" );
			}

			WasFadedInFix = true;
			LeanTween.moveY( LabelContainerRectTransform, DefaultLabelContainerAnchoredPosition.y, 0.25f );
			LeanTween.moveX( LeftPortrait, 0f, 0.25f ).setDelay(0.25f);
			LeanTween.moveX( RightPortrait, 0f, 0.25f ).setDelay(0.25f);
			OnRiseUp();
		}
	}

	override public void OnFadedIn ()
	{
		// While credits are showing, the entrance waits for OnCloseCredits, but the base handler
		// still runs.
		if ( GameSettings.Instance.IsShowingCreditsAfterLastUnlock || MyCreditsScreen.gameObject.GetActive() )
		{
			// nothing to do yet
		}
		else
		{
			OnFadedInFix();
		}

		base.OnFadedIn();
	}

	override public void OnFadedOut ()
	{
		if (GameSettings.Instance.ShowFadeLogs) Debug.Log("SingleModeFinishedController.OnFadedOut");

		base.OnFadedOut();

		GameSettings.IsSomeFreshNewUnlock = false;

		// Story mode goes to singlemodeinfo on back, else reloads the current scene with a
		// fade-in; other modes go to menu on back, else to newselection, reloading workshop mods
		// first when the workshop controller is enabled.
		if ( GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY )
		{
			if ( Back )
			{
				GameSettings.Instance.LoadScene("singlemodeinfo", false);
			}
			else
			{
				GameSettings.Instance.StartWithFadeIn = true;
				GameSettings.Instance.LoadScene(Google2u.SceneList.Instance.GetRow (GameSettings.Instance.SceneId)._UnitySceneName, true);
			}
		}
		else
		{
			if ( Back )
			{
				GameSettings.Instance.StartWithFadeIn = false;
				GameSettings.Instance.LoadScene("menu", false);
			}
			else
			{
				if (WorkshopController.InstanceAndEnabled)
				{
					WorkshopController.Instance.ReloadModsIfNeeded( WorkshopController.EModSource.MAX_COUNT, true );
				}
				
				GameSettings.Instance.LoadScene("newselection", false);
			}
		}
	}
}
