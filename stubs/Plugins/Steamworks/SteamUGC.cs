// Stand-in for Steamworks.NET's SteamUGC (the Steam Workshop): a local folder, GAME_STEAM_WORKSHOP_DIR
// (default: SteamWorkshop in the save folder), plays the Workshop. An item is a folder named by its
// id holding its content, beside <id>.json (title, description, visibility, tags, change note,
// subscribed) and its preview <id>.png. Every item there is subscribed until unsubscribed. Creating
// an item gives the next id; an update goes through its stages over frames, then copies the
// content folder and the preview in; an item gone from the folder fails in its configuration stage,
// content that cannot be read in its content stage (file not found).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Steamworks
{
	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
	}

	public struct UGCUpdateHandle_t { public ulong m_UGCUpdateHandle; }

	public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }

	public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic, k_ERemoteStoragePublishedFileVisibilityFriendsOnly, k_ERemoteStoragePublishedFileVisibilityPrivate }

	public struct CreateItemResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
	}

	public struct SubmitItemUpdateResult_t
	{
		public EResult m_eResult;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
		public PublishedFileId_t m_nPublishedFileId;
	}

	public struct RemoteStorageUnsubscribePublishedFileResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	public static class SteamUGC
	{
		/// <summary>What the Workshop knows of an item.</summary>
		class Item
		{
			public string Title = "", Description = "", ChangeNote = "";
			public int Visibility;
			public List<string> Tags = new List<string>();
			public bool Subscribed = true;
		}

		class Update
		{
			public ulong Id, Done, Total;
			public Item Item;
			public string Content = "", Preview = "";
			public EItemUpdateStatus Status;
		}

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
		static readonly List<Update> updates = new List<Update>();

		public static string Folder
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("GAME_STEAM_WORKSHOP_DIR");
				dir = string.IsNullOrEmpty(dir) ? Path.Combine(UnityEngine.Application.persistentDataPath, "SteamWorkshop") : dir;
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		static string ItemFolder(ulong id) { return Path.Combine(Folder, id.ToString()); }

		/// <summary>The item's record (a new one when it has none).</summary>
		static Item ReadItem(ulong id)
		{
			var file = ItemFolder(id) + ".json";
			return File.Exists(file) ? JsonSerializer.Deserialize<Item>(File.ReadAllText(file), json) : new Item();
		}

		static void WriteItem(ulong id, Item item) { File.WriteAllText(ItemFolder(id) + ".json", JsonSerializer.Serialize(item, json)); }

		static IEnumerable<ulong> Items()
		{
			foreach (var dir in Directory.GetDirectories(Folder))
				if (ulong.TryParse(Path.GetFileName(dir), out var id)) yield return id;
		}

		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			return SteamAPI.Call(() =>
			{
				ulong id = Items().DefaultIfEmpty(1000UL).Max() + 1;
				Directory.CreateDirectory(ItemFolder(id));
				WriteItem(id, new Item());
				return new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(id) };
			});
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			updates.Add(new Update { Id = nPublishedFileID.m_PublishedFileId, Item = ReadItem(nPublishedFileID.m_PublishedFileId) });
			return new UGCUpdateHandle_t { m_UGCUpdateHandle = (ulong)updates.Count };
		}

		static Update Of(UGCUpdateHandle_t handle) { return updates[(int)handle.m_UGCUpdateHandle - 1]; }

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { Of(handle).Item.Title = pchTitle; return true; }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { Of(handle).Item.Description = pchDescription; return true; }
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { Of(handle).Item.Visibility = (int)eVisibility; return true; }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { Of(updateHandle).Item.Tags = pTags.ToList(); return true; }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { Of(handle).Content = pszContentFolder; return true; }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { Of(handle).Preview = pszPreviewFile; return true; }

		/// <summary>
		/// A frame each for the configuration and the content, four frames of content upload, then
		/// the preview and the commit; the content folder and the preview are copied in at the end.
		/// An item gone from the Workshop fails while its configuration is prepared, a missing
		/// content folder while the content is: each a frame after its stage began.
		/// </summary>
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			var update = Of(handle);
			update.Item.ChangeNote = pchChangeNote ?? "";
			int step = 0;
			return SteamAPI.Call(() =>
			{
				step++;
				if (step == 1) update.Status = EItemUpdateStatus.k_EItemUpdateStatusPreparingConfig;
				else if (step == 2)
				{
					if (!Directory.Exists(ItemFolder(update.Id))) return Submitted(update, EResult.k_EResultFileNotFound);
					update.Status = EItemUpdateStatus.k_EItemUpdateStatusPreparingContent;
				}
				else if (step == 3)
				{
					if (!Directory.Exists(update.Content)) return Submitted(update, EResult.k_EResultFileNotFound);
					update.Total = (ulong)new DirectoryInfo(update.Content).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
				}
				else if (step <= 7)
				{
					update.Status = EItemUpdateStatus.k_EItemUpdateStatusUploadingContent;
					update.Done = update.Total * (ulong)(step - 3) / 4;
				}
				else if (step == 8)
				{
					update.Status = EItemUpdateStatus.k_EItemUpdateStatusUploadingPreviewFile;
					update.Done = 0;
					update.Total = File.Exists(update.Preview) ? (ulong)new FileInfo(update.Preview).Length : 0;
				}
				else if (step == 9) update.Status = EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges;
				else
				{
					var folder = ItemFolder(update.Id);
					if (Directory.Exists(folder)) Directory.Delete(folder, true);
					Copy(update.Content, folder);
					if (File.Exists(update.Preview)) File.Copy(update.Preview, folder + ".png", true);
					WriteItem(update.Id, update.Item);
					return Submitted(update, EResult.k_EResultOK);
				}
				return null;
			});
		}

		static object Submitted(Update update, EResult result)
		{
			update.Status = EItemUpdateStatus.k_EItemUpdateStatusInvalid;
			return new SubmitItemUpdateResult_t { m_eResult = result, m_nPublishedFileId = new PublishedFileId_t(update.Id) };
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			foreach (var dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
		}

		public static EItemUpdateStatus GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
		{
			var update = Of(handle);
			punBytesProcessed = update.Done;
			punBytesTotal = update.Total;
			return update.Status;
		}

		public static uint GetNumSubscribedItems() { return (uint)Items().Count(id => ReadItem(id).Subscribed); }

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			var ids = Items().Where(id => ReadItem(id).Subscribed).Take((int)cMaxEntries).ToArray();
			for (int i = 0; i < ids.Length; i++) pvecPublishedFileID[i] = new PublishedFileId_t(ids[i]);
			return (uint)ids.Length;
		}

		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			pchFolder = ItemFolder(nPublishedFileID.m_PublishedFileId);
			bool installed = Directory.Exists(pchFolder);
			punSizeOnDisk = installed ? (ulong)new DirectoryInfo(pchFolder).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
			punTimeStamp = installed ? (uint)new DateTimeOffset(Directory.GetLastWriteTimeUtc(pchFolder)).ToUnixTimeSeconds() : 0;
			return installed;
		}

		public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			return SteamAPI.Call(() =>
			{
				var item = ReadItem(nPublishedFileID.m_PublishedFileId);
				item.Subscribed = false;
				WriteItem(nPublishedFileID.m_PublishedFileId, item);
				return new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = nPublishedFileID };
			});
		}
	}
}
