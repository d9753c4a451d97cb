/*
 * Checks in this process the rules the features depend on: word lists load as six-letter stages
 * whose answers are spelled from their tiles, stage data merges and filters, and the resume file
 * is written or removed. It also covers text lookup, card layout, stage-select paging and the
 * stage dialog's choices. Tests that switch to Japanese set English back, because the statics and
 * data folder are shared with the feature tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The rules the features rest on: word lists, saved data, texts, layout, paging and dialogs.</summary>
public class RuleTests
{
	[Fact]
	public void WordListsParseIntoSixLetterWordsWithAnswersSpelledFromTheirTiles()
	{
		Play.Launch();
		foreach (string lang in new[] { "ja", "en" }) {
			UserData.currentLang = lang;
			WordManager.InitList();
			for (int i = 0; i < WordManager.Count(); i++) {
				string word = WordManager.GetWord(i);
				List<string> answers = WordManager.GetAnswers(i);
				Assert.Equal(6, word.Length);
				Assert.Equal(i, WordManager.GetStage(word));
				Assert.Contains(word, answers);
				Assert.Equal(answers.Count, answers.Distinct().Count());
				foreach (string answer in answers) {
					List<char> tiles = word.ToList();
					// List.Remove returns false once a letter is used up, so "banana" allows "nab"
					// but not "bbb", and no answer is shorter than three letters.
					Assert.True(answer.Length >= 3 && answer.All(tiles.Remove), word + ": " + answer);
				}
			}
		}
		// A word in no stage gives -1.
		Assert.Equal(-1, WordManager.GetStage("zzzzzz"));
	}

	[Fact]
	public void StageDataMergesKeepsOnlyAnswersAndTheResumePointIsSavedOrRemoved()
	{
		Play.Launch();
		UserData.currentLang = "ja";
		WordManager.InitList();
		string word = WordManager.GetWord(1);
		List<string> answers = WordManager.GetAnswers(1);
		// The two saves merge, and "zzz" is dropped because it is not an answer.
		UserData.SetStageData(word, new List<string> { answers[1], "zzz" });
		UserData.SetStageData(word, new List<string> { answers[2] });
		List<string> saved = UserData.GetStageData(word);
		Assert.Contains(answers[1], saved);
		Assert.Contains(answers[2], saved);
		Assert.DoesNotContain("zzz", saved);
		// The last save also becomes the resume point, holding only the answers passed in that
		// call.
		Assert.Equal(word, UserData.GetContinueWord());
		Assert.Equal(new[] { answers[2] }, UserData.GetContinueData());

		string resume = Path.Combine(Play.Data, "continueData_ja");
		UserData.Save();
		Assert.True(File.Exists(resume));
		// An empty word with null clears the resume point, and the next Save deletes its file.
		UserData.SetContinueData(string.Empty, null);
		UserData.Save();
		Assert.Equal(string.Empty, UserData.GetContinueWord());
		Assert.False(File.Exists(resume));
		UserData.currentLang = "en";
	}

	[Fact]
	public void TextTableReadsOneSpaceEachSideOfTheEqualsSign()
	{
		Play.Launch();
		// The leading space of " words" remains, so exactly one space on each side of the equals
		// sign is dropped; an unknown key gives null.
		Assert.Equal(" words", Localize.GetString("LABEL_UNIT"));
		Assert.Equal("Found", Localize.GetString("LABEL_DISCOVERED"));
		Assert.Null(Localize.GetString("NO_SUCH_KEY"));
	}

	[Fact]
	public void WordCardsAreCensoredToTheirLengthAndFillTwoColumnsTopDown()
	{
		Play.StartGame();
		List<Item> cards = Play.Named("WordCard");
		List<string> answers = Play.Answers;
		Assert.Equal(answers.Count, cards.Count);
		for (int i = 0; i < cards.Count; i++) {
			// Cards follow answer order, each showing the answer or question marks of the same
			// length.
			Assert.Contains(cards[i].Text, new[] { answers[i], new string('?', answers[i].Length) });
		}
		// The left column takes the rounded-up half, so 7 cards give 4 rows on the left and 3 on
		// the right.
		int rows = (cards.Count + 1) / 2;
		Assert.Single(cards.Take(rows).Select(c => c.X).Distinct());
		Assert.Single(cards.Skip(rows).Select(c => c.X).Distinct());
		Assert.True(cards[rows].X > cards[0].X);
		List<int> rowY = cards.Take(rows).Select(c => c.Y).ToList();
		Assert.Equal(rowY.Take(cards.Count - rows), cards.Skip(rows).Select(c => c.Y));
		// The rows step down by 47 to 49 units.
		Assert.All(rowY.Zip(rowY.Skip(1), (a, b) => a - b), step => Assert.InRange(step, 47, 49));
	}

	[Fact]
	public void StageSelectOpensOnTheResumedStagesPageAndSnapsBackFromShortOrEndDrags()
	{
		Play.StageSelect();
		Play.Tap(">", 1f);
		Play.Tap(Play.Named("StageCard")[0], 1f);
		Play.Tap(Play.Texts("PosterButton")[0], 3f);
		Play.Spell(Play.Hidden);
		Play.Tap("Pause", 1f);
		Play.Tap("Stage select", 2.5f);
		// After a stage on page two is played and left, stage select opens on that stage's page.
		Assert.StartsWith("11:", Play.Texts("StageCard")[0]);
		Assert.NotEmpty(Play.Named("LeftButton"));

		// A leftward drag on the last page and a short 150-unit rightward drag both snap back.
		Player.Drag(500, 500, 100, 500);
		Player.Wait(1f);
		Assert.StartsWith("11:", Play.Texts("StageCard")[0]);
		Player.Drag(100, 500, 250, 500);
		Player.Wait(1f);
		Assert.StartsWith("11:", Play.Texts("StageCard")[0]);
	}

	[Fact]
	public void StageDialogOffersPlayAtZeroAndNoContinueAtFull()
	{
		// A new folder has nothing found, so the dialog offers only Play and Back.
		string fresh = Play.Run(Play.NewFolder(), "en", "wait 2", "tap 344 265", "wait 2.5", "tap 320 910", "wait 1", "show");
		Assert.Equal(new[] { "Play", "Back" }, Play.Lines(fresh, "PosterButton"));

		int stage = Play.ClearSmallestStage();
		Play.Tap("Stage select", 2.5f);
		if (Play.Named("StageCard").All(i => !i.Text.StartsWith(stage + 1 + ":"))) {
			Play.Tap(">", 1f);
		}
		Item card = Play.Named("StageCard").First(i => i.Text.StartsWith(stage + 1 + ":"));
		// Once cleared, the card shows the full word and the dialog leaves out Continue.
		Assert.StartsWith($"{stage + 1}:{WordManager.GetWord(stage)}(", card.Text);
		Play.Tap(card, 1f);
		Assert.Equal(new[] { "Start over", "Back" }, Play.Texts("PosterButton"));
	}
}
