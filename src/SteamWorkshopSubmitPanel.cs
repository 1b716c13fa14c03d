/*
 * A Unity panel for editing a workshop item's title, description, change notes, visibility and
 * preview image, then saving it or publishing it through Steam. Initialize copies the given mod
 * into the panel's own ModData and fills the widgets; the listeners added in Awake write each edit
 * back into ModData and call SetDirty. CheckCanPublish then recomputes which buttons are enabled
 * from the field contents, Steam's busy flags, IsDirty and WasSomeChangesBeforeSubmit. Save and
 * Submit both copy ModData into WorkshopEditorController's mod and save it there; Submit first
 * asks for confirmation and then publishes. Preview images are loaded into TextureCache objects,
 * so the previous texture is destroyed when a new one replaces it.
 */
using I2.Loc;
using SFB;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SteamWorkshopSubmitPanel : MonoBehaviour
{
	/// <summary>
	/// Marks unsaved edits. After this call WasSomeChangesBeforeSubmit is true as well, because
	/// IsDirty is always true by the time it is tested.
	/// </summary>
	private void SetDirty()
	{
		if (GameSettings.Instance.ShowWorkshopLogs)
		{
			UnityEngine.Debug.Log("SetDirty()");
		}
		if (!this.IsDirty)
		{
			if (GameSettings.Instance.ShowWorkshopLogs)
			{
				UnityEngine.Debug.Log("Submit - SetDirty");
			}
			this.IsDirty = true;
		}
		if (this.IsDirty)
		{
			this.WasSomeChangesBeforeSubmit = true;
		}
		this.CheckCanPublish(false);
	}

	/// <summary>
	/// Clears the unsaved-edit flag. With allDirts it also forgets that anything changed since the
	/// last submit, both here and on the editor controller, which leaves Submit disabled until a
	/// new edit.
	/// </summary>
	public void ClearDirty(bool allDirts = false)
	{
		if (this.IsDirty)
		{
			if (GameSettings.Instance.ShowWorkshopLogs)
			{
				UnityEngine.Debug.Log("ClearDirty");
			}
			this.IsDirty = false;
		}
		if (allDirts)
		{
			this.WasSomeChangesBeforeSubmit = false;
			if (WorkshopEditorController.Instance)
			{
				WorkshopEditorController.Instance.WasSomeChangesBeforeSubmit = false;
			}
		}
		this.CheckCanPublish(false);
	}

	/// <summary>
	/// Must run before Initialize, since it registers the listeners that copy edits into ModData.
	/// It also needs WorkshopEditorController.Instance to already exist.
	/// </summary>
	private void Awake()
	{
		SteamWorkshopSubmitPanel.Instance = this;
		SteamWorkshopSubmitPanel.ObjectInstance = base.gameObject;
		this.ItemVisibilityDropDown.ClearOptions();
		List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
		// Dropdown index i is the EVisibility value i, so OnItemVisibilityDropDownValueChange can
		// cast the selected index straight back to the enum.
		for (int i = 0; i < 3; i++)
		{
			Dropdown.OptionData optionData = new Dropdown.OptionData();
			optionData.image = null;
			optionData.text = WorkshopController.WorkshopMod.GetVisibilityNameString((WorkshopController.WorkshopMod.EVisibility)i);
			options.Add(optionData);
		}
		this.ItemTitleInputField.onValueChange.AddListener(delegate(string value)
		{
			this.ModData._Title = value;
			this.SetDirty();
		});
		this.ItemDescriptionEditBox.MyInputField.onValueChange.AddListener(delegate(string value)
		{
			this.ModData._Description = value;
			this.SetDirty();
		});
		this.ItemUpdateChangesEditBox.MyInputField.onValueChange.AddListener(delegate(string value)
		{
			this.ModData._LastUpdateChanges = value;
			this.SetDirty();
		});
		this.ItemVisibilityDropDown.AddOptions(options);
		this.ItemVisibilityDropDown.onValueChanged.AddListener(this.OnItemVisibilityDropDownValueChange);
		this.SetPreviewImageButton.onClick.AddListener(this.OnSetPreviewImageClick);
		this.DefaultPreviewImageButton.onClick.AddListener(this.OnDefaultPreviewImageClick);
		this.LegalAgreementButton.onClick.AddListener(WorkshopController.Instance.RedirectToAgreementPage);
		// Cancel and Close only hide the panel; OnDisable then releases the preview textures.
		this.CancelButton.onClick.AddListener(delegate()
		{
			base.gameObject.SetActive(false);
		});
		this.CloseButton.onClick.AddListener(delegate()
		{
			base.gameObject.SetActive(false);
		});
		this.SaveButton.onClick.AddListener(delegate()
		{
			this.OnSaveClick();
		});
		// Submit does not publish directly: OnSubmitClick opens PublishConfirmBox, and its Accept
		// button calls PrepareToSubmitAndPublish.
		this.SubmitButton.OnPointerClickAction = delegate()
		{
			this.OnSubmitClick();
		};
		WorkshopEditorController.Instance.PublishConfirmBox.DeclineButton.onClick.AddListener(delegate()
		{
			WorkshopEditorController.Instance.PublishConfirmBox.gameObject.SetActive(false);
		});
		WorkshopEditorController.Instance.PublishConfirmBox.AcceptButton.onClick.AddListener(delegate()
		{
			WorkshopEditorController.Instance.PublishConfirmBox.gameObject.SetActive(false);
			this.PrepareToSubmitAndPublish();
		});
		WorkshopEditorController.Instance.PreviewImageConfirmBox.DeclineButton.onClick.AddListener(delegate()
		{
			WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(false);
		});
		// PreviewImageConfirmBox is shown when a chosen image is rejected or too large; accepting
		// it reopens the file picker.
		WorkshopEditorController.Instance.PreviewImageConfirmBox.AcceptButton.onClick.AddListener(delegate()
		{
			WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(false);
			this.OnSetPreviewImageClick();
		});
		this.SubmitButtonLocalize = this.SubmitButton.GetComponentInChildren<Localize>(true);
	}

	private void Start()
	{
	}

	/// <summary>
	/// Clears any selected UI element and resets every field each time the panel is shown, so
	/// Initialize has to be called after activation.
	/// </summary>
	private void OnEnable()
	{
		if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}
		this.IsActive = true;
		this.Reset();
	}

	private void OnDisable()
	{
		this.IsActive = false;
		this.UnloadTextureCache();
		this.PublishAfterCreateItem = false;
	}

	/// <summary>
	/// Clearing the text fields fires their value-change listeners, which call SetDirty. The flags
	/// are therefore reset at the end, after all fields are empty.
	/// </summary>
	private void Reset()
	{
		this.PreviewImage.sprite = this.DefaultPreviewSprite;
		this.ContentIDText.text = string.Empty;
		this.ItemTypeText.text = string.Empty;
		this.ItemTagsText.text = string.Empty;
		this.ItemVisibilityDropDown.value = 0;
		this.ItemTitleInputField.text = string.Empty;
		this.ItemDescriptionEditBox.MyInputField.text = string.Empty;
		this.ItemUpdateChangesEditBox.MyInputField.text = string.Empty;
		this.PreviewImage.sprite = this.DefaultPreviewSprite;
		this.CancelButton.gameObject.SetActive(true);
		this.CloseButton.gameObject.SetActive(false);
		this.ModData = null;
		if (this.SubmitButtonLocalize)
		{
			this.SubmitButtonLocalize.SetTerm("SteamWorkshop/SUBMIT_PANEL_SUBMIT", null);
			this.SubmitButtonLocalize.OnLocalize(true);
		}
		this.WasSomeChangesBeforeSubmit = false;
		this.ClearDirty(false);
		this.CheckCanPublish(false);
	}

	/// <summary>
	/// Stores the ID and updates the label. For example, name "knight_mod" with ID 123 shows
	/// "knight_mod (Publish ID: 123)", while ID 0 shows only "knight_mod".
	/// </summary>
	public void SetNewPublishFileID(ulong newPublishFileID)
	{
		UnityEngine.Debug.Log("SetNewPublishFileID: " + newPublishFileID);
		if (this.ModData != null)
		{
			this.ModData._PublishedFileID = newPublishFileID;
			this.ContentIDText.text = this.ModData._NameID + ((this.ModData._PublishedFileID > 0UL) ? (" (Publish ID: " + this.ModData._PublishedFileID + ")") : string.Empty);
		}
		else
		{
			UnityEngine.Debug.LogError("ModData == null");
		}
	}

	/// <summary>
	/// Accepts only a mod whose _InternalData has a non-empty ID. Anything else hides the panel and
	/// logs which part was missing.
	/// </summary>
	public void Initialize(WorkshopController.WorkshopMod fromModData)
	{
		this.Reset();
		if (fromModData != null && fromModData._InternalData != null && fromModData._InternalData.ID.Length > 0)
		{
			this.ModData = null;
			// The panel edits its own copy, so nothing reaches the editor's mod until Save or
			// Submit copies it back.
			this.ModData = new WorkshopController.WorkshopMod();
			fromModData.CopyTo(this.ModData, false);
			this.SetNewPublishFileID(this.ModData._PublishedFileID);
			WorkshopController.TypesAndTags typesAndTags = new WorkshopController.TypesAndTags();
			typesAndTags.GatherFromMod(this.ModData);
			// Types and tags are only displayed when at least one tag was gathered. Both lists are
			// joined with ", ".
			if (typesAndTags.Tags.Count > 0)
			{
				string typesText = string.Empty;
				foreach (string type in typesAndTags.Types)
				{
					if (typesText != string.Empty)
					{
						typesText += ", ";
					}
					typesText += type;
				}
				this.ItemTypeText.text = typesText;
				string tagsText = string.Empty;
				foreach (string tagCategory in typesAndTags.Tags.Keys)
				{
					foreach (string tag in typesAndTags.Tags[tagCategory])
					{
						if (tagsText != string.Empty)
						{
							tagsText += ", ";
						}
						tagsText += tag;
					}
				}
				this.ItemTagsText.text = tagsText;
			}
			// Any visibility ordered after Private is coerced to Public before its number is used
			// as the dropdown index.
			if (this.ModData._Visibility > WorkshopController.WorkshopMod.EVisibility.Private)
			{
				this.ModData._Visibility = WorkshopController.WorkshopMod.EVisibility.Public;
			}
			this.ItemVisibilityDropDown.value = (int)this.ModData._Visibility;
			// Setting each field fires its listener, which writes the value back into ModData. So
			// a blank title is replaced by the character's name in ModData too, and a blank
			// description by the character's bio.
			this.ItemTitleInputField.text = this.ModData._Title;
			if (this.ItemTitleInputField.text.Length <= 0)
			{
				this.ItemTitleInputField.text = this.ModData._CharacterData._Name;
			}
			this.ItemDescriptionEditBox.MyInputField.text = this.ModData._Description;
			if (this.ItemDescriptionEditBox.MyInputField.text.Length <= 0)
			{
				this.ItemDescriptionEditBox.MyInputField.text = this.ModData._CharacterData._Bio;
			}
			this.ItemUpdateChangesEditBox.MyInputField.text = this.ModData._LastUpdateChanges;
			if (this.SubmitButtonLocalize && this.ModData._PublishedFileID > 0UL)
			{
				this.SubmitButtonLocalize.SetTerm("SteamWorkshop/SUBMIT_PANEL_RESUBMIT", null);
				this.SubmitButtonLocalize.OnLocalize(true);
			}
			if (this.ModData._InternalData.PreviewImagePath.Length > 0)
			{
				this.SetNewPreviewImageFromPath(this.ModData._InternalData.PreviewImagePath);
			}
			// Those listener calls also set WasSomeChangesBeforeSubmit through SetDirty. This step
			// overrides it with the saved _IsSubmitDirty, and ClearDirty(false) then drops IsDirty
			// while keeping this flag.
			if (this.ModData._IsSubmitDirty)
			{
				this.WasSomeChangesBeforeSubmit = true;
			}
			else
			{
				this.WasSomeChangesBeforeSubmit = false;
			}
			this.ClearDirty(false);
			UnityEngine.Debug.Log("ModDirectoryPath:" + this.ModData._InternalData.ModDirectoryPath);
			UnityEngine.Debug.Log("PreviewImagePath:" + this.ModData._InternalData.PreviewImagePath);
		}
		else
		{
			base.gameObject.SetActive(false);
			UnityEngine.Debug.LogError("Can't Submit!");
			UnityEngine.Debug.Log("fromModData: " + fromModData);
			if (fromModData != null)
			{
				UnityEngine.Debug.Log("fromModData._InternalData: " + fromModData._InternalData);
				if (fromModData._InternalData != null)
				{
					UnityEngine.Debug.Log("fromModData._InternalData.ID: " + fromModData._InternalData.ID);
				}
			}
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Recomputes button states. With notify, only the first empty field is framed, checking title,
	/// description and change notes in that order. For example, a title "Knight" with an empty
	/// description frames only the description box.
	/// </summary>
	private void CheckCanPublish(bool notify = false)
	{
		bool canPublish = true;
		if (this.ItemTitleInputField.text.Length <= 0)
		{
			if (notify)
			{
				CanvasController.Instance.ShowElementFrameNotify(this.ItemTitleInputField.transform as RectTransform);
			}
			canPublish = false;
		}
		else
		{
			if (this.ItemDescriptionEditBox.MyInputField.text.Length <= 0)
			{
				if (notify)
				{
					CanvasController.Instance.ShowElementFrameNotify(this.ItemDescriptionEditBox.transform as RectTransform);
				}
				canPublish = false;
			}
			else
			{
				if (this.ItemUpdateChangesEditBox.MyInputField.text.Length <= 0)
				{
					if (notify)
					{
						CanvasController.Instance.ShowElementFrameNotify(this.ItemUpdateChangesEditBox.transform as RectTransform);
					}
					canPublish = false;
				}
			}
		}
		// While Steam is creating, uploading or validating an item, publishing, saving, closing,
		// cancelling and the agreement link are all disabled.
		bool isSteamBusy = false;
		if (OSSteamController.IsDuringCreatingWorkshopItem)
		{
			isSteamBusy = true;
			canPublish = false;
		}
		else
		{
			if (OSSteamController.IsDuringUploadingWorkshopItem)
			{
				isSteamBusy = true;
				canPublish = false;
			}
			else
			{
				if (OSSteamController.IsDuringValidMyPublishedFileID)
				{
					isSteamBusy = true;
					canPublish = false;
				}
			}
		}
		// Unsaved edits show Cancel. Otherwise Close is shown, and Submit also needs some change
		// recorded since the last submit.
		if (this.IsDirty)
		{
			this.CancelButton.gameObject.SetActive(true);
			this.CloseButton.gameObject.SetActive(false);
		}
		else
		{
			if (!this.WasSomeChangesBeforeSubmit)
			{
				canPublish = false;
			}
			this.CancelButton.gameObject.SetActive(false);
			this.CloseButton.gameObject.SetActive(true);
		}
		if (this.CloseButton.interactable != !isSteamBusy)
		{
			this.CloseButton.interactable = !isSteamBusy;
		}
		if (this.CancelButton.interactable != !isSteamBusy)
		{
			this.CancelButton.interactable = !isSteamBusy;
		}
		if (this.LegalAgreementButton.interactable != !isSteamBusy)
		{
			this.LegalAgreementButton.interactable = !isSteamBusy;
		}
		// Saving requires unsaved edits and an idle Steam.
		bool canSave = this.IsDirty && !isSteamBusy;
		if (this.SaveButton.interactable != canSave)
		{
			this.SaveButton.interactable = canSave;
		}
		if (this.SubmitButton.interactable != canPublish)
		{
			this.SubmitButton.interactable = canPublish;
			UnityEngine.Debug.Log("CheckCanPublish: " + canPublish);
		}
	}

	/// <summary>
	/// Indexes outside 0 to 2 fall back to Public.
	/// </summary>
	private void OnItemVisibilityDropDownValueChange(int value)
	{
		UnityEngine.Debug.Log("OnItemVisibilityDropDownValueChange: " + value);
		this.ModData._Visibility = WorkshopController.WorkshopMod.EVisibility.Public;
		if (value < 0 || value > 2)
		{
			this.ModData._Visibility = WorkshopController.WorkshopMod.EVisibility.Public;
		}
		else
		{
			this.ModData._Visibility = (WorkshopController.WorkshopMod.EVisibility)value;
		}
		this.SetDirty();
	}

	/// <summary>
	/// Opens a PNG picker. It starts in the current preview image's folder if that folder exists,
	/// otherwise in the custom content folder, which is created if it is missing. The panel is
	/// marked dirty even if the picker is cancelled.
	/// </summary>
	private void OnSetPreviewImageClick()
	{
		UnityEngine.Debug.Log("OnSetPreviewImageClick");
		ExtensionFilter[] extensions = new ExtensionFilter[]
		{
			new ExtensionFilter("PNG files ", new string[]
			{
				"png"
			})
		};
		string customContentLocalization = WorkshopController.Instance.GetCustomContentLocalization();
		string chosenPath = string.Empty;
		try
		{
			if (!Directory.Exists(customContentLocalization))
			{
				UnityEngine.Debug.LogError("customContentDir not exist!: " + customContentLocalization);
				Directory.CreateDirectory(customContentLocalization);
			}
			string startDirectory = customContentLocalization;
			if (this.ModData._InternalData.PreviewImagePath.Length > 0)
			{
				string directoryName = Path.GetDirectoryName(this.ModData._InternalData.PreviewImagePath);
				UnityEngine.Debug.Log("thumbDir: " + directoryName);
				if (Directory.Exists(directoryName))
				{
					UnityEngine.Debug.Log("Set default preview image path: " + directoryName);
					startDirectory = directoryName;
				}
			}
			startDirectory = startDirectory.Replace("\\", "/");
			string[] chosenPaths = StandaloneFileBrowser.OpenFilePanel("Choose Mod Preview Image", startDirectory, extensions, false);
			if (chosenPaths.Length != 0 && chosenPaths[0].Length > 0)
			{
				chosenPath = Uri.UnescapeDataString(chosenPaths[0]);
				chosenPath = chosenPath.Replace("file:///", "/");
				chosenPath = chosenPath.Replace("\\", "/");
			}
			UnityEngine.Debug.Log(chosenPath);
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError(ex);
		}
		if (chosenPath.Length > 0)
		{
			this.SetNewPreviewImageFromPath(chosenPath);
		}
		this.SetDirty();
	}

	/// <summary>
	/// A missing file, or a path without ".png", shows PreviewImageConfirmBox and changes nothing.
	/// A file over 512000 bytes, or larger than 800 pixels on a side, shows the box but is still
	/// loaded and used.
	/// </summary>
	private void SetNewPreviewImageFromPath(string path2loadFrom)
	{
		path2loadFrom = path2loadFrom.Replace("\\", "/");
		UnityEngine.Debug.Log("SetNewPreviewImageFromPath: '" + path2loadFrom + "'");
		if (!File.Exists(path2loadFrom))
		{
			UnityEngine.Debug.LogError("source_skin_path not exist!: " + path2loadFrom);
			WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
		}
		else
		{
			if (!path2loadFrom.ToLower().Contains(".png"))
			{
				UnityEngine.Debug.LogError("source_skin_path is not a png file!: " + path2loadFrom);
				WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
			}
			else
			{
				long length = new FileInfo(path2loadFrom).Length;
				if (length > 512000L)
				{
					UnityEngine.Debug.LogError("source_skin_path file size is too big!: " + length + " " + path2loadFrom);
					WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
				}
				UnityEngine.Debug.Log("LoadPreviewTexture: " + path2loadFrom);
				if (this.NewPreviewTextureCache != null)
				{
					this.NewPreviewTextureCache.Unload();
				}
				else
				{
					this.NewPreviewTextureCache = new SteamWorkshopSubmitPanel.TextureCache();
				}
				try
				{
					byte[] data = File.ReadAllBytes(path2loadFrom);
					// The 2x2 size is only a placeholder: LoadImage resizes the texture to the
					// decoded image.
					this.NewPreviewTextureCache._Texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					this.NewPreviewTextureCache._Texture.LoadImage(data);
					this.NewPreviewTextureCache._Texture.name = "NewPreviewTextureCache_LoadImage_" + path2loadFrom;
				}
				catch (Exception ex)
				{
					if (this.NewPreviewTextureCache._Texture)
					{
						UnityEngine.Object.DestroyImmediate(this.NewPreviewTextureCache._Texture, true);
					}
					UnityEngine.Debug.LogError("Load Fail: " + ex);
					return;
				}
				if (this.NewPreviewTextureCache._Texture.width > 800 || this.NewPreviewTextureCache._Texture.height > 800)
				{
					UnityEngine.Debug.LogError("source_skin_path resolution is too big!: " + length + " " + path2loadFrom);
					WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
				}
				this.NewPreviewTextureCache._Texture.filterMode = FilterMode.Bilinear;
				this.NewPreviewTextureCache._Texture.wrapMode = TextureWrapMode.Clamp;
				this.NewPreviewTextureCache._Path = path2loadFrom;
				// The sprite covers the whole texture, with a centered pivot and 50 pixels per
				// unit.
				this.NewPreviewTextureCache._Sprite = Sprite.Create(this.NewPreviewTextureCache._Texture, new Rect(new Vector2(0f, 0f), new Vector2((float)this.NewPreviewTextureCache._Texture.width, (float)this.NewPreviewTextureCache._Texture.height)), new Vector2(0.5f, 0.5f), 50f, 0U, SpriteMeshType.FullRect);
				this.PreviewImage.sprite = this.NewPreviewTextureCache._Sprite;
				// The new cache becomes current and the old one's sprite and texture are
				// destroyed. NewPreviewTextureCache is left null, so the next load creates a fresh
				// cache.
				if (this.CurrentPreviewTextureCache != null)
				{
					this.CurrentPreviewTextureCache.Unload();
				}
				this.CurrentPreviewTextureCache = this.NewPreviewTextureCache;
				this.NewPreviewTextureCache = null;
				this.ModData._InternalData.PreviewImagePath = this.CurrentPreviewTextureCache._Path;
				this.SetDirty();
			}
		}
	}

	/// <summary>
	/// Called from OnDisable. Unload nulls what it destroys, so calling it again does nothing
	/// further.
	/// </summary>
	public void UnloadTextureCache()
	{
		if (this.CurrentPreviewTextureCache != null)
		{
			this.CurrentPreviewTextureCache.Unload();
		}
		if (this.NewPreviewTextureCache != null)
		{
			this.NewPreviewTextureCache.Unload();
		}
	}

	/// <summary>
	/// An empty PreviewImagePath means no custom preview; Initialize then keeps the default sprite.
	/// </summary>
	private void OnDefaultPreviewImageClick()
	{
		UnityEngine.Debug.Log("OnDefaultPreviewImageClick");
		this.PreviewImage.sprite = this.DefaultPreviewSprite;
		this.ModData._InternalData.PreviewImagePath = string.Empty;
		this.SetDirty();
	}

	/// <summary>
	/// Records pending submit changes in _IsSubmitDirty, so a later Initialize restores
	/// WasSomeChangesBeforeSubmit. The panel's dirty flag is cleared only when the save callback
	/// reports success.
	/// </summary>
	private void OnSaveClick()
	{
		if (this.WasSomeChangesBeforeSubmit)
		{
			this.ModData._IsSubmitDirty = true;
		}
		this.ModData.CopyTo(WorkshopEditorController.Instance.ModData, false);
		WorkshopEditorController.Instance.SetDirty();
		WorkshopEditorController.Instance.PerformSaveMod(false, delegate(bool success)
		{
			if (success)
			{
				this.ClearDirty(false);
			}
		}, false, true);
		this.CheckCanPublish(false);
	}

	private void OnSubmitClick()
	{
		if (GameSettings.Instance.ShowWorkshopLogs)
		{
			UnityEngine.Debug.Log("OnSubmitClick");
		}
		this.CheckCanPublish(true);
		if (this.SubmitButton.gameObject.GetActive() && this.SubmitButton.interactable && !WorkshopEditorController.Instance.PublishConfirmBox.gameObject.GetActive())
		{
			WorkshopEditorController.Instance.PublishConfirmBox.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Re-checks the Submit button, because it can be reached from the confirm box after the state
	/// has changed. _IsSubmitDirty is cleared before the copy because this save is the one being
	/// submitted.
	/// </summary>
	public void PrepareToSubmitAndPublish()
	{
		UnityEngine.Debug.Log("PrepareToSubmitAndPublish");
		if (this.SubmitButton.gameObject.GetActive() && this.SubmitButton.interactable)
		{
			this.ModData._IsSubmitDirty = false;
			this.ModData.CopyTo(WorkshopEditorController.Instance.ModData, false);
			WorkshopEditorController.Instance.SetDirty();
			WorkshopEditorController.Instance.ModData._IsDirty = false;
			WorkshopEditorController.Instance.PerformSaveMod(true, delegate(bool success)
			{
				if (success)
				{
					// An item that has never been published (ID 0) first shows the agreement box
					// and sets PublishAfterAgreementClose. An item that already has an ID is
					// published straight away.
					if (this.ModData._PublishedFileID <= 0UL)
					{
						WorkshopEditorController.Instance.AgreementConfirmBox.gameObject.SetActive(true);
						this.PublishAfterAgreementClose = true;
					}
					else
					{
						this.PerformPublish();
					}
				}
			}, false, true);
		}
	}

	/// <summary>
	/// Publishes only if Submit is still enabled and Steam is enabled, initialized and logged on.
	/// The second CheckCanPublish picks up the busy flags set by the create or upload call.
	/// </summary>
	public void PerformPublish()
	{
		UnityEngine.Debug.Log("PerformPublish");
		this.CheckCanPublish(false);
		if (this.SubmitButton.gameObject.GetActive() && this.SubmitButton.interactable && GameState.Instance.SteamEnabled && SteamManager.Initialized)
		{
			if (OSSteamController.IsLoggedOn())
			{
				OSSteamController.TryCreateOrPublishSteamWorkshopContent(this.ModData._PublishedFileID, true);
				this.CheckCanPublish(false);
			}
			else
			{
				WorkshopEditorController.PrintInfoBox("Steam User is not logged in! Please Log In to be able submit workshop items.");
			}
		}
	}

	public static SteamWorkshopSubmitPanel Instance;

	[HideInInspector]
	public bool IsActive;

	public static GameObject ObjectInstance;

	public Text ContentIDText;

	public Text ItemTypeText;

	public Text ItemTagsText;

	public Dropdown ItemVisibilityDropDown;

	public InputField ItemTitleInputField;

	public EditBox ItemDescriptionEditBox;

	public EditBox ItemUpdateChangesEditBox;

	public SimpleButton SetPreviewImageButton;

	public SimpleButton DefaultPreviewImageButton;

	public Image PreviewImage;

	public Sprite DefaultPreviewSprite;

	public Texture2D DefaultPreviewTexture;

	public MenuButton LegalAgreementButton;

	public MenuButton CancelButton;

	public MenuButton CloseButton;

	public MenuButton SaveButton;

	public MenuButton SubmitButton;

	private Localize SubmitButtonLocalize;

	/// <summary>
	/// The panel's private copy of the mod being edited. It is null after Reset until Initialize
	/// succeeds.
	/// </summary>
	public WorkshopController.WorkshopMod ModData;

	/// <summary>
	/// Cleared whenever the panel is disabled.
	/// </summary>
	public bool PublishAfterCreateItem;

	public bool PublishAfterAgreementClose;

	private SteamWorkshopSubmitPanel.TextureCache CurrentPreviewTextureCache;

	private SteamWorkshopSubmitPanel.TextureCache NewPreviewTextureCache;

	/// <summary>
	/// True while there are edits not yet saved by OnSaveClick.
	/// </summary>
	private bool IsDirty;

	/// <summary>
	/// True while there are changes not yet submitted. It survives saves through
	/// ModData._IsSubmitDirty and gates the Submit button.
	/// </summary>
	public bool WasSomeChangesBeforeSubmit;

	[Serializable]
	public class TextureCache
	{
		/// <summary>
		/// Destroys the sprite and the texture, including its asset data, and nulls them, so a
		/// repeated call skips both.
		/// </summary>
		public void Unload()
		{
			this._Path = string.Empty;
			if (this._Sprite)
			{
				UnityEngine.Object.DestroyImmediate(this._Sprite);
				this._Sprite = null;
			}
			if (this._Texture)
			{
				UnityEngine.Object.DestroyImmediate(this._Texture, true);
				this._Texture = null;
			}
		}

		public Texture2D _Texture;

		public Sprite _Sprite;

		public string _Path = string.Empty;
	}
}
