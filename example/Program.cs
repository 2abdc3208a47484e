/*
 * The start of the game here: builds the scene, then plays it from commands typed one a line,
 * printing the screen after each. The records are kept in playerprefs.txt in the working folder.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: wait SECONDS | tap X Y | esc | click NAME | quit";

	public static void Main()
	{
		var scene = Scene.Load("playerprefs.txt");
		Engine.Step();
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : "";
			if (command == "quit")
				break;
			if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
				Engine.Step((int)Math.Round(seconds * 60));
			else if (command == "tap" && words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			{
				Engine.Tap(x, y);
				Engine.Step();
			}
			else if (command == "esc" && words.Length == 1)
			{
				Engine.PressEscape();
				Engine.Step();
			}
			else if (command == "click" && words.Length == 2)
			{
				if (!scene.Click(words[1]))
					Console.WriteLine("no button " + words[1] + " is shown");
				Engine.Step();
			}
			else
			{
				Console.WriteLine(Usage);
				continue;
			}
			Console.WriteLine(scene.Screenshot());
			Console.WriteLine();
		}
		Engine.Quit();
	}
}
