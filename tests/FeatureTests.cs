/*
 * Drives the game end to end, one feature per test. Most tests launch a scene in this process
 * through Play, tap items by text or position, wait some seconds of frames, then check the printed
 * screen items, the progress label and the Binding lines in the log. Other tests start the built
 * player as a separate process with its own data folder and language, feed it tap and wait
 * commands, and search its printed "show" output. In-process tests share one data folder and the
 * static game state, so saved progress and settings can carry from one test to the next.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One test per feature of the game, played through the player's scene with taps and frames.</summary>
public class FeatureTests
{
	// Where the title places its buttons on a 640 x 1136 screen.
	const string TapStart = "tap 440 530", TapJapanese = "tap 392 398", TapEnglish = "tap 344 265",
		TapHelp = "tap 560 142", TapSound = "tap 72 492";

	[Fact]
	public void TitleShowsItsButtonsAndStartsRankingAndAds()
	{
		Play.Launch();
		List<string> texts = Play.Screen.Select(i => i.Text).ToList();
		Assert.Superset(new HashSet<string> { "[logo]", "Start", "Japanese stages", "English stages", "More apps",
			"[help]", "(C) 2026 All rights reserved" }, texts.ToHashSet());
		// Either icon passes, since the mute setting persists in the shared data folder and
		// another test may have toggled it.
		Assert.Contains(texts, t => t == "[sound_on]" || t == "[sound_off]");
		// Both calls must appear together in this order, ranking first, on adjacent log lines.
		Assert.Contains("Binding.initRanking()\nBinding.initAdBanner()", Play.Log);
	}

	[Fact]
	public void StartGameShowsHiddenCardsEmptyLabelSixTilesAndPause()
	{
		// A new folder holds no progress, so every card is hidden and the label starts at zero;
		// the title needs 2 s and the stage 2.5 s after Start.
		string shown = Play.Run(Play.NewFolder(), "en", "wait 2", TapStart, "wait 2.5", "show");
		List<string> cards = Play.Lines(shown, "WordCard"), tiles = Play.Lines(shown, "Letter");
		Assert.All(cards, c => Assert.Matches(@"^\?{3,6}$", c));
		// The total comes from the cards shown, so 20 hidden cards must read "Found 0/20 (0.0%)".
		Assert.Contains($"| Label(Clone) | Found 0/{cards.Count} (0.0%)", shown);
		Assert.Equal(6, tiles.Count);
		Assert.Contains("| PauseButton(Clone) | Pause", shown);
		// The separate process picked its own stage, so this loads the word list in-process and
		// finds the stage whose six-letter word is an anagram of the tiles; Single fails if no
		// stage or two stages share that letter set.
		Play.Launch();
		WordManager.InitList();
		int stage = Enumerable.Range(0, WordManager.Count()).Single(i => Sorted(WordManager.GetWord(i)) == Sorted(string.Concat(tiles)));
		Assert.Equal(WordManager.GetAnswers(stage).Count, cards.Count);
	}

	[Fact]
	public void SpellSelectsCancelsAndJudgesWords()
	{
		Play.StartGame();
		string before = Play.Label;
		List<Item> tiles = Play.Named("Letter");
		// With only two tiles picked, Cancel shows but Submit does not, in line with answers being
		// at least three letters long.
		Play.Tap(tiles[0], 0.6f);
		Play.Tap(tiles[1], 0.6f);
		Assert.Contains("Cancel", Play.Texts("CancelButton"));
		Assert.Empty(Play.Named("SubmitButton"));
		// Picked tiles leave the bottom row, so the tile with the largest Y is a raised one; after
		// tapping it and Cancel, every tile must be back on a single row.
		Play.Tap(Play.Named("Letter").OrderByDescending(i => i.Y).First(), 0.6f);
		Play.Tap("Cancel", 1f);
		Assert.Single(Play.Named("Letter").Select(i => i.Y).Distinct());

		string answer = Play.Hidden;
		Play.Spell(answer);
		Assert.Contains(answer, Play.Texts("WordCard"));
		Assert.NotEqual(before, Play.Label);
		string after = Play.Label;
		// The 1.2 s wait catches the message before it fades; 3 s later the label must still match
		// the first find.
		Play.Spell(answer, 1.2f);
		Assert.Contains("Already found", Play.Texts("Message"));
		Player.Wait(3f);
		Assert.Equal(after, Play.Label);

		string letters = string.Concat(Play.Named("Letter").Select(i => i.Text));
		int bottom = Play.Named("Letter").Min(i => i.Y);
		// Tries prefixes of the tile letters of length 3 to 6 and spells the first that is not an
		// answer, so tiles "abcdef" try "abc", then "abcd"; First throws if all four are answers.
		string wrong = Enumerable.Range(3, 4).Select(n => letters.Substring(0, n)).First(w => !Play.Answers.Contains(w));
		Play.Spell(wrong, 1.3f);
		Assert.Contains("Not a word", Play.Texts("Message"));
		// Right after the miss, some tile is still off the bottom row.
		Assert.Contains(Play.Named("Letter"), i => i.Y != bottom);
		Player.Wait(3f);
		Assert.Equal(after, Play.Label);
	}

	[Fact]
	public void ClearingTheLastAnswerOpensTheClearDialogAndMovesTheStageOn()
	{
		// The stage with the fewest answers keeps the spelling loop short.
		int stage = Play.ClearSmallestStage();
		Assert.Equal("Stage clear!", Play.Texts("Dialog").Single());
		Assert.Equal(new[] { "Watch words", "Share result", "Review", "Stage select" }, Play.Texts("PosterButton"));
		// The current stage moves on and wraps, so clearing the last of N stages sets it to 0.
		Assert.Equal((stage + 1) % WordManager.Count(), GameController.currentStage);
	}

	[Fact]
	public void PauseDialogTogglesSoundResumesAndGivesUp()
	{
		Play.StartGame();
		Play.Tap("Pause", 1f);
		List<string> buttons = Play.Texts("PosterButton");
		// The first button toggles sound and its text depends on the saved setting, so only the
		// others are compared exactly.
		Assert.Equal(new[] { "Give up", "Stage select", "Resume" }, buttons.Skip(1));
		Play.Tap(buttons[0], 0.5f);
		Assert.Equal(buttons[0] == "Sound off" ? "Sound on" : "Sound off", Play.Texts("PosterButton")[0]);
		Play.Tap("Resume", 1.5f);
		Assert.Empty(Play.Named("PosterButton"));

		Play.Tap("Pause", 1f);
		// Giving up reveals every card in answer order and clears the tiles; Back then opens the
		// Given up dialog.
		Play.Tap("Give up", 2.5f);
		Assert.Equal(Play.Answers, Play.Texts("WordCard"));
		Assert.Empty(Play.Named("Letter"));
		Play.Tap("Back", 1f);
		Assert.Equal("Given up", Play.Texts("Dialog").Single());
	}

	[Fact]
	public void ResultDialogSharesReviewsShowsWordsAndGoesToStageSelect()
	{
		Play.StartGame();
		// Tiles are ordered left to right and quoted, as in "'a', 'b'", to match the share text.
		string letters = string.Join(", ", Play.Named("Letter").OrderBy(i => i.X).Select(i => "'" + i.Text + "'"));
		// Count and percent are taken before giving up, because the share text reports what was
		// found, not what the give-up reveals.
		Match label = Regex.Match(Play.Label, @"Found (\d+)/\d+ \((.*)\)");
		Play.Tap("Pause", 1f);
		Play.Tap("Give up", 2.5f);
		Play.Tap("Back", 1f);
		Play.Tap("Share result", 0.1f);
		Play.Tap("Review", 0.1f);
		Assert.Contains($"Binding.share(I found {label.Groups[1]} words ({label.Groups[2]}) in the 6 letters {letters}!, #anagram)", Play.Log);
		Assert.Contains("Binding.showThisApp()", Play.Log);

		// Watch words closes the dialog to show the cards, and Back brings back the dialog whose
		// Stage select leads to the cards.
		Play.Tap("Watch words", 1.5f);
		Assert.Empty(Play.Named("Dialog"));
		Play.Tap("Back", 1f);
		Play.Tap("Stage select", 2.5f);
		Assert.NotEmpty(Play.Named("StageCard"));
	}

	[Fact]
	public void TappingARevealedCardLooksTheWordUp()
	{
		Play.StartGame();
		// A hidden card triggers no lookup; only a spelled, revealed card does.
		Play.Tap(Play.Named("WordCard").First(i => i.Text.StartsWith("?")), 0.5f);
		Assert.DoesNotContain("Binding.checkWord", Play.Log);
		string answer = Play.Hidden;
		Play.Spell(answer);
		Play.Tap(answer, 0.5f);
		Assert.Contains($"Binding.checkWord({answer})", Play.Log);
	}

	[Fact]
	public void StageSelectPagesCardsAndGoesBackToTitle()
	{
		Play.StageSelect();
		List<string> cards = Play.Texts("StageCard");
		// The first page holds stages 1 to 10 in order.
		Assert.Equal(Enumerable.Range(1, 10).Select(n => n + ":"), cards.Select(c => c.Split(':')[0] + ":"));
		foreach (string card in cards) {
			Match m = Regex.Match(card, @"^(\d+):(.+)\((\d+) / (\d+) words - (\d+\.\d)%\)$");
			Assert.True(m.Success, card);
			string word = WordManager.GetWord(int.Parse(m.Groups[1].Value) - 1);
			bool full = m.Groups[3].Value == m.Groups[4].Value;
			// The word shows only when every answer is found, so a 6 / 6 card shows it while 3 / 6
			// shows six question marks.
			Assert.Equal(full ? word : new string('?', word.Length), m.Groups[2].Value);
		}
		Assert.Empty(Play.Named("LeftButton"));
		Play.Tap(">", 1f);
		Assert.Equal("11:", Play.Texts("StageCard")[0].Substring(0, 3));
		Assert.Empty(Play.Named("RightButton"));
		// A rightward drag turns back one page.
		Player.Drag(100, 500, 500, 500);
		Player.Wait(1f);
		Assert.Equal("1:", Play.Texts("StageCard")[0].Substring(0, 2));
		Play.Tap("Title", 2f);
		Assert.Contains("Start", Play.Texts("PenButton"));
	}

	[Fact]
	public void StageDialogStartsFreshOrContinuesSavedAnswers()
	{
		Play.StageSelect();
		Play.Tap(Play.Named("StageCard")[1], 1f);
		Assert.StartsWith("2 : ", Play.Texts("Dialog").Single());
		Play.Tap("Back", 1f);
		Assert.Empty(Play.Named("Dialog"));
		Play.Tap(Play.Named("StageCard")[1], 1f);
		// The first dialog button starts the stage afresh, so stage 2 must show 0 of its 20
		// answers.
		Play.Tap(Play.Texts("PosterButton")[0], 3f);
		Assert.Equal("Found 0/20 (0.0%)", Play.Label);
		string answer = Play.Hidden;
		Play.Spell(answer);

		Play.Tap("Pause", 1f);
		Play.Tap("Stage select", 2.5f);
		Play.Tap(Play.Named("StageCard")[1], 1f);
		// With one saved answer, the dialog adds Continue between Start over and Back.
		Assert.Equal(new[] { "Start over", "Continue", "Back" }, Play.Texts("PosterButton"));
		Play.Tap("Continue", 3f);
		// One of 20 answers gives 5.0%.
		Assert.Equal("Found 1/20 (5.0%)", Play.Label);
		Assert.Contains(answer, Play.Texts("WordCard"));

		Play.Tap("Pause", 1f);
		Play.Tap("Stage select", 2.5f);
		Play.Tap(Play.Named("StageCard")[1], 1f);
		Play.Tap("Start over", 3f);
		Assert.Equal("Found 0/20 (0.0%)", Play.Label);
	}

	[Fact]
	public void HelpPagesTurnByButtonsAndSwipesAndGoBackToTitle()
	{
		Play.Launch();
		Play.Tap("[help]", 2f);
		Assert.Equal("1/3", Play.Texts("HelpPage").Single());
		Assert.Empty(Play.Named("LeftButton"));
		Play.Tap(">", 1f);
		Assert.Equal("2/3", Play.Texts("HelpPage").Single());
		// A leftward drag turns forward one page, just like ">".
		Player.Drag(500, 500, 100, 500);
		Player.Wait(1f);
		Assert.Equal("3/3", Play.Texts("HelpPage").Single());
		Assert.Empty(Play.Named("RightButton"));
		Play.Tap("<", 1f);
		Assert.Equal("2/3", Play.Texts("HelpPage").Single());
		Play.Tap("Title", 2f);
		Assert.Contains("Start", Play.Texts("PenButton"));

		// A Japanese system has only two help pages and a Japanese back label.
		string japanese = Play.Run(Play.NewFolder(), "ja", "wait 2", TapHelp, "wait 2", "show");
		Assert.Contains("| HelpPage(Clone) | 1/2", japanese);
		Assert.Contains("| BackButton(Clone) | タイトル", japanese);
	}

	[Fact]
	public void TitleSoundButtonSwitchesAndMuteLastsAcrossLaunches()
	{
		// The three launches share one folder, so the mute choice must survive a restart without a
		// tap and switch back on the third.
		string folder = Play.NewFolder();
		string first = Play.Run(folder, "en", "wait 2", TapSound, "wait 0.5", "show");
		Assert.Contains("| Button(Clone) | [sound_off]", first);
		Assert.Contains("| Button(Clone) | [sound_off]", Play.Run(folder, "en", "wait 2", "show"));
		Assert.Contains("| Button(Clone) | [sound_on]", Play.Run(folder, "en", "wait 2", TapSound, "wait 0.5", "show"));
	}

	[Fact]
	public void AppsButtonAndLogoOpenTheirPages()
	{
		Play.Launch();
		Play.Tap("More apps", 0.5f);
		Play.Tap("[logo]", 0.5f);
		Assert.Contains("Binding.showGarbezoApps()\nBinding.showLeaderboard()", Play.Log);
	}

	[Fact]
	public void PauseSavesProgressAndReportsScoreReadBackAtTheNextLaunch()
	{
		Play.StartGame();
		string answer = Play.Hidden;
		Play.Spell(answer);
		// The pause command saves the data and reports the score.
		Player.Run("pause");
		// The score is found answers over all answers across the English stages, scaled by 100000
		// with integer division, so 1 of 200 reports 500.
		int found = Enumerable.Range(0, WordManager.Count()).Sum(i => UserData.GetStageData(WordManager.GetWord(i)).Count);
		int total = Enumerable.Range(0, WordManager.Count()).Sum(i => WordManager.GetAnswers(i).Count);
		Assert.Contains($"Binding.reportScoreEN({found * 100000 / total})", Play.Log);
		Assert.True(File.Exists(Path.Combine(Play.Data, "stageData_en")));

		// A new launch over the same folder reads back the saved answer and reports the same
		// score.
		string next = Play.Run(Play.Data, "en", "wait 2", TapStart, "wait 2.5", "show");
		Assert.Contains($"| WordCard(Clone) | {answer}\n", next);
		Assert.Contains($"Binding.reportScoreEN({found * 100000 / total})", next);
	}

	[Fact]
	public void TextsAndWordsComeInJapaneseOnAJapaneseSystem()
	{
		string shown = Play.Run(Play.NewFolder(), "ja", "wait 2", "show", TapJapanese, "wait 2.5", "show");
		foreach (string text in new[] { "スタート", "日本語ステージ", "英語ステージ", "その他のアプリ" }) {
			Assert.Contains("| PenButton(Clone) | " + text, shown);
		}
		// Loads the Japanese list in-process to count its stages, then sets English back so later
		// tests see the English list.
		Play.Launch();
		UserData.currentLang = "ja";
		WordManager.InitList();
		Assert.Equal(WordManager.Count(), Play.Lines(shown, "StageCard").Count);
		UserData.currentLang = "en";
		WordManager.InitList();
		// A fresh first Japanese stage shows six full-width question marks and six answers.
		Assert.Contains("| StageCard(Clone) | 1:？？？？？？(0 / 6語 - 0.0%)", shown);
		Assert.Contains("Binding.reportScoreJA(0)", shown);
	}

	/// <summary>
	/// Sorting the letters makes anagrams compare equal.
	/// </summary>
	static string Sorted(string s) => string.Concat(s.OrderBy(c => c));
}
