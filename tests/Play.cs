using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine and the game keep their state in statics, as one launch does on a phone.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public record Item(int X, int Y, string Name, string Text);

/// <summary>
/// Plays the game as the player joins it: in this process over one shared data folder, or as a
/// new launch of the built player with its own folder.
/// </summary>
static class Play
{
	/// <summary>The data folder of the launches in this process.</summary>
	public static readonly string Data = NewFolder();
	static StringWriter log = new StringWriter();

	public static string NewFolder() => Path.Combine(Path.GetTempPath(), "wordgame-" + Guid.NewGuid().ToString("N"));

	/// <summary>A new scene; the title is in place after two seconds.</summary>
	public static void Launch()
	{
		log = new StringWriter();
		Console.SetOut(log);
		Player.Launch(Data, SystemLanguage.English);
		Player.Wait(2);
	}

	/// <summary>What the game printed since the launch, the Binding lines among it.</summary>
	public static string Log => log.ToString();

	public static List<Item> Screen => Player.Show().Select(Parse).ToList();

	static Item Parse(string line)
	{
		string[] p = line.Split(" | ", 3);
		string[] xy = p[0].Split(' ');
		return new Item(int.Parse(xy[0]), int.Parse(xy[1]), p[1], p[2]);
	}

	public static List<Item> Named(string name) => Screen.Where(i => i.Name == name + "(Clone)").ToList();

	public static List<string> Texts(string name) => Named(name).Select(i => i.Text).ToList();

	public static void Tap(Item item, float wait = 2f)
	{
		Player.Tap(item.X, item.Y);
		Player.Wait(wait);
	}

	public static void Tap(string text, float wait = 2f) => Tap(Screen.First(i => i.Text == text), wait);

	/// <summary>The progress label of the stage, such as "Found 0/20 (0.0%)".</summary>
	public static string Label => Texts("Label").Single();

	public static List<string> Answers => WordManager.GetAnswers(GameController.currentStage);

	/// <summary>Taps the word's tiles from the bottom row in order, then Submit, and waits for the reveal.</summary>
	public static void Spell(string word, float wait = 4f)
	{
		foreach (char c in word) {
			List<Item> letters = Named("Letter");
			int bottom = letters.Min(i => i.Y);
			Tap(letters.First(i => i.Y == bottom && i.Text == c.ToString()), 0.6f);
		}
		Tap("Submit", wait);
	}

	/// <summary>Starts a random stage afresh from the title, with earlier tests' resume point dropped.</summary>
	public static void StartGame()
	{
		Launch();
		UserData.SetContinueData(string.Empty);
		Tap("Start", 2.5f);
	}

	/// <summary>The English stage select from the title, on its first page.</summary>
	public static void StageSelect()
	{
		Launch();
		Tap("English stages", 2.5f);
		if (Named("LeftButton").Any()) {
			Tap("<", 1f);
		}
	}

	/// <summary>Plays the stage with the fewest answers from the start and finds them all.</summary>
	public static int ClearSmallestStage()
	{
		StageSelect();
		int stage = Enumerable.Range(0, WordManager.Count()).OrderBy(i => WordManager.GetAnswers(i).Count).First();
		if (Named("StageCard").All(i => !i.Text.StartsWith(stage + 1 + ":"))) {
			Tap(">", 1f);
		}
		Tap(Named("StageCard").First(i => i.Text.StartsWith(stage + 1 + ":")), 1f);
		Tap(Texts("PosterButton")[0], 3f);
		WordManager.GetAnswers(stage).ForEach(a => Spell(a));
		Player.Wait(3f);
		return stage;
	}

	/// <summary>An answer whose card is still hidden.</summary>
	public static string Hidden => Answers.First(a => !Texts("WordCard").Contains(a));

	/// <summary>The texts of the named objects in the player's printed "show" lines.</summary>
	public static List<string> Lines(string shown, string name) =>
		shown.Split('\n').Where(l => l.Contains($"| {name}(Clone) | ")).Select(l => l.Split(" | ", 3)[2]).ToList();

	/// <summary>Runs the built player as a new launch and returns what it printed.</summary>
	public static string Run(string folder, string lang, params string[] commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", folder, "--lang", lang }) {
			start.ArgumentList.Add(arg);
		}
		using Process process = Process.Start(start);
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		Assert.Equal(0, process.ExitCode);
		return output;
	}
}
