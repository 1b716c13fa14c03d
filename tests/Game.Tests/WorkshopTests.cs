/*
 * Exercises the mod workshop, covering three areas. The editor names, skins, voices and saves a
 * mod. The selection wheel lists, shows, edits, hides and deletes mods. A saved mod can fight in a
 * duel. The static Inputs folder holds source files shared by every test, while each instance's
 * Dir holds mods under CustomContent as an .osm JSON file beside a folder with the skin and voice.
 * OpenWorkshop resets the workshop menu state and starts the game on Dir. WriteMod lays out a mod
 * the way the editor saves it, and SteamWorkshopTests reuses both helpers.
 */
using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class WorkshopTests
	{
		/// <summary>
		/// Shared by all instances and filled once by the static constructor.
		/// </summary>
		public static readonly string Inputs = Path.Combine(Path.GetTempPath(), "game-tests-input-" + Guid.NewGuid());
		/// <summary>
		/// New per instance, so mods written by one test do not show up in another.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
		string Content { get { return Path.Combine(Dir, "CustomContent"); } }

		/// <summary>A 64 px PNG skin and a voice folder with its specials, for the dialogs to pick.</summary>
		static WorkshopTests()
		{
			Directory.CreateDirectory(Path.Combine(Inputs, "voice", "specials"));
			File.WriteAllBytes(Path.Combine(Inputs, "skin.png"), new Texture2D(64, 64).EncodeToPNG());
			// A non-picture file for the skin refusal check.
			File.WriteAllText(Path.Combine(Inputs, "notes.txt"), "not a picture");
			// The file is a 44-byte WAV header plus 8000 data bytes. Writing 8000 at offset 28
			// sets the byte rate, so the clip lasts 8000 / 8000 = 1 second, as asserted in
			// OnlyPngSkinsAndVoiceFoldersAreTaken.
			var wav = new byte[44 + 8000];
			BitConverter.GetBytes(8000).CopyTo(wav, 28);
			File.WriteAllBytes(Path.Combine(Inputs, "voice", "specials", "INTRODUCTION.wav"), wav);
		}

		/// <summary>A fresh start (the workshop menu at its top, as after a restart), in the workshop menu's entry.</summary>
		public Player OpenWorkshop(params string[] entries)
		{
			// State is a private static field, so reflection resets it to WORKSHOP_STARTED. A
			// value left by an earlier test therefore cannot change where the workshop menu opens.
			typeof(SteamWorkshopButtonPanel).GetField("State", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, SteamWorkshopButtonPanel.MenuState.WORKSHOP_STARTED);
			var player = MenuTests.StartGame(Dir);
			player.Run("click /Canvas/Menu/Workshop");
			player.Wait(2f);
			foreach (var entry in entries)
			{
				// Each entry names a Button under /Canvas/Menu. Buttons are clicked in order, with
				// 2 s for each scene change.
				player.Run("click /Canvas/Menu/" + entry);
				player.Wait(2f);
			}
			return player;
		}

		/// <summary>A mod of the Baron as the editor saves it (in its folder of CustomContent unless told), with a skin and a voice.</summary>
		public void WriteMod(string id, string name, ulong published = 0, string folder = null)
		{
			// The layout is folder/id.osm, folder/id/character_skin/skin.png and
			// folder/id/voice_over/specials/INTRODUCTION.wav. By default folder is
			// CustomContent/id, so the .osm lands at CustomContent/id/id.osm.
			folder = folder ?? Path.Combine(Content, id);
			// Published id 0 is what makes the Steam tests go through first publishing. Those
			// tests pass 1001 or 1002 when the item should already exist.
			var mod = new WorkshopController.WorkshopMod { _NameID = id, _SecretKey = "key", _PublishedFileID = published };
			// The mod overrides the Baron, uses the mod id as its voice id, and names the
			// spritesheet by file name only.
			mod._CharacterData = new WorkshopController.WorkshopMod.CharacterData { _Name = name, _Bio = "Bio of " + name, _ModedCharacterNameID = "Baron", _VO_ID = id, _Spritesheet = "skin.png" };
			Directory.CreateDirectory(Path.Combine(folder, id, "character_skin"));
			File.Copy(Path.Combine(Inputs, "skin.png"), Path.Combine(folder, id, "character_skin", "skin.png"));
			Directory.CreateDirectory(Path.Combine(folder, id, "voice_over", "specials"));
			File.Copy(Path.Combine(Inputs, "voice", "specials", "INTRODUCTION.wav"), Path.Combine(folder, id, "voice_over", "specials", "INTRODUCTION.wav"));
			File.WriteAllText(Path.Combine(folder, id + ".osm"), JsonUtility.ToJson(mod));
		}

		static T Get<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

		[Fact]
		public void NewModIsSavedWithItsSkinAndVoice()
		{
			var player = OpenWorkshop("Button1", "Button1");
			Assert.Equal("workshop_editor", SceneManager.GetActiveScene().name);
			// The id is derived from the name: the space becomes an underscore and the '!' is
			// dropped, so "Sir Mock-a-lot!" gives "Sir_Mock-a-lot".
			player.Run("type /Canvas/Info/Name Sir Mock-a-lot!");
			Assert.Contains("/Canvas/ModID/Text: \"Sir_Mock-a-lot\"", player.Run("screen"));
			player.Run("type /Canvas/Info/Bio Insults with a smile.");
			// With only a name and bio set, Save is still off.
			Assert.False(Get<Button>("/Canvas/Save").interactable);
			player.Run("choose /Canvas/Character The Baron");
			player.Run("pick " + Path.Combine(Inputs, "skin.png"));
			player.Run("click /Canvas/Overrides/Skin");
			// The voice source is copied under Dir so the test can delete it later to make the
			// voice copy fail.
			string voice = Path.Combine(Dir, "voice");
			Directory.CreateDirectory(Path.Combine(voice, "specials"));
			File.Copy(Path.Combine(Inputs, "voice", "specials", "INTRODUCTION.wav"), Path.Combine(voice, "specials", "INTRODUCTION.wav"));
			player.Run("pick " + voice);
			player.Run("click /Canvas/Overrides/Voice");
			string folder = Path.Combine(Content, "Sir_Mock-a-lot");
			// A directory in place of the .osm file makes the first save fail with the write
			// error, and Save stays enabled for a retry.
			Directory.CreateDirectory(Path.Combine(folder, "Sir_Mock-a-lot.osm"));
			Save(player);
			Assert.Contains("Writing *.osm file fail", player.Run("screen"));
			Assert.True(Get<Button>("/Canvas/Save").interactable);
			player.Run("click /Canvas/ResultInfoBox/OK");
			Directory.Delete(Path.Combine(folder, "Sir_Mock-a-lot.osm"));
			Save(player);
			Assert.True(File.Exists(Path.Combine(folder, "Sir_Mock-a-lot", "character_skin", "skin.png")));
			Assert.True(File.Exists(Path.Combine(folder, "Sir_Mock-a-lot", "voice_over", "specials", "INTRODUCTION.wav")));
			var saved = JsonUtility.FromJson<WorkshopController.WorkshopMod>(File.ReadAllText(Path.Combine(folder, "Sir_Mock-a-lot.osm")));
			Assert.Equal(("Insults with a smile.", "Baron", "skin.png", "Sir_Mock-a-lot"), (saved._CharacterData._Bio, saved._CharacterData._ModedCharacterNameID, saved._CharacterData._Spritesheet, saved._CharacterData._VO_ID));
			Assert.False(Get<Button>("/Canvas/Save").interactable);
			Assert.True(Get<Button>("/Canvas/Delete").interactable);

			// Renaming a saved mod keeps its id and folder: no Sir_Mock folder appears, and only
			// the name inside the .osm changes.
			player.Run("type /Canvas/Info/Name Sir Mock");
			Save(player);
			Assert.False(Directory.Exists(Path.Combine(Content, "Sir_Mock")));
			Assert.Equal("Sir Mock", JsonUtility.FromJson<WorkshopController.WorkshopMod>(File.ReadAllText(Path.Combine(folder, "Sir_Mock-a-lot.osm")))._CharacterData._Name);
			player.Run("type /Canvas/Info/Bio Another bio.");
			// Clicking Close on the copying panel during the copy reports "Copying failed."; a
			// second Close dismisses the panel.
			player.Run("click /Canvas/Save");
			player.Wait(0.5f);
			player.Run("click /Canvas/SaveConfirmBox/Yes");
			player.Run("click /Canvas/CopyingPanel/Close");
			player.Wait(1f);
			Assert.Contains("/Canvas/CopyingPanel/Title: \"Copying failed.\"", player.Run("screen"));
			player.Run("click /Canvas/CopyingPanel/Close");
			Assert.DoesNotContain("/Canvas/CopyingPanel", player.Run("screen"));
			// With the voice source deleted, the save fails on the voice copy and Save stays
			// enabled.
			Directory.Delete(voice, true);
			Save(player);
			Assert.Contains("Copying Voice Over FAIL!", player.Run("screen"));
			Assert.True(Get<Button>("/Canvas/Save").interactable);
		}

		/// <summary>
		/// The waits give the confirm box time to open and the copy time to finish.
		/// </summary>
		static void Save(Player player)
		{
			player.Run("click /Canvas/Save");
			player.Wait(0.5f);
			player.Run("click /Canvas/SaveConfirmBox/Yes");
			player.Wait(1f);
		}

		[Fact]
		public void ShortOrTakenIdKeepsSaveOff()
		{
			// A stored mod id "taken" is written first. Typed names that map to it, or to the
			// built-in id Captain, are refused as existing ids.
			WriteMod("taken", "Taken");
			var player = OpenWorkshop("Button1", "Button1");
			player.Run("choose /Canvas/Character The Duchess");
			player.Run("type /Canvas/Info/Bio A bio.");
			player.Run("type /Canvas/Info/Name Ta");
			// Two characters is below the 3 to 32 range, and clicking Save then moves the Notify
			// marker onto the Name field.
			Assert.Contains("/Canvas/ModIDWarning: \"The mod ID must be 3 to 32 characters long.\"", player.Run("screen"));
			player.Run("click /Canvas/Save");
			Assert.True(GameObject.Find("/Canvas/Notify").activeSelf);
			Assert.Equal(Get<RectTransform>("/Canvas/Info/Name").position, Get<RectTransform>("/Canvas/Notify").position);
			player.Run("type /Canvas/Info/Name Taken!");
			Assert.Contains("/Canvas/ModIDWarning: \"A mod with this ID already exists.\"", player.Run("screen"));
			Assert.False(Get<Button>("/Canvas/Save").interactable);
			player.Run("type /Canvas/Info/Name Captain");
			Assert.Contains("/Canvas/ModIDWarning: \"A mod with this ID already exists.\"", player.Run("screen"));
			player.Run("type /Canvas/Info/Name Taken! 2");
			Assert.DoesNotContain("ModIDWarning", player.Run("screen"));
			Assert.True(Get<Button>("/Canvas/Save").interactable);
		}

		[Fact]
		public void OnlyPngSkinsAndVoiceFoldersAreTaken()
		{
			var player = OpenWorkshop("Button1", "Button1");
			player.Run("choose /Canvas/Character The Captain");
			// Keeps the current portrait sprite so the loop can show that refused picks leave it
			// unchanged.
			var baron = Get<Image>("/Canvas/LeftPortrait/Image").sprite;
			// A text file and a path that does not exist are both refused as skins.
			foreach (var refused in new[] { "notes.txt", "missing.png" })
			{
				player.Run("pick " + Path.Combine(Inputs, refused));
				player.Run("click /Canvas/Overrides/Skin");
				Assert.Same(baron, Get<Image>("/Canvas/LeftPortrait/Image").sprite);
			}
			player.Run("pick " + Path.Combine(Inputs, "skin.png"));
			player.Run("click /Canvas/Overrides/Skin");
			Assert.EndsWith("skin.png", Get<WorkshopEditorController>("/Canvas").ModData._CharacterData._Spritesheet);
			// The 64 px PNG yields a portrait sprite 43 px wide and an animation texture 2048 px
			// wide.
			Assert.Equal(43f, Get<Image>("/Canvas/LeftPortrait/Image").sprite.rect.width);
			Assert.Equal(2048, Get<Image>("/Canvas/Animation").sprite.texture.width);
			Assert.True(Get<Button>("/Canvas/Overrides/DefaultSkin").interactable);

			// The Inputs folder itself is refused as a voice over. Its voice subfolder, which
			// holds specials/INTRODUCTION.wav directly, is accepted below.
			player.Run("pick " + Inputs);
			player.Run("click /Canvas/Overrides/Voice");
			Assert.Contains("There is no proper Voice Over at Path", player.Run("screen"));
			Assert.False(Get<Button>("/Canvas/Overrides/DefaultVoice").interactable);
			player.Run("click /Canvas/ResultInfoBox/OK");
			player.Run("pick " + Path.Combine(Inputs, "voice"));
			player.Run("click /Canvas/Overrides/Voice");
			Assert.True(Get<Button>("/Canvas/Overrides/DefaultVoice").interactable);
			// The written WAV plays for 1 second, checked to 3 decimal places.
			Assert.Equal(1f, VOManager.Instance.GetSpecialClip(Path.Combine(Inputs, "voice"), "INTRODUCTION").length, 3);
		}

		[Fact]
		public void WheelShowsTheModItsInfoAndEditsIt()
		{
			WriteMod("Sir_Mock", "Sir Mock");
			var player = OpenWorkshop("Button1", "Button2");
			Assert.Equal("workshop_selection", SceneManager.GetActiveScene().name);
			player.Run("click /Canvas/IconsDescConfirmBox/Yes");
			var screen = player.Run("screen");
			Assert.Contains("/Canvas/Wheel/Slot2/Label: \"Sir Mock\"", screen);
			Assert.Contains("/Canvas/RightPortrait/Name: \"as The Baron\"", screen);
			player.Run("click /Canvas/Frame/InfoButton");
			player.Wait(0.5f);
			screen = player.Run("screen");
			Assert.Contains("/Canvas/Info/Text: \"Bio of Sir Mock\"", screen);
			Assert.Contains("/Canvas/Info/Vulnerabilities/Text: \"Cannot bear a word against his ancestors.\"", screen);
			// An anchored x of 0 puts the info panel in place, and opening it plays the mod's
			// INTRODUCTION clip.
			Assert.Equal(0f, Get<RectTransform>("/Canvas/Info").anchoredPosition.x);
			Assert.Equal("INTRODUCTION", VOPlayer.Instance.Clip.name);
			player.Run("click /Canvas/Right/Action");
			player.Wait(2f);
			Assert.Equal("workshop_editor", SceneManager.GetActiveScene().name);
			screen = player.Run("screen");
			Assert.Contains("/Canvas/Info/Name/Text: \"Sir Mock\"", screen);
			Assert.Contains("/Canvas/Character/Text: \"The Baron\"", screen);
			player.Run("click /Canvas/Back");
			player.Wait(2f);
			Assert.Equal("workshop_selection", SceneManager.GetActiveScene().name);
			player.Run("click /Canvas/Left/Back");
			player.Wait(2f);
			Assert.Equal("workshop_main_menu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void AfterATurnTheFramesInfoButtonOpensTheCentreModsInfo()
		{
			WriteMod("Sir_Mock", "Sir Mock");
			WriteMod("Lady_Quip", "Lady Quip");
			var player = OpenWorkshop("Button1", "Button2");
			player.Run("click /Canvas/IconsDescConfirmBox/No");
			// One turn moves another mod to the centre. The expected bio is taken from
			// GetSelected, so the test does not rely on the wheel's order.
			player.Run("click /Canvas/Frame/RightButton");
			player.Wait(0.5f);
			player.Run("click /Canvas/Frame/InfoButton");
			player.Wait(0.5f);
			Assert.Contains("/Canvas/Info/Text: \"Bio of " + WorkshopSelectionWheeler.Instance.GetSelected().Name + "\"", player.Run("screen"));
			Assert.Equal(0f, Get<RectTransform>("/Canvas/Info").anchoredPosition.x);
		}

		[Fact]
		public void DeletedModLeavesAndHiddenModStaysOutOfTheGame()
		{
			WriteMod("Gone", "Gone");
			WriteMod("Hidden", "Hidden");
			var player = OpenWorkshop("Button1", "Button2");
			player.Run("click /Canvas/IconsDescConfirmBox/No");
			// The starting mod depends on the wheel's order, so one turn is taken only when Gone
			// is not already selected.
			if (WorkshopSelectionWheeler.Instance.GetSelected().ID != "Gone")
				player.Run("click /Canvas/Frame/RightButton");
			player.Wait(0.5f);
			Assert.Equal("Gone", WorkshopSelectionWheeler.Instance.GetSelected().ID);
			Assert.Equal("Gone", WorkshopSelectionController.Instance.LeftPortraitName.text);
			player.Run("click /Canvas/Right/Action");
			player.Wait(2f);
			player.Run("click /Canvas/Delete");
			player.Run("click /Canvas/DeleteConfirmBox/Yes");
			player.Wait(2f);
			Assert.False(Directory.Exists(Path.Combine(Content, "Gone")));
			Assert.Equal("workshop_selection", SceneManager.GetActiveScene().name);
			Assert.DoesNotContain("\"Gone\"", player.Run("screen"));

			// With only Hidden left, Action opens it in the editor. Clicking Active and going back
			// leaves it switched off.
			player.Run("click /Canvas/Right/Action");
			player.Wait(2f);
			player.Run("click /Canvas/Active");
			player.Run("click /Canvas/Back");
			player.Wait(2f);
			// After restarting on the same Dir, the hidden mod is still loaded as a gentleman but
			// is left out of VisibleGentelman.
			MenuTests.StartGame(Dir);
			Assert.NotNull(GentelmenListManager.GetGentelmanDesc("Hidden"));
			Assert.DoesNotContain("Hidden", GameState.Instance.VisibleGentelman);
			Assert.Contains("Baron", GameState.Instance.VisibleGentelman);
		}

		[Fact]
		public void ASavedModDuelsAsAGentlemanWithItsNameVoiceAndSkin()
		{
			WriteMod("Gaston", "Gaston the Great");
			// Pointing GAME_DATA_DIR at Dir before Start lets the new Player find Gaston.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
			var p = new Player();
			p.Start();
			Assert.Equal("", p.Run("duel local Library Gaston Captain"));
			p.Wait(7f);
			var gaston = DuelTests.Player(0);
			// The mod keeps its own id, uses the Baron as its built-in base and shows its own
			// name.
			Assert.Equal(("Gaston", "Baron", "Gaston the Great"), (gaston.GentelmanID, gaston.BuiltInGentelmanID, gaston.GentelmanName));
			Assert.Contains("/InGameUI/HPBarLeft/NameInputField/Text: \"Gaston the Great\"", p.Run("screen"));
			Assert.NotNull(VOManager.Instance.GetSpecialClip(gaston.VoiceOverID, "INTRODUCTION"));
			Assert.True(gaston.GentelmanImage.sprite);
			// One full round with the mod brings RoundsCount to 2.
			DuelTests.PlayRound(p);
			Assert.Equal(2, GameBaseController.Instance.RoundsCount);
		}
	}
}
