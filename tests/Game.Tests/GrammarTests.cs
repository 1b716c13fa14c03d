/*
 * Drives the grammar test scene through a Player. Each test opens the scene, clicks atom buttons
 * found by their label, and reads back the Messages, Sentence and Points texts and the colours of
 * the atom groups and connector buttons. A group's colour marks whether its atom type may come
 * next: green for valid and red for invalid. The Connectors group stays half-transparent white,
 * while its three buttons are coloured one by one. Screen strips the #N suffixes from the screen
 * dump so that paths of same-named clones can be matched as plain text. The voice-over test
 * captures standard error while the scene opens with logging on.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The jobs of the grammar test scene, driven by clicks.</summary>
	public class GrammarTests
	{
		/// <summary>
		/// Colours are compared exactly, so these values must match what the scene assigns to
		/// groups and buttons.
		/// </summary>
		static readonly Color Valid = Color.green, Invalid = Color.red, Neutral = new Color(1, 1, 1, 0.5f);

		/// <summary>
		/// Debug is switched before the Player starts, so logs written while the scene loads are
		/// kept or dropped. The one frame after loading puts the scene in place before the caller
		/// reads it.
		/// </summary>
		internal static Player Open(bool log = false)
		{
			Debug.Enabled = log;
			var p = new Player();
			p.Start();
			p.Run("scene testgrammar");
			p.Frames(1);
			return p;
		}

		static GameObject Button(string label)
		{
			// Takes the first scene object that carries a TestGrammarButton whose Text equals the
			// label. First throws when none matches, so a mistyped label fails the test.
			return Engine.SceneObjects().First(g => g.GetComponent<TestGrammarButton>() != null && g.GetComponent<TestGrammarButton>().Text.text == label);
		}

		static void Click(Player p, params string[] labels)
		{
			foreach (var label in labels)
			{
				// Each click is followed by one frame, so the scene's response shows before the
				// next click or assertion.
				PointerInput.Click(Button(label));
				p.Frames(1);
			}
		}

		/// <summary>The screen without the #N that tells same-named buttons apart.</summary>
		static string Screen(Player p) { return System.Text.RegularExpressions.Regex.Replace(p.Run("screen"), "#\\d+", ""); }

		/// <summary>
		/// Paths are absolute under the TestGrammar root. Group reads the Image colour of a whole
		/// atom-type group, and Colour reads that of a single button.
		/// </summary>
		static string Text(string name) { return GameObject.Find("/TestGrammar/" + name).GetComponent<Text>().text; }
		static Color Group(string name) { return GameObject.Find("/TestGrammar/Atoms/" + name).GetComponent<Image>().color; }
		static Color Colour(string label) { return Button(label).GetComponent<Image>().color; }

		/// <summary>
		/// The state of a freshly opened or reset scene: placeholder texts, only Objects valid with
		/// the because button, and the predicate button reading is.
		/// </summary>
		static void AssertStart(Player p)
		{
			Assert.Equal(new[] { "Messages", "Build a sentence", "Points" }, new[] { Text("Messages"), Text("Sentence"), Text("Points") });
			Assert.Equal(new[] { Valid, Invalid, Invalid, Neutral, Invalid, Invalid }, new[] { "Objects", "Predicates", "Verbphrases", "Connectors", "Finishers", "Comebacks" }.Select(Group));
			Assert.Equal(new[] { Valid, Invalid, Invalid }, new[] { "because", "and", "but" }.Select(Colour));
			Assert.Contains("/Predicates/TestGrammarButton(Clone)/Text: \"is\"", Screen(p));
		}

		[Fact]
		public void SceneOpensWithAButtonPerAtomGroupedByTypeColouredForASentenceStart()
		{
			var p = Open();
			var screen = Screen(p);
			// Indexed by the atom's Type cast to int, so the order follows that enum. The three
			// connector types share the Connectors group, and index 6 maps to an empty name.
			string[] groups = { "Objects", "Verbphrases", "Connectors", "Connectors", "Connectors", "Finishers", "", "Predicates" };
			// Only atoms given to the cloud that are not fail atoms get a button here. Comebacks
			// are checked separately under their own group.
			var atoms = AtomManager.Instance.Atoms.Values.Where(a => a.GiveToCloud && !a.IsFail()).ToList();
			foreach (var atom in atoms)
				Assert.Contains("/TestGrammar/Atoms/" + groups[(int)atom.Type] + "/TestGrammarButton(Clone)/Text: \"" + atom.Text + "\"", screen);
			foreach (var atom in AtomManager.Instance.Comebacks.Values.SelectMany(l => l.List))
				Assert.Contains("/TestGrammar/Atoms/Comebacks/TestGrammarButton(Clone)/Text: \"" + atom.Text + "\"", screen);
			// The number of screen lines that start with the button tag under the Atoms root must
			// come to atoms.Count + 4 + 3.
			Assert.Equal(atoms.Count + 4 + 3, screen.Split('\n').Count(l => l.StartsWith("[button] /TestGrammar/Atoms/")));
			Assert.DoesNotContain("a cracked teapot", screen);
			// No button may sit at the scene root; every clone must be parented under the
			// TestGrammar tree.
			Assert.DoesNotContain("[button] /TestGrammarButton(Clone)", screen);
			AssertStart(p);
		}

		[Fact]
		public void ClickingAValidChainBuildsTheSentenceReportsWhatFollowsAndSwitchesToPlural()
		{
			var p = Open();
			Click(p, "your cousins");
			Assert.Equal("your cousins", Text("Sentence"));
			// The message names the chosen atom's ID, the next valid atom types and whether the
			// next ender should be plural.
			Assert.Equal("Atom O_COUSINS chosen, next valid atom types: VERBPHRASE, PREDICATE | next plural: True", Text("Messages"));
			Assert.Equal(new[] { Invalid, Valid, Valid, Invalid }, new[] { "Objects", "Predicates", "Verbphrases", "Connectors" }.Select(Group));
			var screen = Screen(p);
			Assert.Contains("/Predicates/TestGrammarButton(Clone)/Text: \"are\"", screen);
			Assert.Contains("/Verbphrases/TestGrammarButton(Clone)/Text: \"smell of\"", screen);
			Assert.Contains("/Verbphrases/TestGrammarButton(Clone)/Text: \"once fled from\"", screen);

			Click(p, "smell of", "a damp goat");
			Assert.Equal("your cousins smell of a damp goat", Text("Sentence"));
			Assert.Equal("Atom O_GOAT chosen, next valid atom types: AND_CONNECTOR, BECAUSE_CONNECTOR, BUT_CONNECTOR, FINISHER | next plural: True", Text("Messages"));
			Assert.Equal(new[] { Invalid, Neutral, Valid }, new[] { "Objects", "Connectors", "Finishers" }.Select(Group));
			// After a complete clause all three connector buttons turn valid, while their group
			// keeps the Neutral colour.
			Assert.Equal(new[] { Valid, Valid, Valid }, new[] { "because", "and", "but" }.Select(Colour));
		}

		[Fact]
		public void AnAtomThatMayNotComeNextIsReportedAndLeavesTheSentence()
		{
			var p = Open();
			// A rejected atom changes only the message. The sentence keeps what it had, here the
			// placeholder text.
			Click(p, "is");
			Assert.Equal("Atom P_IS type PREDICATE is not valid", Text("Messages"));
			Assert.Equal("Build a sentence", Text("Sentence"));
			Click(p, "your grandfather", "and");
			Assert.Equal("Atom C_AND type AND_CONNECTOR is not valid", Text("Messages"));
			Assert.Equal("your grandfather", Text("Sentence"));
		}

		[Fact]
		public void CalculatePointsShowsTheScoreAndAVulnerabilityDoublesIt()
		{
			var p = Open();
			Click(p, "your leaky boat", "smells of", "a damp goat");
			// Points are computed only on the CalculatePoints click. The second click, made after
			// setting the Captain as the second gentleman, gives 42 where the first gave 21.
			p.Run("click /TestGrammar/CalculatePoints");
			Assert.Equal("21", Text("Points"));
			GameSettings.Instance.SetGentelmanTwoId("Captain");
			p.Run("click /TestGrammar/CalculatePoints");
			Assert.Equal("42", Text("Points"));
		}

		[Fact]
		public void ResetEmptiesTheSentenceAndRestoresTheStart()
		{
			var p = Open();
			Click(p, "your cousins", "are", "a damp goat");
			p.Run("click /TestGrammar/CalculatePoints");
			p.Run("click /TestGrammar/Reset");
			// Reset must bring back the full start state. A rejected is then leaves your
			// grandfather as the sentence's first atom.
			AssertStart(p);
			Click(p, "is", "your grandfather");
			Assert.Equal("your grandfather", Text("Sentence"));
		}

		[Fact]
		public void TheVoiceOverAuditLogsEachShownGentlemansMissingClips()
		{
			var err = new StringWriter();
			var console = Console.Error;
			Console.SetError(err);
			// Console.Error is restored in finally, so a failing Open does not leave later tests
			// writing into this buffer.
			try { Open(true); }
			finally { Console.SetError(console); }
			// Stripping the Error: prefixes lets the expected summaries be matched across several
			// log entries.
			var log = err.ToString().Replace("Error: ", "");
			// The Baron's check is followed directly by the Captain's, with only an empty Summary
			// line between them.
			Assert.Contains("Checking VO for baron (The Baron)...\nSummary:\nChecking VO for captain (The Captain)...", log);
			Assert.Contains("Summary:\ncaptain (The Captain) haven't ObjectClip O_GOAT (subject)\ncaptain (The Captain) haven't VerbphraseClip V_FLED (alternative)\n", log);
			Assert.Contains("Summary:\nduchess (The Duchess) haven't FinisherClip F_FOG (alternative)\n", log);
			Assert.Contains("professor (The Professor) haven't SpecialClip X_ER\n", log);
			Assert.DoesNotContain("O_ANCHOR", log);
			Assert.DoesNotContain("Checking VO for god", log);
		}
	}
}
