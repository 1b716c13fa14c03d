/*
 * Builds the three Steam Workshop scenes from code: the workshop main menu, the mod selection
 * wheel and the character mod editor. Each public builder first calls Canvas, which creates the
 * managers, an event system and the root canvas, and then hangs all of its objects from that
 * canvas. A set of small private helpers makes the shared shapes. These are a child holding one
 * component, a button with an Image and a localized label, an input field with its text, a hidden
 * confirm box, a header layout and a portrait with its image and name. The scene's controller
 * fields are then pointed at the objects these helpers return.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The Steam Workshop scenes: its menu, the wheel of mods and the character editor.</summary>
	public static class WorkshopScenes
	{
		/// <summary>
		/// Makes a named child with a component of type T and returns that component.
		/// </summary>
		static T Make<T>(string name, Transform parent) where T : Component
		{
			return Scenes.Make(name, parent, typeof(T)).GetComponent<T>();
		}

		/// <summary>
		/// T must derive from Button, so the same helper builds plain, Simple, Menu and
		/// SelectionBottom buttons; each gets an Image and a child "Label" made by MenuScene.Label
		/// with the given term, which is empty when none is passed.
		/// </summary>
		static T Button<T>(string name, Transform parent, string term = "") where T : Button
		{
			var button = Scenes.Make(name, parent, typeof(Image), typeof(T)).GetComponent<T>();
			MenuScene.Label("Label", button.transform, term);
			return button;
		}

		/// <summary>
		/// The field's textComponent is set to a child Text, which is the text an InputField
		/// displays.
		/// </summary>
		static InputField Field(string name, Transform parent)
		{
			var field = Make<InputField>(name, parent);
			field.textComponent = Make<Text>("Text", field.transform);
			return field;
		}

		/// <summary>
		/// With decline false only the Yes button is made and DeclineButton stays unset. The box is
		/// deactivated once its children exist, so it starts hidden.
		/// </summary>
		static ConfirmBox Box(string name, Transform parent, string text, bool decline = true)
		{
			var box = Make<ConfirmBox>(name, parent);
			box.InfoText = MenuScene.Label("Text", box.transform, text);
			box.AcceptButton = Button<Button>("Yes", box.transform, "MainMenu/YES");
			if (decline)
				box.DeclineButton = Button<Button>("No", box.transform, "MainMenu/NO");
			box.gameObject.SetActive(false);
			return box;
		}

		/// <summary>
		/// Builds a header whose label container is its own RectTransform, with a title, an icon
		/// and a subtitle as children.
		/// </summary>
		static MenuLayout Layout(Transform parent)
		{
			var layout = Make<MenuLayout>("Header", parent);
			layout.LabelContainerRectTransform = layout.GetComponent<RectTransform>();
			layout.Label = Make<Text>("Title", layout.transform);
			layout.Icon = Make<Image>("Icon", layout.transform);
			layout.SubLabel = Make<Text>("SubTitle", layout.transform);
			return layout;
		}

		/// <summary>
		/// Each scene builder calls this once, before anything else; the returned canvas transform
		/// is the root for that scene's objects.
		/// </summary>
		static Transform Canvas()
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			return Scenes.Make("Canvas", null, typeof(Canvas)).transform;
		}

		/// <summary>
		/// The image and the name text go out through the out parameters, and the portrait
		/// container is returned.
		/// </summary>
		static RectTransform Portrait(string name, Transform parent, out Image image, out Text text)
		{
			var portrait = Scenes.Make(name, parent).GetComponent<RectTransform>();
			image = Make<Image>("Image", portrait);
			text = Make<Text>("Name", portrait);
			return portrait;
		}

		/// <summary>"workshop_main_menu": the menu of five entries, the last one always Back.</summary>
		public static void MainMenu()
		{
			var canvas = Canvas();
			var camera = new GameObject("Main Camera", typeof(Camera));
			var menu = Scenes.Make("Menu", canvas);
			var panel = menu.AddComponent<SteamWorkshopButtonPanel>();
			// One linear curve from 0 to 1 is shared by both fields: the same instance, so a
			// change to it reaches both.
			panel.ButtonsGetUpCurve = panel.ShrinkingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			panel.MyMenuLayout = Layout(canvas);
			panel.Logo = Scenes.Make("Logo", canvas, typeof(Image)).GetComponent<RectTransform>();
			panel.Label = Scenes.Make("Label", menu.transform, typeof(MainMenuLabel)).GetComponent<MainMenuLabel>();
			Make<Text>("Text", panel.Label.transform);
			// panel.Buttons is not created here, so it must already exist on the panel when this
			// runs, and its length decides how many buttons are made.
			for (int i = 0; i < panel.Buttons.Length; i++)
			{
				var button = Scenes.Make("Button" + i, menu.transform, typeof(Image), typeof(MainMenuButton)).GetComponent<MainMenuButton>();
				// Buttons are stacked 50 apart downward from y = 100; with five buttons, i = 0..4
				// gives 100, 50, 0, -50, -100.
				button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100 - 50 * i);
				button.LabelText = Make<Text>("Label", button.transform);
				// Each button's onClick event calls that same button's OnClick method.
				button.onClick.AddListener(button.OnClick);
				panel.Buttons[i] = button;
			}
			var hands = Scenes.Make("Hands", menu.transform, typeof(CanvasGroup), typeof(MainMenuHands)).GetComponent<MainMenuHands>();
			// The hands keep a reference to their own CanvasGroup, which is added on the same
			// object.
			hands.MyCanvasGroup = hands.GetComponent<CanvasGroup>();
			panel.Hands = hands;
		}

		/// <summary>"workshop_selection": the wheel of the player's mods, the portraits and the info panel.</summary>
		public static void Selection()
		{
			var canvas = Canvas();
			var frame = Make<WorkshopSelectionFrame>("Frame", canvas);
			frame.LeftHand = Make<Image>("LeftHand", frame.transform);
			frame.RightHand = Make<Image>("RightHand", frame.transform);
			frame.LeftButton = Button<Button>("LeftButton", frame.transform);
			frame.RightButton = Button<Button>("RightButton", frame.transform);
			frame.InfoButton = Button<Button>("InfoButton", frame.transform);
			frame.BehindInfoButton = Make<Image>("BehindInfoButton", frame.transform);
			frame.InfoButtonRiseUpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			// The frame gets one FrameSprites entry with default values.
			frame.Frames = new[] { new WorkshopSelectionFrame.FrameSprites() };

			var wheeler = Make<WorkshopSelectionWheeler>("Wheel", canvas);
			wheeler.OnlyMods = true;
			// The wheel arrays are indexed by slot and must all have five entries to match
			// Elements. MiddleIndex 2 picks the centre slot: width 120 at x = 0 in white. Its
			// neighbours are 80 wide at ±160 and the outer slots 60 wide at ±300, all in gray.
			wheeler.MiddleIndex = 2;
			wheeler.Widths = new[] { 60f, 80f, 120f, 80f, 60f };
			wheeler.Positions = new[] { -300f, -160f, 0f, 160f, 300f };
			wheeler.Colors = new[] { Color.gray, Color.gray, Color.white, Color.gray, Color.gray };
			wheeler.Elements = new WorkshopSelectionElement[5];
			for (int i = 0; i < 5; i++)
			{
				// Each slot carries its own Canvas, animator and selection element on one object.
				var go = Scenes.Make("Slot" + i, wheeler.transform, typeof(Canvas), typeof(OSGentelmanAnimator), typeof(WorkshopSelectionElement));
				var element = go.GetComponent<WorkshopSelectionElement>();
				Make<Text>("Label", go.transform);
				element.GentelmanImage = Make<Image>("Gentleman", go.transform);
				element.GentelmanAnimator = go.GetComponent<OSGentelmanAnimator>();
				// The slot's animator draws into that slot's own gentleman image.
				element.GentelmanAnimator.Target = element.GentelmanImage;
				Scenes.Make("Button", go.transform, typeof(Image), typeof(WorkshopSelectionButton));
				element.InfoButtonContainer = Scenes.Make("Info", go.transform);
				// The info button sits inside the Info container, so showing or hiding the
				// container carries the button with it.
				element.InfoButton = Button<Button>("InfoButton", element.InfoButtonContainer.transform);
				element.CustomModStateContainer = Scenes.Make("ModState", go.transform);
				// The custom, Steam and visibility icons are children of ModState, while the
				// locked icon is a direct child of the slot.
				element.CustomModIconImage = Make<Image>("Custom", element.CustomModStateContainer.transform);
				element.SteamModIconImage = Make<Image>("Steam", element.CustomModStateContainer.transform);
				element.ModStateIconImage = Make<Image>("Visibility", element.CustomModStateContainer.transform);
				element.ModLockedIconImage = Make<Image>("Locked", go.transform);
				element.UnlockedFrame = Scenes.Make("Unlocked", go.transform).GetComponent<RectTransform>();
				element.TournamentFinishedIcon = Make<Image>("Tournament", go.transform);
				wheeler.Elements[i] = element;
			}
			// The selection controller lives on the canvas object itself.
			var controller = canvas.gameObject.AddComponent<WorkshopSelectionController>();
			controller.MyMenuLayout = Layout(canvas);
			controller.LeftPortrait = Portrait("LeftPortrait", canvas, out controller.LeftPortraitImage, out controller.LeftPortraitName);
			controller.RightPortrait = Portrait("RightPortrait", canvas, out controller.RightPortraitImage, out controller.RightPortraitName);
			controller.Info = Make<WorkshopSelectionInfo>("Info", canvas);
			controller.Info.Label = Make<Text>("Label", controller.Info.transform);
			controller.Info.InfoText = Make<Text>("Text", controller.Info.transform);
			controller.Info.Vulnerabilities = Scenes.Make("Vulnerabilities", controller.Info.transform).GetComponent<RectTransform>();
			controller.Info.VulnerabilitiesText = Make<Text>("Text", controller.Info.Vulnerabilities);
			controller.SelectionBottomButtonLeft = Scenes.Make("Left", canvas).GetComponent<RectTransform>();
			// The bottom buttons are made under the Left and Right containers that the controller
			// holds; only Back gets a localization term, and Action's label term is empty.
			Button<SelectionBottomButton>("Back", controller.SelectionBottomButtonLeft, "MainMenu/BACK");
			controller.SelectionBottomButtonRight = Scenes.Make("Right", canvas).GetComponent<RectTransform>();
			Button<SelectionBottomButton>("Action", controller.SelectionBottomButtonRight);
			controller.UnsubscribeConfirmBox = Box("UnsubscribeConfirmBox", canvas, "Unsubscribe from this mod?");
			// The offline box is built without a No button, so it offers only Yes.
			controller.UnsubscribeDisconnectedConfirmBox = Box("DisconnectedConfirmBox", canvas, "Steam is offline: the mod cannot be unsubscribed now.", false);
			controller.IconsDescConfirmBox = Box("IconsDescConfirmBox", canvas, "The icons tell where a mod comes from and whether it is shown in the game.");
		}

		/// <summary>"workshop_editor": the fields of a character mod, its portraits and preview, and the publishing panels.</summary>
		public static void Editor()
		{
			var canvas = Canvas();
			// CanvasController and WorkshopEditorController share the canvas object. The notify
			// image made below is assigned to both.
			var notify = canvas.gameObject.AddComponent<CanvasController>();
			var editor = canvas.gameObject.AddComponent<WorkshopEditorController>();
			editor.Label = MenuScene.Label("Label", canvas, "");
			editor.LeftPortrait = Portrait("LeftPortrait", canvas, out editor.LeftPortraitImage, out editor.LeftPortraitName);
			editor.RightPortrait = Portrait("RightPortrait", canvas, out editor.RightPortraitImage, out editor.RightPortraitName);
			editor.ModIDInputField = Field("ModID", canvas);
			editor.ModIDWarningText = Make<Text>("ModIDWarning", canvas);
			editor.ModActiveToggle = Make<Toggle>("Active", canvas);
			// The mod starts marked active.
			editor.ModActiveToggle.isOn = true;
			editor.ModedCharacterDropDown = Make<Dropdown>("Character", canvas);
			// The caption text is the Text in which the dropdown shows its selected option.
			editor.ModedCharacterDropDown.captionText = Make<Text>("Text", editor.ModedCharacterDropDown.transform);
			editor.OverrideButtonsContainer = Scenes.Make("Overrides", canvas).GetComponent<RectTransform>();
			editor.DefaultSkinButton = Button<Button>("DefaultSkin", editor.OverrideButtonsContainer, "Default Skin");
			editor.OverrideSkinButton = Button<Button>("Skin", editor.OverrideButtonsContainer, "Custom Skin");
			editor.DefaultVoiceButton = Button<Button>("DefaultVoice", editor.OverrideButtonsContainer, "Default Voice");
			editor.OverrideVoiceButton = Button<Button>("Voice", editor.OverrideButtonsContainer, "Custom Voice");
			// Image, animator and animation frame share one object. The animator targets that
			// Image, and the same object's RectTransform is stored as AnimationsFrameTransform.
			editor.MyWorkshopAnimationFrame = Scenes.Make("Animation", canvas, typeof(Image), typeof(OSGentelmanAnimator), typeof(WorkshopAnimationFrame)).GetComponent<WorkshopAnimationFrame>();
			editor.MyWorkshopAnimationFrame.GentelmanAnimator = editor.MyWorkshopAnimationFrame.GetComponent<OSGentelmanAnimator>();
			editor.MyWorkshopAnimationFrame.GentelmanAnimator.Target = editor.MyWorkshopAnimationFrame.GetComponent<Image>();
			editor.AnimationsFrameTransform = editor.MyWorkshopAnimationFrame.GetComponent<RectTransform>();
			editor.InfoTransform = Scenes.Make("Info", canvas).GetComponent<RectTransform>();
			editor.NameInputField = Field("Name", editor.InfoTransform);
			editor.BiographyInputField = Field("Bio", editor.InfoTransform);
			editor.WeaknessInputField = Field("Weakness", editor.InfoTransform);
			editor.BackButton = Button<SimpleButton>("Back", canvas, "MainMenu/BACK");
			editor.PublishButton = Button<SimpleButton>("Publish", canvas, "Publish");
			editor.DeleteButton = Button<SimpleButton>("Delete", canvas, "Delete");
			editor.SaveButton = Button<SimpleButton>("Save", canvas, "Save");
			editor.ElementFrameNotify = Make<Image>("Notify", canvas);
			// The notify image starts hidden; the same instance is given to CanvasController on
			// the next line.
			editor.ElementFrameNotify.gameObject.SetActive(false);
			notify.ElementFrameNotify = editor.ElementFrameNotify;
			editor.PublishConfirmBox = Box("PublishConfirmBox", canvas, "Publish this mod to the Steam Workshop?");
			// The agreement box is built with an empty info text.
			editor.AgreementConfirmBox = Box("AgreementConfirmBox", canvas, "");
			editor.DeleteConfirmBox = Box("DeleteConfirmBox", canvas, "Delete this mod?");
			editor.ExitWithoutSaveConfirmBox = Box("ExitConfirmBox", canvas, "Leave without saving?");
			editor.SaveConfirmBox = Box("SaveConfirmBox", canvas, "Save this mod?");
			editor.PreviewImageConfirmBox = Box("PreviewImageConfirmBox", canvas, "The preview must be a PNG of at most 500 KB and 800 x 800 pixels. Pick another?");

			// Unlike the confirm boxes and the panels below, the result box is not deactivated
			// here.
			editor.ResultInfoBox = Make<InfoBox>("ResultInfoBox", canvas);
			editor.ResultInfoBox._Text = Make<Text>("Text", editor.ResultInfoBox.transform);
			editor.ResultInfoBox.OKButton = Button<Button>("OK", editor.ResultInfoBox.transform, "OK");

			// The copying panel shows a title, a file name, a byte count and a Scrollbar used as
			// its progress bar. It is hidden before the editor gets it.
			var copying = Make<ProgressPanel>("CopyingPanel", canvas);
			copying.TitleText = Make<Text>("Title", copying.transform);
			copying.FileNameText = Make<Text>("File", copying.transform);
			copying.BytesText = Make<Text>("Bytes", copying.transform);
			copying.ProgressBar = Make<Scrollbar>("Bar", copying.transform);
			copying.CloseButton = Button<Button>("Close", copying.transform, "Close");
			copying.gameObject.SetActive(false);
			editor.CopyingProgressPanel = copying;

			// The Steam submit progress panel has a stage label, a byte label, a percent text and
			// a bar. It also starts hidden.
			var progress = Make<SteamWorkshopProgressPanel>("ProgressPanel", canvas);
			progress.LeftLabelText = Make<Text>("Stage", progress.transform);
			progress.RightLabelText = Make<Text>("Bytes", progress.transform);
			progress.ProgressText = Make<Text>("Percent", progress.transform);
			progress.ProgressBar = Make<Scrollbar>("Bar", progress.transform);
			progress.CloseButton = Button<Button>("Close", progress.transform, "Close");
			progress.gameObject.SetActive(false);
			editor.SubmitProgressPanel = progress;

			var submit = Make<SteamWorkshopSubmitPanel>("SubmitPanel", canvas);
			submit.ContentIDText = Make<Text>("ContentID", submit.transform);
			submit.ItemTypeText = Make<Text>("Type", submit.transform);
			submit.ItemTagsText = Make<Text>("Tags", submit.transform);
			submit.ItemVisibilityDropDown = Make<Dropdown>("Visibility", submit.transform);
			submit.ItemVisibilityDropDown.captionText = Make<Text>("Text", submit.ItemVisibilityDropDown.transform);
			submit.ItemTitleInputField = Field("Title", submit.transform);
			// The description and update-notes boxes each wrap an input field made as their
			// "Field" child.
			submit.ItemDescriptionEditBox = Make<EditBox>("Description", submit.transform);
			submit.ItemDescriptionEditBox.MyInputField = Field("Field", submit.ItemDescriptionEditBox.transform);
			submit.ItemUpdateChangesEditBox = Make<EditBox>("UpdateNotes", submit.transform);
			submit.ItemUpdateChangesEditBox.MyInputField = Field("Field", submit.ItemUpdateChangesEditBox.transform);
			submit.PreviewImage = Make<Image>("Preview", submit.transform);
			submit.DefaultPreviewSprite = new Sprite { name = "DefaultPreview" };
			submit.SetPreviewImageButton = Button<SimpleButton>("SetPreview", submit.transform, "Preview Image");
			submit.DefaultPreviewImageButton = Button<SimpleButton>("DefaultPreview", submit.transform, "Default Preview");
			submit.LegalAgreementButton = Button<MenuButton>("LegalAgreement", submit.transform, "SteamWorkshop/LEGAL_AGREEMENT");
			submit.CancelButton = Button<MenuButton>("Cancel", submit.transform, "Cancel");
			submit.CloseButton = Button<MenuButton>("Close", submit.transform, "Close");
			submit.SaveButton = Button<MenuButton>("Save", submit.transform, "Save");
			submit.SubmitButton = Button<MenuButton>("Submit", submit.transform, "SteamWorkshop/SUBMIT_PANEL_SUBMIT");
			// The submit panel, like the two progress panels, is deactivated before it is assigned
			// to the editor.
			submit.gameObject.SetActive(false);
			editor.SubmitPanel = submit;
		}
	}
}
