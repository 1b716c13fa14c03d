/*
 * Wraps the game's Steamworks calls: creating and updating a Workshop item, reading upload
 * progress, unsubscribing, listing subscribed item folders and writing stats. Creating or
 * uploading starts an asynchronous Steam call, and its CallResult later delivers the outcome to
 * OnItemCreated or OnItemSubmitted. Those handlers clear the matching busy flag and report to the
 * progress and submit panels. A new item is created with ID 0, its new ID is saved into the mod,
 * and then TryCreateOrPublishSteamWorkshopContent runs again with that ID to upload when
 * PublishAfterCreateItem is set. UpdateHandle is shared between the upload and
 * GetItemUploadingProgress.
 */
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// The game's Steam calls: creating, uploading and unsubscribing Workshop items, and stats.
/// </summary>
public static class OSSteamController
{
	public const string WorkshopLegalAgreementURL = "https://steamcommunity.com/sharedfiles/workshoplegalagreement";

	/// <summary>Seconds the overlay has to report itself before the Steam client opens a page.</summary>
	public static float TimeToOpenWebPage = 1f;

	/// <summary>
	/// Set only by the overlay callback registered in the static constructor.
	/// </summary>
	public static bool WasOverlayEnabled;
	public static bool IsDuringCreatingWorkshopItem;
	public static bool IsDuringUploadingWorkshopItem;
	public static bool IsDuringValidMyPublishedFileID;

	/// <summary>Published file IDs of the subscribed items, and of those in use in this match.</summary>
	public static List<ulong> OwnedSteamWorkshopItemIDs = new List<ulong>();
	public static List<ulong> UsedSteamWorkshopItemIDs = new List<ulong>();

	/// <summary>
	/// Created once and reused for every call; Set ties the next Steam API call to the handler.
	/// </summary>
	static readonly CallResult<CreateItemResult_t> CreateItemResult = CallResult<CreateItemResult_t>.Create(OnItemCreated);
	static readonly CallResult<SubmitItemUpdateResult_t> SubmitItemUpdateResult = CallResult<SubmitItemUpdateResult_t>.Create(OnItemSubmitted);
	static readonly CallResult<RemoteStorageUnsubscribePublishedFileResult_t> UnsubscribeResult = CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create(OnItemUnsubscribed);
	static UGCUpdateHandle_t UpdateHandle;

	static OSSteamController()
	{
		// A nonzero m_bActive means the overlay has just opened, and zero means it has closed.
		Callback<GameOverlayActivated_t>.Create(overlay => WasOverlayEnabled = overlay.m_bActive != 0);
	}

	public static bool IsLoggedOn()
	{
		return SteamUser.BLoggedOn();
	}

