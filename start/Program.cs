// The start: builds the "Title" scene from the game's classes and plays it, reading the player's actions from standard
// input, one a line, and printing the log and what the screen shows.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		Application.LoadLevel("Title");
		Host.Run(0.5f);
		Console.WriteLine("Title screen. Type 'help' for the commands.");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Player.Do(line, Console.Out)) break;
		}
		return 0;
	}
}
