/*
 * Checks the grammar and scoring rules directly on the AtomManager of the grammar test scene. The
 * rules covered are which atom types may follow a chain, plural agreement, failures and forced
 * passes, scores doubled by a vulnerability or a combo, and comeback use. Play opens the scene
 * afresh, can set the insulted gentleman, and feeds a space-separated chain of atom IDs for
 * gentleman 0, asserting that none of them fails.
 */
using System.Linq;
using Xunit;
using Result = AtomManager.AtomChoiceResult;
using Strength = Atom.ComebackStrengthType;

namespace Game.Tests
{
	/// <summary>The rules the duels rest on, on the grammar test scene's atoms.</summary>
	public class RulesTests
	{
		static AtomManager Play(string chain, string insulted = "")
		{
			GrammarTests.Open();
			// An empty name leaves the second gentleman as the scene set him.
			if (insulted.Length > 0) GameSettings.Instance.SetGentelmanTwoId(insulted);
			var m = AtomManager.Instance;
			// Empty pieces are skipped, so an empty chain plays nothing and extra spaces do no
			// harm.
			foreach (var id in chain.Split(' ').Where(id => id.Length > 0))
				Assert.NotEqual(Result.FAIL, m.OnAtomChoosing(m.Atoms[id], 0, false, true));
			return m;
		}

		[Theory]
		[InlineData("", "OBJECT, BECAUSE_CONNECTOR")]
		[InlineData("C_BECAUSE", "OBJECT")]
		[InlineData("O_GOAT", "VERBPHRASE, PREDICATE")]
		[InlineData("O_GOAT V_SMELLS", "OBJECT")]
		[InlineData("O_GOAT P_IS", "OBJECT")]
		[InlineData("O_GOAT P_IS O_SOUP", "AND_CONNECTOR, BECAUSE_CONNECTOR, BUT_CONNECTOR, FINISHER")]
		[InlineData("O_GOAT P_IS O_SOUP C_BUT", "OBJECT")]
		[InlineData("C_BECAUSE O_GOAT P_IS O_SOUP C_AND O_BOAT", "VERBPHRASE, PREDICATE")]
		[InlineData("O_GOAT P_IS O_SOUP F_SUNDAYS", "")]
		public void EachAtomTypeTakesItsFollowers(string chain, string next)
		{
			// The next types come as one comma-separated string. After a finisher it is empty,
			// since nothing may follow.
			Assert.Equal(next, Play(chain).GetNextAtomValidAsString(0));
		}

		[Fact]
		public void APluralSubjectTakesPluralTextsUntilTheNextSubject()
		{
			var m = Play("O_COUSINS P_IS O_GOAT C_AND O_GRANDFATHER P_IS O_SOUP C_BUT O_COUSINS V_FLED O_BOAT");
			Assert.Equal("your cousins are a damp goat and your grandfather is a bowl of cold soup but your cousins once fled from your leaky boat", m.CurrentSentences[0].String);
			// The flag is read per chain position: false at 0 on the subject itself, true at 1
			// after your cousins, false at 5 after your grandfather, and true again at 9.
			Assert.Equal(new[] { false, true, false, true }, new[] { 0, 1, 5, 9 }.Select(i => m.ShouldNextEnderBePlural(0, i)));
			Assert.True(m.ShouldNextEnderBePlural(0));
		}

		[Fact]
		public void AnAtomThatMayNotFollowFailsTheSentenceAndNothingAfterAnEnderForcesAPass()
		{
			var m = Play("O_GOAT P_IS");
			// A rejected atom leaves the sentence open: O_SOUP is still accepted after it, but the
			// sentence then scores 0.
			Assert.Equal(Result.FAIL, m.OnAtomChoosing(m.Atoms["X_ER"], 0));
			Assert.Equal(Result.OK, m.OnAtomChoosing(m.Atoms["O_SOUP"], 0));
			Assert.Equal(Result.FAIL, m.OnAtomChoosing(m.Atoms["P_IS"], 0));
			Assert.Equal("a damp goat is a bowl of cold soup", m.CurrentSentences[0].String);
			Assert.Equal(0f, m.ComputeCurrentRoundScoreForPlayer(0));
			Assert.Equal(Result.FORCED_PASS, m.OnAtomChoosing(m.Atoms["F_SUNDAYS"], 0));

			m = Play("O_GOAT");
			// Ending the turn leaves no valid next type for that gentleman.
			m.OnTurnEnd(0, true);
			Assert.Empty(m.GetValidNextAtomTypes(0));
		}

		[Theory]
		[InlineData("", "O_BOAT P_IS O_GOAT", 19)]
		[InlineData("Captain", "O_BOAT P_IS O_GOAT", 38)]
		[InlineData("", "O_BOAT P_IS O_GOAT F_FOG", 50)]
		[InlineData("Captain", "O_BOAT P_IS O_GOAT F_FOG", 100)]
		[InlineData("", "O_BOAT P_IS O_GOAT C_AND O_GRANDFATHER P_IS O_GOAT F_FOG", 46)]
		[InlineData("Baron", "O_BOAT P_IS O_GOAT C_AND O_GRANDFATHER P_IS O_GOAT F_FOG", 19 + 54)]
		public void APhraseScoresItsPointsDoubledByAVulnerabilityAndByACombo(string insulted, string chain, float score)
		{
			// The plain phrase scores 19 and doubles to 38 against the Captain. With F_FOG it
			// scores 50 and doubles to 100. The two-clause chain scores 46, or 19 + 54 against the
			// Baron.
			Assert.Equal(score, Play(chain, insulted).ComputeCurrentRoundScoreForPlayer(0));
		}

		[Fact]
		public void AComebackOfTheAskedStrengthAnswersTheOtherPlayerOnce()
		{
			var m = Play("");
			var comebacks = new[] { Strength.WEAK, Strength.MEDIUM, Strength.STRONG }.Select(s => m.GetComeback(0, s)).ToArray();
			Assert.Equal(new[] { "K_YAWN", "K_MIRROR", "K_PORTRAIT" }, comebacks.Select(a => a.ID));
			// A comeback is not valid as gentleman 0's next atom before the other gentleman has
			// played.
			Assert.False(m.IsNextAtomValid(0, comebacks[2]));

			m.OnAtomChoosing(m.Atoms["O_GOAT"], 1);
			// After the other gentleman's atom, the strong comeback gives a forced pass and scores
			// 24. It is then used up until ResetPlayerComebacks, while the weak one stays
			// available.
			Assert.Equal(Result.FORCED_PASS, m.OnAtomChoosing(comebacks[2], 0));
			Assert.Equal(24f, m.ComputeCurrentRoundScoreForPlayer(0));
			Assert.Null(m.GetComeback(0, Strength.STRONG));
			Assert.Same(comebacks[0], m.GetComeback(0, Strength.WEAK));
			m.ResetPlayerComebacks(0);
			Assert.Same(comebacks[2], m.GetComeback(0, Strength.STRONG));

			Assert.Equal(Result.FAIL, m.OnAtomChoosing(comebacks[1], 1));
		}
	}
}
