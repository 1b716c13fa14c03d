/*
 * Builds the grammar test scene: settings, an event system and the shared managers, then a canvas
 * root whose TestGrammarController gets its three Text fields, two buttons wired to its Reset and
 * CalculatePoints, and the atom picker. Container is also called by StageScene.ControllerPrefab,
 * so both places get the same six-group picker. ButtonPrefab builds one atom button, sized 40
 * units high for the stacked groups.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The grammar test scene ("testgrammar") and its atom button prefab.</summary>
	public static class GrammarScene
	{
		public static void Build()
		{
			new GameObject("GameSettings", typeof(GameSettings));
			new GameObject("EventSystem", typeof(EventSystem));
			// Managers returns at once if a SoundManager already exists, so this scene can be
			// loaded first or after others.
			MenuScene.Managers();
			var root = Scenes.Make("TestGrammar", null, typeof(Canvas), typeof(TestGrammarController));
			var controller = root.GetComponent<TestGrammarController>();
			controller.Messages = Scenes.Make("Messages", root.transform, typeof(Text)).GetComponent<Text>();
			controller.Sentence = Scenes.Make("Sentence", root.transform, typeof(Text)).GetComponent<Text>();
			controller.Points = Scenes.Make("Points", root.transform, typeof(Text)).GetComponent<Text>();
			Scenes.Make("Reset", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(controller.Reset);
			Scenes.Make("CalculatePoints", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(controller.CalculatePoints);

			// The picker sits under the canvas root, so Player.Find can reach its buttons.
			controller._TestGrammarAtomsContainer = Container(root.transform);
		}

		/// <summary>The atom picker: a group of buttons for each atom type.</summary>
		public static TestGrammarAtomsContainer Container(Transform parent)
		{
			var atoms = Scenes.Make("Atoms", parent, typeof(TestGrammarAtomsContainer)).GetComponent<TestGrammarAtomsContainer>();
			// The button prefab is looked up by name when the scene is built, not when atoms are
			// added.
			atoms.TestGrammarButtonPrefab = Resources.Load<TestGrammarButton>("TestGrammarButton");
			// Each atom type gets its own group; its background Image comes back through the out
			// parameter, so the six calls fill six group and background field pairs.
			atoms.objects = Group("Objects", atoms, out atoms.objectsBackground);
			atoms.predicates = Group("Predicates", atoms, out atoms.predicatesBackground);
			atoms.verbphrases = Group("Verbphrases", atoms, out atoms.verbphrasesBackground);
			atoms.connectors = Group("Connectors", atoms, out atoms.connectorsBackground);
			atoms.finishers = Group("Finishers", atoms, out atoms.finishersBackground);
			atoms.comebacks = Group("Comebacks", atoms, out atoms.comebacksBackground);
			return atoms;
		}

		static VerticalLayoutGroup Group(string name, Component container, out Image background)
		{
			// Image and layout sit on one object, so the background covers the stacked buttons.
			var group = Scenes.Make(name, container.transform, typeof(Image), typeof(VerticalLayoutGroup));
			background = group.GetComponent<Image>();
			return group.GetComponent<VerticalLayoutGroup>();
		}

		/// <summary>One atom's button: its label in a Text child, its click to OnClicked.</summary>
		public static Object ButtonPrefab()
		{
			var go = Scenes.Make("TestGrammarButton", null, typeof(Image), typeof(Button), typeof(LayoutElement), typeof(TestGrammarButton));
			go.GetComponent<LayoutElement>().preferredHeight = 40f;
			var button = go.GetComponent<TestGrammarButton>();
			// The label is a child Text, separate from the button's own Image.
			button.Text = Scenes.Make("Text", go.transform, typeof(Text)).GetComponent<Text>();
			go.GetComponent<Button>().onClick.AddListener(button.OnClicked);
			return go;
		}
	}
}
