/*
 * Builds the main menu scene and the helpers that other scene builders reuse. Managers makes one
 * persistent object holding the sound, voice, input, animation, workshop, locking and
 * loading-screen components; every scene builder shown calls it, and its SoundManager check keeps
 * that object single. Camera, Label and MakeButton link a camera to a scene controller and make
 * localized texts and buttons. Build lays out the splash, the five main menu buttons with their
 * hands, the quit confirm box, the tutorial prompt and the fullscreen option, handing each part to
 * NewStartController or the menu panel.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "menu", and the managers that live across scenes.</summary>
	public static class MenuScene
	{
		/// <summary>How long the splash animation plays before it calls IniMainManu.Ini.</summary>
		public const float SplashLength = 2f;

		/// <summary>The managers kept across scenes, built once, as the first scene holds them.</summary>
		public static void Managers()
		{
			// SoundManager.Instance marks that the managers already exist; later scene loads
			// return here instead of building a second set.
			if (SoundManager.Instance) return;
			var managers = new GameObject("Managers", typeof(RectTransform));
			// Kept across scene loads, which is why the early return above is needed.
			Object.DontDestroyOnLoad(managers);
			var sound = managers.AddComponent<SoundManager>();
			// Three separate AudioSources on one object give menu, game and ambience audio each
			// their own source.
			sound.MenuSource = managers.AddComponent<AudioSource>();
			sound.GameSource = managers.AddComponent<AudioSource>();
			sound.AmbienceSource = managers.AddComponent<AudioSource>();
			managers.AddComponent<VOPlayer>();
			managers.AddComponent<OSInputController>();
			managers.AddComponent<OSAnimationManager>();
			managers.AddComponent<WorkshopController>();
			managers.AddComponent<ScreenLocker>();
			var loading = Scenes.Make("LoadingScreen", managers.transform);
			// The loading screen is a child of the kept object, so it survives scene loads too.
			loading.AddComponent<LoadingScreen>().CutMachine = Scenes.Make("CutMachine", loading.transform).GetComponent<RectTransform>();
		}

		/// <summary>The main camera with its CameraController pointed at the scene's controller.</summary>
		public static CameraController Camera(GameController controller)
		{
			// Camera and controller point at each other: CameraController.GameController and
			// controller.CameraController.
			var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraController));
			camera.GetComponent<CameraController>().GameController = controller;
			controller.CameraController = camera.GetComponent<CameraController>();
			return controller.CameraController;
		}

		public static Text Label(string name, Transform parent, string term)
		{
			var text = Scenes.Make(name, parent, typeof(Text)).GetComponent<Text>();
			// The text is made empty; the Localize component carries the term key, such as
			// "MainMenu/QUIT".
			text.gameObject.AddComponent<Localize>().mTerm = term;
			return text;
		}

		public static Button MakeButton(string name, Transform parent, string term, UnityEngine.Events.UnityAction onClick)
		{
			var button = Scenes.Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
			Label("Label", button.transform, term);
			button.onClick.AddListener(onClick);
			return button;
		}

		public static void Build()
		{
			Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			var start = new GameObject("NewStartController").AddComponent<NewStartController>();
			Camera(start);
			var canvas = Scenes.Make("Canvas", null, typeof(Canvas)).transform;

			var splash = Scenes.Make("Splash", canvas, typeof(IniMainManu));
			var animator = splash.AddComponent<Animator>();
			// The clip is SplashLength long and its single "Ini" event is at the same time, 2
			// seconds, so it fires at the clip's end; IniMainManu sits on the same object.
			animator.ClipLength = SplashLength;
			animator.Events.Add((SplashLength, "Ini"));
			start.SplashScreenAnimator = animator;
			start.SplashScreenBackground = Scenes.Make("Background", splash.transform, typeof(Image));

			var menu = Scenes.Make("Menu", canvas);
			var panel = menu.AddComponent<MainMenuButtonPanel>();
			// Both curves are linear, 0 at time 0 to 1 at time 1.
			panel.ButtonsGetUpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			panel.ShrinkingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			// names and terms are parallel arrays: index i pairs an object name with its label
			// term, so both must keep the same length and order.
			string[] names = { "SinglePlayer", "LocalMultiplayer", "OnlineMultiplayer", "Workshop", "Quit" };
			string[] terms = { "MainMenu/SINGLE_PLAYER", "MainMenu/LOCAL_MULTIPLAYER", "MainMenu/ONLINE_MULTIPLAYER", "MainMenu/WORKSHOP", "MainMenu/QUIT" };
			for (int i = 0; i < names.Length; i++)
			{
				var button = Scenes.Make(names[i], menu.transform, typeof(Image), typeof(MainMenuButton)).GetComponent<MainMenuButton>();
				// Buttons step down 50 units from y = 100: Quit (i = 4) sits at 100 - 200 = -100.
				button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100 - 50 * i);
				button.LabelText = Label("Label", button.transform, terms[i]);
				button.onClick.AddListener(button.OnClick);
				// Buttons is filled by index, not replaced, so it must already hold at least five
				// slots.
				panel.Buttons[i] = button;
			}
			var hands = Scenes.Make("Hands", menu.transform, typeof(CanvasGroup), typeof(MainMenuHands));
			hands.GetComponent<MainMenuHands>().MyCanvasGroup = hands.GetComponent<CanvasGroup>();
			panel.Hands = hands.GetComponent<MainMenuHands>();

			var confirm = Scenes.Make("ConfirmBox", canvas, typeof(ConfirmBox));
			var box = confirm.GetComponent<ConfirmBox>();
			box.InfoText = Label("Text", confirm.transform, "MainMenu/QUIT_CONFIRM");
			box.AcceptButton = MakeButton("Yes", confirm.transform, "MainMenu/YES", start.OnConfirm);
			box.DeclineButton = MakeButton("No", confirm.transform, "MainMenu/NO", start.OnNonConfirm);
			// Built, wired to start's confirm handlers, then hidden; the controller gets its
			// RectTransform.
			confirm.SetActive(false);
			start.ConfirmBox = confirm.GetComponent<RectTransform>();

			var prompt = Scenes.Make("TutorialPromptBox", canvas);
			Label("Text", prompt.transform, "MainMenu/TUTORIAL_PROMPT");
			MakeButton("Tutorial", prompt.transform, "MainMenu/TUTORIAL", start.OnTutorial);
			MakeButton("NoTutorial", prompt.transform, "MainMenu/NO_TUTORIAL", start.OnNonTutorial);
			// Hidden like the confirm box; only the RectTransform is handed over, its buttons call
			// start directly.
			prompt.SetActive(false);
			start.TutorialPromptBox = prompt.GetComponent<RectTransform>();

			var options = Scenes.Make("Options", canvas, typeof(FullscreenToggler));
			var toggler = options.GetComponent<FullscreenToggler>();
			var fullscreen = Scenes.Make("FullScreenButton", options.transform, typeof(Image), typeof(Button));
			// This label has no Localize term, unlike the others.
			Scenes.Make("Label", fullscreen.transform, typeof(Text));
			fullscreen.GetComponent<Button>().onClick.AddListener(toggler.OnToggleFullscreenButton);
			toggler.FullScreenButton = fullscreen;
		}
	}
}
