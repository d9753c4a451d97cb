// Stand-in for the Unity player: a console host that builds the scene, runs frames of 1/30 s,
// feeds taps and drags, and prints what is on screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
	const float Frame = 1f / 30f;

	/// <summary>Usage: [--data DIR] [--lang en|ja], then commands on standard input.</summary>
	public static int Main(string[] args)
	{
		string data = "save";
		SystemLanguage language = SystemLanguage.English;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--data") {
				data = args[i + 1];
			} else if (args[i] == "--lang" && args[i + 1] == "ja") {
				language = SystemLanguage.Japanese;
			}
		}
		Launch(data, language);
		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line);
		}
		Host.Pause();
		return 0;
	}

	/// <summary>Sets the data folder and the system language, then builds and wakes the scene.</summary>
	public static void Launch(string data, SystemLanguage language)
	{
		Directory.CreateDirectory(data);
		Application.persistentDataPath = Path.GetFullPath(data);
		Application.systemLanguage = language;
		Scene.Build();
	}

	public static void Run(string command)
	{
		string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] n = w.Skip(1).Select(s => float.TryParse(s, out float v) ? v : 0f).ToArray();
		switch (w.FirstOrDefault()) {
		case null: break;
		case "wait" when n.Length == 1: Wait(n[0]); break;
		case "tap" when n.Length == 2: Tap(n[0], n[1]); break;
		case "drag" when n.Length == 4: Drag(n[0], n[1], n[2], n[3]); break;
		case "show": Show().ForEach(Console.WriteLine); break;
		case "pause": Host.Pause(); break;
		default: Console.Error.WriteLine("unknown command: " + command); break;
		}
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Frame); i++) {
			Host.Step(Frame);
		}
	}

	public static void Tap(float x, float y)
	{
		Drag(x, y, x, y, 0);
	}

	/// <summary>Press, move over several frames, release: one frame each step.</summary>
	public static void Drag(float x1, float y1, float x2, float y2, int moves = 10)
	{
		Input.Set(true, true, false, new Vector3(x1, y1));
		Host.Step(Frame);
		for (int i = 1; i <= moves; i++) {
			Input.Set(false, true, false, new Vector3(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves));
			Host.Step(Frame);
		}
		Input.Set(false, false, true, new Vector3(x2, y2));
		Host.Step(Frame);
	}

	/// <summary>"X Y | name | text" for each active object on screen with a text or a collider.</summary>
	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		foreach (GameObject o in Host.Objects.Where(o => o.activeInHierarchy)) {
			TextMesh text = o.GetComponent<TextMesh>();
			BoxCollider box = o.GetComponent<BoxCollider>();
			if (text == null && (box == null || !box.enabled)) {
				continue;
			}
			Vector3 p = Camera.main.WorldToScreenPoint(box != null ? box.worldCenter : o.transform.position);
			if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) {
				continue;
			}
			string shown = text != null ? text.text.Replace("\n", "\\n")
				: "[" + o.GetComponent<Renderer>()?.material.mainTexture?.name + "]";
			lines.Add($"{Math.Round(p.x)} {Math.Round(p.y)} | {o.name} | {shown}");
		}
		return lines;
	}
}
