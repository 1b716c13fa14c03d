/*
 * Builds every stage scene and the prefabs a stage's SceneController loads. RegisterAll registers
 * one scene builder per SceneList row, keyed by the row's Unity scene name, plus three prefab
 * factories. Duel sets the GameSettings a selection screen would set and loads the row's scene,
 * whose builder then makes the managers, the camera, the gentleman positions and an InGameUI
 * canvas holding both sides' cards, logs, HP bars and speech bubbles, the ten-button cloud, timer,
 * sentence area, pause menu and the SceneController with its prefab references. ControllerPrefab
 * gives a game controller HP for two players and a hidden grammar picker.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>A stage scene (one per SceneList row) and the prefabs that its SceneController instantiates.</summary>
	public static class StageScene
	{
		public static void RegisterAll()
		{
			foreach (var sceneName in Google2u.SceneList.Instance.rowNames)
				Engine.RegisterScene(Google2u.SceneList.Instance.GetRow(sceneName)._UnitySceneName, () => Build(sceneName));
			Engine.RegisterPrefab("GentelmanController", GentelmanPrefab);
			Engine.RegisterPrefab("PointsInflicted", PointsPrefab);
			// A lambda adapts ControllerPrefab, which takes the controller type, to the factory
			// form.
			Engine.RegisterPrefab("MultiLocalGameController", () => ControllerPrefab(typeof(MultiLocalGameController)));
		}

		/// <summary>The host's stand-in for the selection screen: the choice through GameSettings' setters, then the stage.</summary>
		public static string Duel(string[] args)
		{
			// "duel story NAME" takes two words and goes to the story path; every other form needs
			// exactly four.
			if (args.Length == 2 && args[0] == "story") return SingleModeScenes.Story(args[1]);
			if (args.Length != 4 || (args[0] != "local" && args[0] != "single")) return "usage: duel local|single STAGE GENTLEMAN_ONE GENTLEMAN_TWO, or duel story GENTLEMAN_ONE\n";
			var row = Google2u.SceneList.Instance.GetRow(args[1]);
			if (row == null) return "no stage " + args[1] + "\n";
			// "local" gives LOCAL_MULTIPLAYER and "single" SINGLE_PLAYER; INSTANT is set either
			// way.
			GameSettings.Instance.GameType = args[0] == "local" ? GameSettings.EGameType.LOCAL_MULTIPLAYER : GameSettings.EGameType.SINGLE_PLAYER;
			GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
			GameSettings.Instance.SetGentelmanOneId(args[2]);
			GameSettings.Instance.SetGentelmanTwoId(args[3]);
			// Both ids are read back; if either is empty, the scene id is left unchanged and no
			// scene loads.
			if (GameSettings.Instance.GetGentelmanOneId(true).Length == 0 || GameSettings.Instance.GetGentelmanTwoId(true).Length == 0)
				return "no such gentleman\n";
			// SceneId keeps the row name, while the load uses the row's Unity scene name.
			GameSettings.Instance.SceneId = args[1];
			GameSettings.Instance.LoadScene(row._UnitySceneName, true);
			return "";
		}

		static GameObject Make(string name, Transform parent, params Type[] components) { return Scenes.Make(name, parent, components); }

		static T MakeButton<T>(string name, Transform parent, string text) where T : Button
		{
			var button = Make(name, parent, typeof(Image), typeof(T)).GetComponent<T>();
			Scenes.Text("Label", button.transform, text);
			return button;
		}

		static void Build(string sceneName)
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraController));
			new GameObject("teaLeftGFX");
			new GameObject("teaRightGFX");
			// The gentlemen stand 200 units either side of the origin.
			new GameObject("LeftGentelmanPosition").transform.position = new Vector3(-200, 0, 0);
			new GameObject("RightGentelmanPosition").transform.position = new Vector3(200, 0, 0);

			var ui = Make("InGameUI", null, typeof(Canvas)).transform;
			Make("FocusButton", ui, typeof(Image), typeof(FocusButton));
			// Side looks this object up by name, so it must exist before the Side calls below.
			Make("SpeechBubbles", ui);
			foreach (var side in new[] { "Left", "Right" }) Side(ui, side);

			var cloud = Make("Cloud", ui, typeof(Cloud)).GetComponent<Cloud>();
			cloud.CloudButtons = new AtomButton[10];
			for (int i = 0; i < cloud.CloudButtons.Length; i++)
			{
				// A for loop shares i across iterations, so without this copy every listener would
				// see the final value 10.
				int index = i;
				// Objects are named Atom1 to Atom10 for indexes 0 to 9.
				cloud.CloudButtons[i] = AtomButton<AtomButton>("Atom" + (i + 1), cloud.transform);
				cloud.CloudButtons[i].onClick.AddListener(() => cloud.OnCloudButton(index));
			}

			Make("Timer", ui, typeof(Timer));
			var middle = Make("Middle", ui, typeof(SentenceUIController)).GetComponent<SentenceUIController>();
			middle.MiddleText = Scenes.Text("Text", middle.transform);
			Make("Hints", ui, typeof(HintsController));
			TwitchPanel.Build(ui);

			var canvas = Make("Canvas", ui, typeof(CanvasController)).GetComponent<CanvasController>();
			canvas.Pause = MakeButton<Button>("Pause", canvas.transform, "Pause");
			canvas.Pause.onClick.AddListener(canvas.OnPause);
			var menu = Make("PauseMenu", canvas.transform);
			MakeButton<Button>("Resume", menu.transform, "Resume").onClick.AddListener(canvas.OnResume);
			MakeButton<Button>("MainMenu", menu.transform, "Main Menu").onClick.AddListener(canvas.OnMainMenu);
			// The pause menu starts hidden; Pause, Resume and MainMenu call the CanvasController.
			menu.SetActive(false);
			canvas.Menu = menu.GetComponent<RectTransform>();

			var controllerObject = new GameObject("SceneController", typeof(AudioSource), typeof(SceneController));
			var scene = controllerObject.GetComponent<SceneController>();
			scene.SceneName = sceneName;
			// MainCamera gets the camera's GameObject, not its Camera component.
			scene.MainCamera = camera;
			// Two empty player slots.
			scene.Players = new PersonController[2];
			var fail = Make("Fail", ui, typeof(Fail));
			Scenes.Text("Text", fail.transform, "FAIL");
			fail.SetActive(false);
			// Fail and Intro start hidden; Outro stays active.
			scene.Fail = fail.GetComponent<Fail>();
			var intro = Make("Intro", ui, typeof(Intro));
			intro.SetActive(false);
			scene.Intro = intro.GetComponent<Intro>();
			scene.Outro = Make("Outro", ui, typeof(Outro)).GetComponent<Outro>();
			scene.Indicators = new[] { Make("Indicator", ui, typeof(Indicator)).GetComponent<Indicator>() };
			// The first three names match the factories registered in RegisterAll.
			scene.PointsPrefab = Resources.Load<PointsInflicted>("PointsInflicted");
			scene.GentelmanControllerPrefab = Resources.Load<PersonController>("GentelmanController");
			scene.MultiLocalGameControllerPrefab = Resources.Load<MultiLocalGameController>("MultiLocalGameController");
			scene.MultiMasterGameControllerPrefab = Resources.Load<MultiMasterGameController>("MultiMasterGameController");
			scene.MutliSlaveGameControllerPrefab = Resources.Load<MultiSlaveGameController>("MultiSlaveGameController");
			scene.SinglePlayerGameControllerPrefab = Resources.Load<SinglePlayerGameController>("SinglePlayerGameController");
			scene.TutorialGameControllerPrefab = Resources.Load<TutorialGameController>("TutorialGameController");
			// Only the tutorial scene gets a Tutorial; other stages leave the field unset.
			if (sceneName == GameSettings.Instance.TutorialSceneId) scene.Tutorial = SingleModeScenes.Tutorial(ui);
		}

		static T AtomButton<T>(string name, Transform parent) where T : AtomButton
		{
			// Every atom button also carries an AtomHolder on the same object.
			var button = Make(name, parent, typeof(Image), typeof(AtomHolder), typeof(T)).GetComponent<T>();
			button.Label = Scenes.Text("Label", button.transform);
			return button;
		}

		/// <summary>One gentleman's side: cards, log, HP bar, speech bubble and side notices.</summary>
		static void Side(Transform ui, string side)
		{
			var cards = Make(side + "Cards", ui, typeof(CardsUI)).GetComponent<CardsUI>();
			var handAndTea = Make("HandAndTea", cards.transform);
			var hand = Make("Hand", handAndTea.transform);
			// Hand buttons are not kept in any field; they are reached as children of Hand.
			AtomButton<HandButton>("Button1", hand.transform);
			AtomButton<HandButton>("Button2", hand.transform);
			MakeButton<GentelmanButton>("Tea", handAndTea.transform, "Tea");
			var comeback = Make("ComebackPanel", cards.transform, typeof(ComebackPanel)).GetComponent<ComebackPanel>();
			comeback.MainButton = MakeButton<Button>("Comeback", comeback.transform, "Comeback");
			cards.Pass = MakeButton<GentelmanButton>("Pass", cards.transform, "Pass").gameObject;

			var log = Make(side + "LogPanel", ui, typeof(LogPanel)).GetComponent<LogPanel>();
			var scroll = Make("ScrollView", log.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
			log.MainScrollRect = scroll;
			scroll.viewport = Make("Viewport", scroll.transform).GetComponent<RectTransform>();
			scroll.content = Make("Content", scroll.viewport).GetComponent<RectTransform>();
			// Both rows are built inside the log's content and given to the log as source objects.
			log.PhraseContainerSourceObject = Row("Phrase", scroll.content);
			log.SentenceContainerSourceObject = Row("Sentence", scroll.content);

			var bar = Make("HPBar" + side, ui).transform;
			var barCanvas = Make("HPBarCanvas", bar, typeof(CanvasGroup)).transform;
			// Only the base bar gets a size, 300 by 20.
			Make("HPBarBase", barCanvas, typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(300, 20);
			Make("HPBarBonus", barCanvas, typeof(Image));
			Make("HPBarFix", barCanvas, typeof(Image));
			Make("HPBarBonusFix", barCanvas, typeof(Image));
			Make("Marker", bar);
			var name = Make("NameInputField", bar, typeof(Image), typeof(InputField)).GetComponent<InputField>();
			name.textComponent = Scenes.Text("Text", name.transform);
			name.readOnly = true;

			var bubble = Make(side, ui.Find("SpeechBubbles"), typeof(SentenceUI));
			// Left maps to player 0 and Right to 1.
			bubble.GetComponent<SentenceUI>().PlayerIndex = side == "Left" ? 0 : 1;
			bubble.GetComponent<SentenceUI>().SentenceText = Scenes.Text("Text", bubble.transform);
			Make("Notifier", bubble.transform);

			var notifiers = Make(side + "SideNotifiers", ui, typeof(SideNotifierUIController)).GetComponent<SideNotifierUIController>();
			notifiers.Waiting = Scenes.Text("Waiting", notifiers.transform, "Waiting...").gameObject;
			// The waiting notice starts hidden.
			notifiers.Waiting.SetActive(false);
		}

		/// <summary>A log row: its text and points.</summary>
		static GameObject Row(string name, Transform parent)
		{
			var row = Make(name, parent, typeof(HorizontalLayoutGroup), typeof(PhraseContainer));
			var phrase = row.GetComponent<PhraseContainer>();
			phrase.MainText = Scenes.Text("Text", row.transform);
			phrase.PointsText = Scenes.Text("Points", row.transform);
			Make("Outline", row.transform, typeof(Outline));
			return row;
		}

		static UnityEngine.Object GentelmanPrefab()
		{
			var go = Make("Gentelman", null, typeof(Image), typeof(OSGentelmanAnimator), typeof(PersonController));
			var person = go.GetComponent<PersonController>();
			person.GentelmanAnimator = go.GetComponent<OSGentelmanAnimator>();
			person.GentelmanImage = go.GetComponent<Image>();
			return go;
		}

		static UnityEngine.Object PointsPrefab()
		{
			var go = Make("PointsInflicted", null, typeof(Canvas), typeof(PointsInflicted));
			go.GetComponent<PointsInflicted>().PointsText = Scenes.Text("Text", go.transform);
			return go;
		}

		/// <summary>A game controller with its debug atom picker (inactive) under it.</summary>
		public static UnityEngine.Object ControllerPrefab(Type type)
		{
			// The object is named after the type, e.g. "MultiLocalGameController", the same name
			// it is registered under.
			var go = Make(type.Name, null, type, typeof(Canvas));
			// The cast needs a type deriving from GameBaseController; otherwise it throws
			// InvalidCastException.
			var controller = (GameBaseController)go.GetComponent(type);
			// One HP entry per player, both starting at 0.
			controller.PlayerHP = new float[2];
			controller._TestGrammarAtomsContainer = GrammarScene.Container(go.transform);
			// The picker exists on every controller but starts hidden.
			controller._TestGrammarAtomsContainer.gameObject.SetActive(false);
			return go;
		}
	}
}
