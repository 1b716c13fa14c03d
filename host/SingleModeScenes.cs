/*
 * Builds the single-player scenes and pieces: the results screen, the story stage screen with one
 * element per stage, a results summary row and the tutorial panel, plus Story, which sets
 * GameSettings for a story game and loads the stage screen. Each scene builder follows the same
 * steps as the other builders: ensure the managers, add an event system and a canvas, create the
 * controller, then make child objects and assign each to a controller field. Sprites are new
 * objects carrying only a name, and curves are linear.
 */
using Google2u;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The single-player scenes: the results screen "singlemodefinished", the story's stage screen "singlemodeinfo", and the tutorial's steps in the tutorial stage.</summary>
	public static class SingleModeScenes
	{
		/// <summary>The selection screen's story choice: the gentleman, his current story stage, and the story's stage screen.</summary>
		public static string Story(string gentelman)
		{
			GameSettings.Instance.GameType = GameSettings.EGameType.SINGLE_PLAYER;
			GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.STORY;
			GameSettings.Instance.SetGentelmanOneId(gentelman);
			// The getter reads back what the setter accepted; an empty id means the name was not
			// recognised, and no scene is loaded, though the game type fields set above stay as
			// set.
			string id = GameSettings.Instance.GetGentelmanOneId(true);
			if (id.Length == 0) return "no such gentleman\n";
			// The stage index comes from the saved progress for this gentleman, so the stage
			// screen opens at his current story stage.
			GameSettings.Instance.CurrentCampaignStageIndex = GameState.Instance.GetCurrentStage(id);
			GameSettings.Instance.LoadScene("singlemodeinfo");
			return "";
		}

		static GameObject Make(string name, Transform parent, params System.Type[] components) { return Scenes.Make(name, parent, components); }

		/// <summary>
		/// Only the name is set, which tells which sprite a controller assigned.
		/// </summary>
		static Sprite Sprite(string name) { return new Sprite { name = name }; }

		static AnimationCurve Linear() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

		/// <summary>A bottom button in its container (which the screen moves), its label a term.</summary>
		static RectTransform Bottom(string name, Transform parent, string term)
		{
			// The screen moves the container; the clickable SelectionBottomButton is its child.
			var container = Make(name, parent);
			var button = Make("Button", container.transform, typeof(Image), typeof(SelectionBottomButton));
			MenuScene.Label("Label", button.transform, term);
			return container.GetComponent<RectTransform>();
		}

		/// <summary>A badge that stretches in: its text a term.</summary>
		static RectTransform Badge(string name, Transform parent, string term)
		{
			var badge = Make(name, parent);
			MenuScene.Label("Text", badge.transform, term);
			return badge.GetComponent<RectTransform>();
		}

		public static void Finished()
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			var canvas = Make("Canvas", null, typeof(Canvas)).transform;
			var screen = new GameObject("SingleModeFinishedController").AddComponent<SingleModeFinishedController>();
			MenuScene.Camera(screen);

			var label = Make("LabelContainer", canvas);
			screen.LabelContainerRectTransform = label.GetComponent<RectTransform>();
			screen.Label = Scenes.Text("Label", label.transform);
			// One loop builds both portraits; the if/else sends each side's three parts to its own
			// fields.
			foreach (var side in new[] { "Left", "Right" })
			{
				var portrait = Make(side + "Portrait", canvas);
				var image = Make("Image", portrait.transform, typeof(Image)).GetComponent<Image>();
				var name = Scenes.Text("Name", portrait.transform);
				if (side == "Left") { screen.LeftPortrait = portrait.GetComponent<RectTransform>(); screen.LeftPortraitImage = image; screen.LeftPortraitName = name; }
				else { screen.RightPortrait = portrait.GetComponent<RectTransform>(); screen.RightPortraitImage = image; screen.RightPortraitName = name; }
			}
			screen.FaceImage = Make("Face", canvas, typeof(Image)).GetComponent<Image>();
			screen.FaceWin = Sprite("FaceWin");
			screen.FaceLose = Sprite("FaceLose");

			var summary = Make("Summary", canvas);
			screen.SummaryPanel = summary.GetComponent<RectTransform>();
			screen.SummaryContent = Make("Content", summary.transform, typeof(VerticalLayoutGroup)).GetComponent<RectTransform>();
			// Rows are loaded by the name "SummaryRow"; SummaryRow below builds a row with "Label"
			// and "Value" texts.
			screen.SummaryRowPrefab = Resources.Load<GameObject>("SummaryRow");
			screen.InfoText = Scenes.Text("Info", summary.transform);
			screen.InfoColTwoText = Scenes.Text("InfoColTwo", summary.transform);

			screen.ConditionCompletedHand = Badge("ConditionCompleted", canvas, "StageMenu/CONDITION_COMPLETED");
			screen.ComebackUnlockedHand = Badge("ComebackUnlocked", canvas, "StageMenu/COMEBACK_UNLOCKED");
			screen.CampaignCompletedHand = Badge("CampaignCompleted", canvas, "StageMenu/CAMPAIGN_COMPLETED");
			screen.NewUnlockHand = Badge("NewUnlock", canvas, "StageMenu/NEW_UNLOCK");
			screen.RiseUpCurve = Linear();

			// Left and center both carry the BACK term; only the right one says CONTINUE.
			screen.SelectionBottomButtonLeft = Bottom("BottomLeft", canvas, "MainMenu/BACK");
			screen.SelectionBottomButtonCenter = Bottom("BottomCenter", canvas, "MainMenu/BACK");
			screen.SelectionBottomButtonRight = Bottom("BottomRight", canvas, "StageMenu/CONTINUE");

			var credits = Make("Credits", canvas, typeof(CanvasGroup), typeof(CreditsScreen));
			credits.GetComponent<CreditsScreen>().MyCanvasGroup = credits.GetComponent<CanvasGroup>();
			MenuScene.Label("Text", credits.transform, "StageMenu/CREDITS");
			// Hidden until the results screen shows it.
			credits.SetActive(false);
			screen.MyCreditsScreen = credits.GetComponent<CreditsScreen>();
		}

		/// <summary>A row of the results' summary: its "Label" and "Value".</summary>
		public static Object SummaryRow()
		{
			var row = Make("SummaryRow", null, typeof(HorizontalLayoutGroup));
			Scenes.Text("Label", row.transform);
			Scenes.Text("Value", row.transform);
			return row;
		}

		public static void Info()
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			var canvas = Make("Canvas", null, typeof(Canvas)).transform;
			var info = new GameObject("SingleModeInfoController").AddComponent<SingleModeInfoController>();
			// One element per SingleMode row: with 5 rows, objects Stage1 to Stage5 fill indexes 0
			// to 4.
			info.StageElements = new StageElement[SingleMode.Instance.Rows.Count];
			for (int i = 0; i < info.StageElements.Length; i++)
			{
				var element = Make("Stage" + (i + 1), canvas, typeof(StageElement)).GetComponent<StageElement>();
				element.PortraitImage = Make("Portrait", element.transform, typeof(Image)).GetComponent<Image>();
				element.FrameImage = Make("Frame", element.transform, typeof(Image)).GetComponent<Image>();
				element.NormalFrameSprite = Sprite("Frame");
				element.ActiveFrameSprite = Sprite("FrameActive");
				// Each element gets a single parrot image, an array of length 1.
				element.ParrotsImages = new[] { Make("Parrot", element.transform, typeof(Image)).GetComponent<Image>() };
				element.GoldParotSprite = Sprite("ParrotGold");
				element.DisabledParotSprite = Sprite("ParrotDisabled");
				var button = Make("Button", element.transform, typeof(Image), typeof(StageButton)).GetComponent<StageButton>();
				// The frame image is the button's own Image, not a child.
				button.ButtonFrameImage = button.GetComponent<Image>();
				button.ButtonLeftOrnamentImage = Make("LeftOrnament", button.transform, typeof(Image)).GetComponent<Image>();
				button.ButtonRightOrnamentImage = Make("RightOrnament", button.transform, typeof(Image)).GetComponent<Image>();
				button.SpriteSetNormal = new StageButton.SpriteSet { FrameSprite = Sprite("Normal") };
				button.SpriteSetHighlighted = new StageButton.SpriteSet { FrameSprite = Sprite("Highlighted") };
				button.SpriteSetPressed = new StageButton.SpriteSet { FrameSprite = Sprite("Pressed") };
				button.SpriteSetDisabled = new StageButton.SpriteSet { FrameSprite = Sprite("Disabled") };
				// The label text is resolved once here through ScriptLocalization.Get, unlike
				// MenuScene.Label, which attaches a Localize term.
				Scenes.Text("Label", button.transform, I2.Loc.ScriptLocalization.Get("StageMenu/STAGE") + " " + (i + 1));
				element.MyStageButton = button;
				info.StageElements[i] = element;
			}
			var condition = Make("Condition", canvas, typeof(ConditionElement)).GetComponent<ConditionElement>();
			condition.CheckIcon = Make("Check", condition.transform, typeof(Image)).GetComponent<Image>();
			condition._Text = Scenes.Text("Text", condition.transform);
			info.Condition = condition;
			// Play and Back call the stage screen's controller directly.
			MenuScene.MakeButton("Play", canvas, "StageMenu/PLAY", info.OnPlay);
			MenuScene.MakeButton("Back", canvas, "MainMenu/BACK", info.OnBack);
		}

		/// <summary>The tutorial stage's explanations: a step's text and the Next button.</summary>
		public static Tutorial Tutorial(Transform ui)
		{
			var tutorial = Make("Tutorial", ui, typeof(Tutorial)).GetComponent<Tutorial>();
			tutorial.StepText = Scenes.Text("Text", tutorial.transform);
			// Term keys in display order, six steps.
			tutorial.Steps = new[] { "Tutorial/CARDS", "Tutorial/GRAMMAR", "Tutorial/FAIL", "Tutorial/PASS", "Tutorial/TEA_AND_COMEBACK", "Tutorial/MULTIPLIERS" };
			MenuScene.MakeButton("Next", tutorial.transform, "Tutorial/NEXT", tutorial.OnNext);
			// Built hidden; StageScene attaches it to SceneController.Tutorial only in the
			// tutorial scene.
			tutorial.gameObject.SetActive(false);
			return tutorial;
		}
	}
}
