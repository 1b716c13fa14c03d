/*
 * Drives one slot of a scrolling selection wheel that shows either a character or a scene. Awake
 * caches the canvas, button and label and routes both buttons to OnClick. SetupGentelman or
 * SetupScene then fill the slot, and Moved picks the entry for a start index from the visible list
 * (or from owned character mods) using the wheeler's offsets, then calls the matching setup. Index
 * is the slot's distance from the centre: SetIndex snaps size, position and tint from the
 * wheeler's arrays at MiddleIndex + Index, while SetIndexAndMove tweens them and reports back
 * through OnMovementComplete. Only the centre slot (Index 0) animates and shows the info button.
 */
using I2.Loc;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopSelectionElement : MonoBehaviour, IAudioClipListener
{
	private Canvas Canvas;
	[HideInInspector]
	public RectTransform CanvasRectTransform;
	[HideInInspector]
	public WorkshopSelectionButton WorkshopSelectionButton;
	/// <summary>
	/// Holds the character's animated sprite or, after SetupScene, the scene portrait.
	/// </summary>
	public Image GentelmanImage;
	/// <summary>
	/// Captured in Awake so SetupAnimator can put the image back after a spritesheet swap.
	/// </summary>
	public Vector2 DefaultGentelmanAnchoredPosition;
	public GameObject InfoButtonContainer;
	public Button InfoButton;
	public Image InfoButtonImage;
	public Image InfoLogo;
	public Text Label;
	public RectTransform UnlockedFrame;
	public GameObject CustomModStateContainer;
	public Image SteamModIconImage;
	public Image ModStateIconImage;
	public Image ModLockedIconImage;
	public Image CustomModIconImage;
	public Image TournamentFinishedIcon;
	public Image HiddenIcon;
	public Image CorruptedIcon;
	public Image WarningIcon;
	public Image SteamIcon;
	/// <summary>
	/// Signed offset from the centre slot; added to the wheeler's MiddleIndex to index its Widths,
	/// Positions and Colors arrays, so 0 is the centre.
	/// </summary>
	public int Index;
	public string ID;
	/// <summary>
	/// Equals ID unless ID is a non-built-in character whose owned mod names a character it
	/// modifies; unlock, new-unlock and tournament checks use this value.
	/// </summary>
	public string BuiltInID;
	public string Name;
	public GentelmenListRow GentelmanDesc = null;
	public SceneListRow SceneDesc;
	private float CurrentCanvasWidth;
	private float WidthToSet;
	/// <summary>
	/// Set in OnSelect and cleared when the move finishes; while set, OnClick ignores clicks, so
	/// the click that brings a slot to the centre does not also open info.
	/// </summary>
	private bool JustSelected;
	private bool JumpAndShift = false;
	private bool Shaking = false;
	private bool Locked = false;
	public OSGentelmanAnimator GentelmanAnimator;
	/// <summary>
	/// Mod bound to this slot, set by Moved in mods-only mode and cleared otherwise; SetupGentelman
	/// reads it for the state icons, so it must be assigned before that call.
	/// </summary>
	public WorkshopController.WorkshopMod ModData = null;
	/// <summary>
	/// True after character setup, false after scene setup; gates animation, info, approve and
	/// fall-down behaviour.
	/// </summary>
	public bool AsGentelman = false;

	public void SetLocked()
	{
		Locked = true;
	}

	private void Awake()
	{
		GentelmanDesc = null;
		WorkshopSelectionButton = GetComponentInChildren<WorkshopSelectionButton>();
		WorkshopSelectionButton.Parent = this;
		// Both the slot button and the info button lead to the same OnClick checks.
		WorkshopSelectionButton.onClick.AddListener(() => OnClick());
		InfoButton.onClick.AddListener(() => OnClick());
		Canvas = GetComponent<Canvas>();
		CanvasRectTransform = Canvas.GetComponent<RectTransform>();
		Label = GetComponentInChildren<Text>();
		JumpAndShift = false;
		// Recorded before any animator moves the image, so it is the layout position.
		DefaultGentelmanAnchoredPosition = GentelmanImage.rectTransform.anchoredPosition;
	}

	public void SetupAnimator(string scheme, GentelmanSpritesheet spritesheet)
	{
		// The first call fetches the animator on this object and initializes it with
		// GentelmanImage; later calls only swap scheme and spritesheet.
		if(GentelmanAnimator == null)
		{
			GentelmanAnimator = GetComponent<OSGentelmanAnimator>();
			GentelmanAnimator.Initialize(scheme, spritesheet, GentelmanImage, false);
		}
		else
		{
			GentelmanAnimator.ResetupAnimator(scheme, spritesheet);
		}
		// A new spritesheet can change the sprite, so position and native size are reset after
		// every setup.
		GentelmanImage.rectTransform.anchoredPosition = DefaultGentelmanAnchoredPosition;
		GentelmanImage.SetNativeSize();
		AsGentelman = true;
	}

	public void SetupGentelman(string gentelmanID, string gentelmanName, string scheme, GentelmanSpritesheet spritesheet, GentelmenListRow gentelmanDesc, bool resetup = false)
	{
		ID = gentelmanID;
		BuiltInID = gentelmanID;
		// For a non-built-in ID, the owned mod's character data can name another character, e.g. a
		// mod "X" naming "Y" makes BuiltInID "Y", so Y's unlock state applies.
		if(!GentelmenListManager.IsBuiltInGentelman(gentelmanID))
		{
			WorkshopController.WorkshopMod mod = WorkshopController.Instance.GetOwnedMod(gentelmanID);
			if(mod != null && mod._CharacterData != null && mod._CharacterData._ModedCharacterNameID.Length > 0)
			{
				BuiltInID = mod._CharacterData._ModedCharacterNameID;
			}
		}

		// The mod icon group is shown only when a mod is bound.
		CustomModStateContainer.gameObject.SetActive(ModData != null);

		if(ModData != null)
		{
			if(ModData._InternalData.Source == WorkshopController.EModSource.CUSTOM)
			{
				CustomModIconImage.gameObject.SetActive(true);
			}
			else
			{
				CustomModIconImage.gameObject.SetActive(false);
			}

			// The Steam icon shows for Steam-sourced or already published mods (nonzero file ID)
			// and switches to the broken sprite when the mod is dirty, submit-dirty or not in the
			// OK state.
			if(ModData._InternalData.Source == WorkshopController.EModSource.STEAM || ModData._PublishedFileID > 0)
			{
				SteamModIconImage.gameObject.SetActive(true);
				
				if((ModData._IsDirty || ModData._IsSubmitDirty || ModData._InternalData.State != WorkshopController.EModState.OK))
				{
					SteamModIconImage.sprite = GameSettings.Instance.SteamModBrokenIconSprite;
				}
				else
				{
					SteamModIconImage.sprite = GameSettings.Instance.SteamModIconSprite;
				}
			}
			else
			{
				SteamModIconImage.gameObject.SetActive(false);
			}

			ModStateIconImage.gameObject.SetActive(true);
			// Icon priority: a non-OK state wins over hidden, which wins over visible.
			if(ModData._InternalData.State != WorkshopController.EModState.OK)
			{
				ModStateIconImage.sprite = GameSettings.Instance.ModDamagedIconSprite;
			}
			else if(GameState.Instance.Data.HiddenMods.Contains(gentelmanID))
			{
				ModStateIconImage.sprite = GameSettings.Instance.ModInvisibleIconSprite;
			}
			else
			{
				ModStateIconImage.sprite = GameSettings.Instance.ModVisibleIconSprite;
			}
		}

		Name = gentelmanName;
		if(Label)
		{
			Label.text = Name;
		}

		// Moved passes resetup so the existing animator is reused; that path takes the scheme from
		// gentelmanDesc, not the scheme argument.
		if(resetup)
		{
			if(!GentelmanAnimator)
			{
				Debug.LogError("No GentelmanAnimator");
			}
			else
			{
				GentelmanAnimator.ResetupAnimator(gentelmanDesc._AnimationScheme, spritesheet);
			}
		}
		else
		{
			SetupAnimator(scheme, spritesheet);
		}

		GentelmanDesc = gentelmanDesc;
		AsGentelman = true;
		Locked = gentelmanDesc._Locked && !GameState.Instance.IsGentelmanUnlocked(BuiltInID);
		// Temporary lock for that avoid the builtin user to use them
		ModLockedIconImage.gameObject.SetActive(Locked);
		Locked = false;
		if(Locked && GentelmenListManager.CheckSpritesheetIsBuiltIn(GentelmanDesc._Spritesheet))
		{
			GentelmanImage.color = Color.black;
			InfoButton.interactable = true;
		}
		else
		{
			// Tint comes from Colors at MiddleIndex + Index, e.g. MiddleIndex 2 and Index -1 read
			// entry 1.
			GentelmanImage.color = WorkshopSelectionWheeler.Instance.Colors[WorkshopSelectionWheeler.Instance.MiddleIndex + Index];
			InfoButton.interactable = true;
		}


		// Highlights characters whose unlock has not been seen yet, keyed by BuiltInID.
		UnlockedFrame.gameObject.SetActive(GameState.Instance.IsNewUnlock(BuiltInID));
		TournamentFinishedIcon.gameObject.SetActive(GameSettings.Instance.IsTournament() && GameState.Instance.HasFinishedTournament(BuiltInID));

		if(InfoButtonContainer)
		{
			// Only the centre slot shows the info button.
			InfoButtonContainer.SetActive(Index == 0);
		}
	}

	public void SetupScene(string sceneID, SceneListRow sceneDesc, Sprite scenePortait)
	{
		ID = sceneID;
		BuiltInID = sceneID;
		// Scenes never carry a mod, so clearing it keeps the mod icons hidden.
		ModData = null;
		CustomModStateContainer.gameObject.SetActive(ModData != null);

		Name = sceneDesc._Name;
		if(Label)
		{
			Label.text = Name;
		}

		SceneDesc = sceneDesc;

		AsGentelman = false;
		// The portrait is a single static sprite, so the animator is paused rather than left to
		// overwrite it.
		if(GentelmanAnimator != null)
		{
			GentelmanAnimator.Pause();
		}
		GentelmanImage.sprite = scenePortait;

		// Locked or hidden scenes count as locked unless game state has unlocked them;
		// single-player story mode lifts the lock.
		Locked = (sceneDesc._Locked || sceneDesc._Hidden) && !GameState.Instance.IsSceneUnlocked(ID);
		if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
		{
			Locked = false;
		}
		// Temporary lock for that avoid the builtin user to use them
		ModLockedIconImage.gameObject.SetActive(false);
		Locked = false;
		if(Locked)
		{
			if(Label)
			{
				Label.text = I2.Loc.ScriptLocalization.Get("Selection/LOCKED");
			}
			GentelmanImage.color = Color.black;
			InfoButton.interactable = false;
			if(InfoButtonContainer)
			{
				InfoButtonContainer.SetActive(Index == 0);
			}
		}
		else
		{
			GentelmanImage.color = WorkshopSelectionWheeler.Instance.Colors[WorkshopSelectionWheeler.Instance.MiddleIndex + Index];

			if(InfoButtonContainer)
			{
				// Unlocked scenes get no info button; RefreshElement likewise shows it for a scene
				// only when Locked is set.
				InfoButtonContainer.SetActive(false);
			}
			GentelmanImage.color = WorkshopSelectionWheeler.Instance.Colors[WorkshopSelectionWheeler.Instance.MiddleIndex + Index];
		}

		UnlockedFrame.gameObject.SetActive(GameState.Instance.IsNewUnlock(ID));
		GentelmanImage.SetNativeSize();

		if(CustomModStateContainer)
		{
			CustomModStateContainer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the centre character animates; every other slot holds its current frame.
	/// </summary>
	private void RefreshAnimator()
	{
		if(AsGentelman && GentelmanAnimator)
		{
			if(Index == 0)
			{
				GentelmanAnimator.Resume();
			}
			else
			{
				GentelmanAnimator.Pause();
			}
		}
	}

	/// <summary>
	/// Passing moving as true hides the info button while a tween runs.
	/// </summary>
	public void RefreshElement(bool moving = false)
	{
		RefreshAnimator();

		if(Label)
		{
			Label.text = Name;
		}

		if(InfoButtonContainer)
		{
			InfoButtonContainer.SetActive(Index == 0 && moving == false && (AsGentelman || Locked));
		}
	}

	/// <summary>
	/// Wraps startIndex + offset into the list: index = (count + startIndex + offset) % count, e.g.
	/// count 5, startIndex -2, offset 1 gives 4. Adding count keeps the sum non-negative when
	/// startIndex + offset is at least -count.
	/// </summary>
	public void Moved(int startIndex)
	{
		if(AsGentelman)
		{
			int count = GameState.Instance.VisibleGentelman.Count;
			// In mods-only mode the wheel cycles owned character-skin mods instead of visible
			// characters.
			if(WorkshopSelectionWheeler.Instance && WorkshopSelectionWheeler.Instance.OnlyMods)
				count = WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT);

			// With nothing to show, the slot keeps its previous content.
			if(count > 0)
			{
				int offset = (WorkshopSelectionWheeler.Instance.Offset + WorkshopSelectionWheeler.Instance.GentelmanOrSceneOffset) % count;
				GentelmenListRow gentelmanDesc;
				string id = string.Empty;
				if(WorkshopSelectionWheeler.Instance && WorkshopSelectionWheeler.Instance.OnlyMods)
				{
					var mods = WorkshopController.Instance.GetOwnedMods(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT);
					ModData = mods[(mods.Count + startIndex + offset) % mods.Count];
					id = ModData._InternalData.ID;
				}
				else
				{
					ModData = null;
					id = GameState.Instance.VisibleGentelman[(GameState.Instance.VisibleGentelman.Count + startIndex + offset) % GameState.Instance.VisibleGentelman.Count];
				}
				gentelmanDesc = GentelmenListManager.GetGentelmanDesc(id, false);

				// A missing description is logged and the slot keeps its previous content.
				if(gentelmanDesc == null)
				{
					Debug.LogError("No gentelmanDesc! " + id);
				}
				else
				{

					GentelmanSpritesheet spritesheet = new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY);
					SetupGentelman(id, gentelmanDesc._Name, gentelmanDesc._AnimationScheme, spritesheet, gentelmanDesc, true);
				}
			}
		}
		else
		{
			// Scenes use the same wrap-around as characters, over the visible scene list.
			int offset = (WorkshopSelectionWheeler.Instance.Offset + WorkshopSelectionWheeler.Instance.GentelmanOrSceneOffset) % GameState.Instance.VisibleScenes.Count;
			string id = GameState.Instance.VisibleScenes[(GameState.Instance.VisibleScenes.Count + startIndex + offset) % GameState.Instance.VisibleScenes.Count];
			SceneListRow sceneDesc = SceneList.Instance.GetRow(id);
			
			SetupScene(id, sceneDesc, GameSettings.Instance.GetScenePortrait(sceneDesc._PortraitIndex));
		}
	}

	public void RemoveAnimator()
	{
		if(AsGentelman)
		{
			GentelmanAnimator.RemoveAnimator();
		}
	}

	/// <summary>
	/// Places the slot immediately, without tweening, at the width, x position and tint for its new
	/// index.
	/// </summary>
	public void SetIndex(int index)
	{
		Index = index;
		CanvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, WorkshopSelectionWheeler.Instance.Widths[WorkshopSelectionWheeler.Instance.MiddleIndex + Index]);
		Vector3 pos = gameObject.transform.localPosition;
		pos.x = WorkshopSelectionWheeler.Instance.Positions[WorkshopSelectionWheeler.Instance.MiddleIndex + Index];
		gameObject.transform.localPosition = pos;

		// Recolours unless the slot is locked with a built-in spritesheet, matching the black-out
		// rule in SetupGentelman.
		if(Locked == false || GentelmenListManager.CheckSpritesheetIsBuiltIn(GentelmanDesc._Spritesheet) == false)
		{
			GentelmanImage.color = WorkshopSelectionWheeler.Instance.Colors[WorkshopSelectionWheeler.Instance.MiddleIndex + Index];
		}

		RefreshElement(false);
	}

	/// <summary>
	/// Over 0.25 s OnUpdate widens or narrows the canvas, moveLocalX slides it, and
	/// OnMovementComplete runs at the end. The index is clamped, so slots beyond either end use the
	/// outermost entry, e.g. MiddleIndex 2, Index 3 and five widths read entry 4.
	/// </summary>
	public void SetIndexAndMove(int index)
	{
		Index = index;
		RefreshElement(true);
		// OnUpdate interpolates from this starting width.
		CurrentCanvasWidth = CanvasRectTransform.sizeDelta.x;

		int indexToSet = Mathf.Clamp(WorkshopSelectionWheeler.Instance.MiddleIndex + Index, 0, WorkshopSelectionWheeler.Instance.Widths.Length-1);
		WidthToSet = WorkshopSelectionWheeler.Instance.Widths[indexToSet];

		CanvasRectTransform.localRotation = Quaternion.identity;
		// Stops tweens still running on this slot so a quick second move does not compete with the
		// first.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, OnUpdate, 0, 1, 0.25f);
		LeanTween.moveLocalX(gameObject, WorkshopSelectionWheeler.Instance.Positions[indexToSet], 0.25f).setOnComplete(OnMovementComplete);

		if(Locked == false || GentelmenListManager.CheckSpritesheetIsBuiltIn(GentelmanDesc._Spritesheet) == false)
		{
			LeanTween.color(GentelmanImage.rectTransform, WorkshopSelectionWheeler.Instance.Colors[indexToSet], 0.25f);
		}
	}

	private void OnUpdate(float factor)
	{
		// Factor runs from 0 to 1; from width 200 to 300, factor 0.5 gives 250.
		CanvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  CurrentCanvasWidth + (WidthToSet - CurrentCanvasWidth) * factor);
	}
	
	private void OnMovementComplete()
	{
		// The wheeler is told the final index first; RefreshElement then shows the info button now
		// that moving is over.
		WorkshopSelectionWheeler.Instance.OnMovementComplete(Index, JumpAndShift);
		JumpAndShift = false;
		JustSelected = false;

		RefreshElement();
	}

	/// <summary>
	/// Clicking the centre slot does nothing here; any other slot asks the wheeler to rotate it to
	/// the centre.
	/// </summary>
	public void OnSelect()
	{
		if(Index != 0)
		{
			JustSelected = true;
			WorkshopSelectionWheeler.Instance.OnSelect(Index);
		}
	}

	/// <summary>
	/// Scenes never open info; for characters only the centre slot opens it, and not right after
	/// being selected.
	/// </summary>
	public void OnClick()
	{
		if(!AsGentelman)
		{
			return;
		}
		if(!JustSelected && Index == 0)
		{
			WorkshopSelectionController.Instance.OnInfo();
		}
	}

	/// <summary>
	/// Showing plays the select animation and the introduction line, or the alternate clip when
	/// locked with a built-in voice; hiding calls Shake and returns to idle.
	/// </summary>
	public void OnInfo(bool show)
	{
		if(!AsGentelman)
		{
			return;
		}

		if(show)
		{
			GentelmanAnimator.OnSelectAndApprove();

			if(GentelmanDesc != null)
			{
				if(Locked == false || GentelmenListManager.CheckVOIsBuiltIn(GentelmanDesc._VO_ID) == false)
				{
					VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "INTRODUCTION"), null, 0f, 1f, 1f, 0f);
				}
				else
				{
					VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "HAHA"), null, 0f, 1f, 1f, 0f);
				}
			}
		}
		else
		{
			Shake();
			GentelmanAnimator.OnIdle();
		}
	}

	public void OnApprove()
	{
		if(AsGentelman)
		{
			GentelmanAnimator.OnSelectAndApprove();

			if(GentelmanDesc != null)
			{
				if(Locked == false || GentelmenListManager.CheckVOIsBuiltIn(GentelmanDesc._VO_ID) == false)
				{
					// Passing this as the listener lets OnAudioClipFinished follow the name line.
					VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "NAME"), this, 0f, 1f, 1f, 0f);
				}
				else
				{
					VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "HAHA"), this, 0f, 1f, 1f, 0f);
				}
			}
		}
		else
		{
			// Scenes have no voice, only a selection sound keyed by scene ID.
			SoundManager.Instance.PlaySceneSound(ID, "Selection");
		}
	}

	public void OnFallDown()
	{
		if(AsGentelman)
		{
			// The fall line plays only when unlocked, but the fall animation always plays.
			if(GentelmanDesc != null && Locked == false)
			{
				VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "FALL"), null, 0f, 1f, 1f, 0f);
			}
			GentelmanAnimator.OnLooseHit(OSGentelmanAnimator.SentenceForce.CRITICAL);
		}
	}

	void OnLooseHitFinished()
	{
	}

	void PlayPainClip()
	{
	}

	public void Enable(bool enabled)
	{
		// Writes interactable only when the value differs.
		if(WorkshopSelectionButton.interactable != enabled)
		{
			WorkshopSelectionButton.interactable = enabled;
		}
	}

	/// <summary>
	/// Follows the approval line started in OnApprove and starts the wheeler's fall-down over 0.25.
	/// </summary>
	public void OnAudioClipFinished()
	{
		WorkshopSelectionWheeler.Instance.FallDown(0.25f, null);
	}

	public bool IsLocked()
	{
		return Locked;
	}

	public void Shake()
	{
	}

	public void DisableButton()
	{
		WorkshopSelectionButton.interactable = false;
	}

}
