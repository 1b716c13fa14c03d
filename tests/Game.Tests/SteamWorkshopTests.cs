/*
 * Tests publishing, updating, subscribing and browsing mods through the Steam workshop screens,
 * with Steam simulated through environment variables. Steam sets GAME_STEAM_RUNNING and
 * GAME_STEAM_LOGGED_ON. GAME_STEAM_WORKSHOP_DIR sits inside the WorkshopTests data directory.
 * xUnit builds a new instance per test, so each test gets its own directory, and Dispose clears
 * the variables afterwards. Published items appear as numbered folders with a matching .json
 * record, which the tests read to check change notes and subscription.
 */
using System;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class SteamWorkshopTests : IDisposable
	{
		/// <summary>
		/// Reuses WorkshopTests for its fresh data directory, its mod writer and its menu
		/// navigation.
		/// </summary>
		readonly WorkshopTests Mods = new WorkshopTests();
		string Workshop { get { return Path.Combine(Mods.Dir, "SteamWorkshop"); } }

		public SteamWorkshopTests()
		{
			// Each test starts with Steam running and logged on.
			Steam(true, true);
			Environment.SetEnvironmentVariable("GAME_STEAM_WORKSHOP_DIR", Workshop);
		}

		public void Dispose()
		{
			Steam(false, false);
			Environment.SetEnvironmentVariable("GAME_STEAM_WORKSHOP_DIR", null);
		}

		static void Steam(bool running, bool loggedOn)
		{
			// A null value removes the variable, which the game reads as off.
			Environment.SetEnvironmentVariable("GAME_STEAM_RUNNING", running ? "1" : null);
			Environment.SetEnvironmentVariable("GAME_STEAM_LOGGED_ON", loggedOn ? "1" : null);
		}

		/// <summary>The mod's submit panel, opened from the editor, with update notes typed and Submit confirmed.</summary>
		Host.Player Submit(string notes)
		{
			// Button1 then Button2 reaches the local mod wheel. No dismisses the icon box, Action
			// opens the selected mod in the editor, and Publish opens the submit panel.
			var player = Mods.OpenWorkshop("Button1", "Button2");
			player.Run("click /Canvas/IconsDescConfirmBox/No");
			player.Run("click /Canvas/Right/Action");
			player.Wait(2f);
			player.Run("click /Canvas/Publish");
			player.Run("type /Canvas/SubmitPanel/UpdateNotes/Field " + notes);
			return SubmitAgain(player);
		}

		/// <summary>
		/// Also used alone to retry a submit from a panel that is still open.
		/// </summary>
		static Host.Player SubmitAgain(Host.Player player)
		{
			player.Run("click /Canvas/SubmitPanel/Submit");
			player.Run("click /Canvas/PublishConfirmBox/Yes");
			player.Wait(0.2f);
			return player;
		}

		[Fact]
		public void FirstPublishCreatesTheItemAfterTheAgreement()
		{
			// A mod with published id 0 must pass the legal agreement first, and the agreement's
			// Yes opens its page in the overlay. The new item then gets id 1001.
			Mods.WriteMod("Sir_Mock", "Sir Mock");
			var player = Submit("First release.");
			Assert.Contains("/Canvas/SubmitPanel/Title/Text: \"Sir Mock\"", player.Run("screen"));
			Assert.Contains("/Canvas/AgreementConfirmBox/Text: \"To publish a mod", player.Run("screen"));
			player.Run("click /Canvas/AgreementConfirmBox/Yes");
			Assert.Equal(OSSteamController.WorkshopLegalAgreementURL, SteamFriends.LastOverlayWebPage);
			player.Wait(1f);
			var screen = player.Run("screen");
			Assert.Contains("/Canvas/ProgressPanel/Stage: \"Submitting Success!\"", screen);
			Assert.Contains("/Canvas/LeftPortrait/Name: \"Mod published! Its Workshop ID is 1001.\"", screen);
			// The upload copies the mod's folder under Workshop/1001, records the change note in
			// 1001.json, and writes the id back into the local .osm file.
			Assert.True(File.Exists(Path.Combine(Workshop, "1001", "Sir_Mock", "character_skin", "skin.png")));
			Assert.Contains("\"ChangeNote\":\"First release.\"", File.ReadAllText(Path.Combine(Workshop, "1001.json")));
			Assert.Contains("\"_PublishedFileID\":1001", File.ReadAllText(Path.Combine(Mods.Dir, "CustomContent", "Sir_Mock", "Sir_Mock.osm")));
		}

		[Fact]
		public void PublishedModIsUpdatedUnderItsId()
		{
			// Published id 1001 with an existing item folder turns Submit into Update and skips
			// the agreement. The update stays in that one folder, which then also holds the .osm
			// file.
			Mods.WriteMod("Sir_Mock", "Sir Mock", 1001);
			Directory.CreateDirectory(Path.Combine(Workshop, "1001"));
			var player = Submit("Sharper wit.");
			var screen = player.Run("screen");
			Assert.Contains("/Canvas/SubmitPanel/Submit/Label: \"Update\"", screen);
			Assert.DoesNotContain("AgreementConfirmBox", screen);
			player.Wait(1f);
			Assert.Contains("/Canvas/ProgressPanel/Stage: \"Submitting Success!\"", player.Run("screen"));
			Assert.Single(Directory.GetDirectories(Workshop));
			Assert.True(File.Exists(Path.Combine(Workshop, "1001", "Sir_Mock.osm")));
			Assert.Contains("\"ChangeNote\":\"Sharper wit.\"", File.ReadAllText(Path.Combine(Workshop, "1001.json")));
		}

		[Fact]
		public void SubmitWithEmptyChangeNotesShowsThatField()
		{
			// Empty notes move the Notify marker onto the UpdateNotes field, and the confirm box
			// never opens.
			Mods.WriteMod("Sir_Mock", "Sir Mock");
			var player = Submit("");
			Assert.True(GameObject.Find("/Canvas/Notify").activeSelf);
			Assert.Equal(GameObject.Find("/Canvas/SubmitPanel/UpdateNotes").transform.position, GameObject.Find("/Canvas/Notify").transform.position);
			Assert.DoesNotContain("PublishConfirmBox", player.Run("screen"));
		}

		[Fact]
		public void UpdateOfARemovedItemFailsAndMakesNoItem()
		{
			// Id 1001 with no item folder counts as a removed item. The update fails with
			// k_EResultFileNotFound and no folder is created.
			Mods.WriteMod("Sir_Mock", "Sir Mock", 1001);
			var player = Submit("Sharper wit.");
			player.Wait(1f);
			var screen = player.Run("screen");
			Assert.Contains("/Canvas/ProgressPanel/Stage: \"Submitting Fail! k_EResultFileNotFound\"", screen);
			Assert.Contains("Probably your item does not exist already in the workshop.", screen);
			Assert.Empty(Directory.GetDirectories(Workshop));
		}

		[Fact]
		public void NoUploadLoggedOffAndFailureWhenSteamStops()
		{
			// When logged off, the agreement can be accepted, but the upload stops with a message
			// before any progress panel appears.
			Steam(true, false);
			Mods.WriteMod("Sir_Mock", "Sir Mock");
			var player = Submit("First release.");
			player.Run("click /Canvas/AgreementConfirmBox/Yes");
			player.Wait(1f);
			var screen = player.Run("screen");
			Assert.Contains("Steam User is not logged in!", screen);
			Assert.DoesNotContain("/Canvas/ProgressPanel", screen);
			player.Run("click /Canvas/ResultInfoBox/OK");

			// When Steam is not running but the logged-on flag is set, the retry reaches the
			// progress panel and fails at item creation.
			Steam(false, true);
			SubmitAgain(player).Run("click /Canvas/AgreementConfirmBox/Yes");
			player.Wait(1f);
			Assert.Contains("/Canvas/ProgressPanel/Stage: \"Submitting Fail! Creating the item failed (Steam is not running).\"", player.Run("screen"));
			Assert.Empty(Directory.GetDirectories(Workshop));
		}

		[Fact]
		public void SubscribedModIsListedAndUnsubscribedOnline()
		{
			// A mod written into the workshop folder under id 1002 is listed in the subscribed
			// mods (Button3).
			Mods.WriteMod("Sir_Mock", "Sir Mock", 1002, Path.Combine(Workshop, "1002"));
			var player = Mods.OpenWorkshop("Button1", "Button3");
			player.Run("click /Canvas/IconsDescConfirmBox/No");
			var screen = player.Run("screen");
			Assert.Contains("/Canvas/Header/Title: \"Subscribed Mods\"", screen);
			Assert.Contains("/Canvas/Wheel/Slot2/Label: \"Sir Mock\"", screen);
			// While logged off, Action only raises the disconnected box.
			Steam(true, false);
			player.Run("click /Canvas/Right/Action");
			Assert.True(GameObject.Find("/Canvas/DisconnectedConfirmBox").activeSelf);
			player.Run("click /Canvas/DisconnectedConfirmBox/Yes");

			// Once logged on again, unsubscribing returns to the workshop main menu, marks
			// 1002.json as unsubscribed and disables Button3.
			Steam(true, true);
			player.Run("click /Canvas/Right/Action");
			player.Run("click /Canvas/UnsubscribeConfirmBox/Yes");
			player.Wait(2f);
			Assert.Equal("workshop_main_menu", SceneManager.GetActiveScene().name);
			Assert.Contains("\"Subscribed\":false", File.ReadAllText(Path.Combine(Workshop, "1002.json")));
			Assert.False(GameObject.Find("/Canvas/Menu/Button3").GetComponent<Button>().interactable);
		}

		[Fact]
		public void AfterSubscribedModsAnExistingModsIdIsRefused()
		{
			// The subscribed list is visited first. Afterwards the editor still refuses a name
			// that maps to the local Sir_Mock id.
			Mods.WriteMod("Sir_Mock", "Sir Mock");
			Mods.WriteMod("Lady_Quip", "Lady Quip", 1002, Path.Combine(Workshop, "1002"));
			var player = Mods.OpenWorkshop("Button1", "Button3");
			player.Run("click /Canvas/IconsDescConfirmBox/No");
			player.Run("click /Canvas/Left/Back");
			player.Wait(2f);
			player.Run("click /Canvas/Menu/Button1");
			player.Wait(2f);
			player.Run("type /Canvas/Info/Name Sir Mock");
			Assert.Contains("/Canvas/ModIDWarning: \"A mod with this ID already exists.\"", player.Run("screen"));
			Assert.False(GameObject.Find("/Canvas/Save").GetComponent<Button>().interactable);
		}

		[Fact]
		public void BrowseOpensTheGamesWorkshopPageInTheOverlay()
		{
			// Button2 opens the game's workshop page in the overlay. WasOverlayEnabled is set at
			// once and is false again a second later.
			var player = Mods.OpenWorkshop();
			player.Run("click /Canvas/Menu/Button2");
			player.Wait(0.1f);
			Assert.Equal("http://steamcommunity.com/app/480/workshop/", SteamFriends.LastOverlayWebPage);
			Assert.True(OSSteamController.WasOverlayEnabled);
			player.Wait(1f);
			Assert.False(OSSteamController.WasOverlayEnabled);
		}
	}
}