	/// <summary>
	/// Uploads the submit panel's mod, with the progress panel showing; when publishedFileID is 0
	/// the item is created first, and with publishAfterCreate the upload follows.
	/// </summary>
	public static bool TryCreateOrPublishSteamWorkshopContent(ulong publishedFileID, bool publishAfterCreate)
	{
		SteamWorkshopProgressPanel.ObjectInstance.SetActive(true);
		// ID 0 means no item exists yet. This branch returns at once, and any upload happens later
		// in OnItemCreated.
		if (publishedFileID == 0)
		{
			IsDuringCreatingWorkshopItem = true;
			SteamWorkshopSubmitPanel.Instance.PublishAfterCreateItem = publishAfterCreate;
			CreateItemResult.Set(SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity));
			return true;
		}
		IsDuringUploadingWorkshopItem = true;
		WorkshopController.WorkshopMod mod = SteamWorkshopSubmitPanel.Instance.ModData;
		UpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), new PublishedFileId_t(publishedFileID));
		SteamUGC.SetItemTitle(UpdateHandle, mod._Title);
		SteamUGC.SetItemDescription(UpdateHandle, mod._Description);
		SteamUGC.SetItemVisibility(UpdateHandle, (ERemoteStoragePublishedFileVisibility)mod._Visibility);
		WorkshopController.TypesAndTags typesAndTags = new WorkshopController.TypesAndTags();
		typesAndTags.GatherFromMod(mod);
		// The mod's types come first, then every tag group flattened, so types [A] with a group
		// [b, c] give [A, b, c].
		List<string> tags = new List<string>(typesAndTags.Types);
		foreach (List<string> group in typesAndTags.Tags.Values)
		{
			tags.AddRange(group);
		}
		SteamUGC.SetItemTags(UpdateHandle, tags);
		SteamUGC.SetItemContent(UpdateHandle, mod._InternalData.ModDirectoryPath);
		SteamUGC.SetItemPreview(UpdateHandle, mod._InternalData.PreviewImagePath);
		// _LastUpdateChanges is sent as the change note, and the result arrives in
		// OnItemSubmitted.
		SubmitItemUpdateResult.Set(SteamUGC.SubmitItemUpdate(UpdateHandle, mod._LastUpdateChanges));
		return true;
	}

	/// <summary>The new item's ID goes to the panels and to the mod file before the upload.</summary>
	static void OnItemCreated(CreateItemResult_t result, bool ioFailure)
	{
		IsDuringCreatingWorkshopItem = false;
		// An I/O failure is reported as Steam not running; otherwise the EResult name is shown.
		if (ioFailure || result.m_eResult != EResult.k_EResultOK)
		{
			SteamWorkshopProgressPanel.Instance.SetFinished(false, "Creating the item failed (" + (ioFailure ? "Steam is not running" : result.m_eResult.ToString()) + ").", result.m_eResult);
			SteamWorkshopSubmitPanel.Instance.ClearDirty(false);
			return;
		}
		ulong id = result.m_nPublishedFileId.m_PublishedFileId;
		SteamWorkshopSubmitPanel.Instance.SetNewPublishFileID(id);
		WorkshopEditorController.Instance.SetNewPublishFileID(id);
		// The mod is saved with its new ID before any upload. The follow-up call passes a nonzero
		// ID, so it takes the upload branch instead of creating again.
		WorkshopEditorController.Instance.PerformSaveMod(true, success =>
		{
			if (success && SteamWorkshopSubmitPanel.Instance.PublishAfterCreateItem)
			{
				TryCreateOrPublishSteamWorkshopContent(id, false);
			}
		}, true, false);
	}

	static void OnItemSubmitted(SubmitItemUpdateResult_t result, bool ioFailure)
	{
		IsDuringUploadingWorkshopItem = false;
		bool success = !ioFailure && result.m_eResult == EResult.k_EResultOK;
		SteamWorkshopProgressPanel.Instance.SetFinished(success, ioFailure ? "Steam is not running." : result.m_eResult.ToString(), result.m_eResult);
		SteamWorkshopSubmitPanel.Instance.ClearDirty(success);
	}

	/// <summary>The subscribed mods are listed again without the item.</summary>
	static void OnItemUnsubscribed(RemoteStorageUnsubscribePublishedFileResult_t result, bool ioFailure)
	{
		WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.Instance.VisibleModsBySource, false);
	}

	public static EItemUpdateStatus GetItemUploadingProgress(out ulong uploadedBytes, out ulong totalBytes)
	{
		// The outputs are zeroed first so they are defined when no upload is running and Invalid
		// is returned.
		uploadedBytes = totalBytes = 0;
		return IsDuringUploadingWorkshopItem ? SteamUGC.GetItemUpdateProgress(UpdateHandle, out uploadedBytes, out totalBytes) : EItemUpdateStatus.k_EItemUpdateStatusInvalid;
	}

	public static bool UnsubscribeItem(ulong publishedFileID)
	{
		// The result goes to OnItemUnsubscribed, which reloads the mods without checking the
		// result.
		UnsubscribeResult.Set(SteamUGC.UnsubscribeItem(new PublishedFileId_t(publishedFileID)));
		return true;
	}

	/// <summary>The folders of the subscribed items (none without Steam); their IDs are kept in OwnedSteamWorkshopItemIDs.</summary>
	public static List<string> GetSubscribedItemFolders()
	{
		List<string> folders = new List<string>();
		// The list is cleared before the Steam check, so without Steam it stays empty, matching
		// the empty folder list.
		OwnedSteamWorkshopItemIDs.Clear();
		if (!GameState.Instance.SteamEnabled || !SteamManager.Initialized)
		{
			return folders;
		}
		PublishedFileId_t[] items = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
		SteamUGC.GetSubscribedItems(items, (uint)items.Length);
		foreach (PublishedFileId_t item in items)
		{
			ulong size;
			string folder;
			uint timeStamp;
			// Only items that report install info are added, with the folder path capped at 1024
			// characters. The IDs and folders are added together, so their indexes match.
			if (SteamUGC.GetItemInstallInfo(item, out size, out folder, 1024, out timeStamp))
			{
				OwnedSteamWorkshopItemIDs.Add(item.m_PublishedFileId);
				folders.Add(folder);
			}
		}
		return folders;
	}

	public static void UpdateStat(string statName, int value)
	{
		SteamUserStats.SetStat(statName, value);
		// Stats are stored right after each SetStat, so every update is sent on its own.
		SteamUserStats.StoreStats();
	}
}
