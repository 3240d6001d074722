// The Unity Player's part: the console entry point. Reads typed commands from standard input until the game quits
// or the input ends. Options: --debug (a debug build), --log (Debug.Log lines), --sound (print each sound played).
using System;
using System.IO;

namespace TryBitRun.Example {
	public static class Program {
		public static int Main(string[] args)
		{
			bool debug = Array.IndexOf(args, "--debug") >= 0, log = Array.IndexOf(args, "--log") >= 0, sound = Array.IndexOf(args, "--sound") >= 0;
			Player.Boot(debug, Path.Combine(Directory.GetCurrentDirectory(), "TryBitRunPrefs.txt"), log, sound);
			var player = new Player(Console.Out);
			string line;
			while (!player.Finished && (line = Console.ReadLine()) != null) player.Execute(line);
			return 0;
		}
	}
}
