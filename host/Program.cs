// The host program: boots the game's first scene, then runs commands (one a line) from the file named
// as argument or from standard input; with none it runs 300 frames and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			List<string> lines;
			if (args.Length > 0) lines = File.ReadAllLines(args[0]).ToList();
			else if (Console.IsInputRedirected) lines = Console.In.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
			else lines = new List<string>();
			if (!lines.Any(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"))) lines = new List<string> { "frames 300", "screen" };

			Commands.Boot();
			foreach (var line in lines)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				Console.WriteLine("> " + line.Trim());
				Console.Write(Commands.Run(line));
				if (Commands.Quit || UnityEngine.Engine.QuitRequested) break;
			}
			return 0;
		}
	}
}
