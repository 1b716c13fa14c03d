using System;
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

	public static bool WasOverlayEnabled;
	public static bool IsDuringCreatingWorkshopItem;
	public static bool IsDuringUploadingWorkshopItem;
	public static bool IsDuringValidMyPublishedFileID;

	/// <summary>Published file IDs of the subscribed items, and of those in use in this match.</summary>
	public static List<ulong> OwnedSteamWorkshopItemIDs = new List<ulong>();
	public static List<ulong> UsedSteamWorkshopItemIDs = new List<ulong>();

	public static bool IsLoggedOn()
	{
		return SteamUser.BLoggedOn();
	}

	/// <summary>Creates the item first when publishedFileID is 0, then uploads the mod.</summary>
	public static bool TryCreateOrPublishSteamWorkshopContent(ulong publishedFileID, bool publishAfterCreate)
	{
		throw new NotImplementedException("Steam Workshop: publishing, progress and unsubscribing");
	}

	public static EItemUpdateStatus GetItemUploadingProgress(out ulong uploadedBytes, out ulong totalBytes)
	{
		throw new NotImplementedException("Steam Workshop: publishing, progress and unsubscribing");
	}

	public static bool UnsubscribeItem(ulong publishedFileID)
	{
		throw new NotImplementedException("Steam Workshop: publishing, progress and unsubscribing");
	}

	public static void UpdateStat(string statName, int value)
	{
		SteamUserStats.SetStat(statName, value);
		SteamUserStats.StoreStats();
	}
}
