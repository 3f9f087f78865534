// The host program: boots the game's first scene, then runs commands (one a line, each as it is read, its output printed before the
// next is read) from the file named as argument or from standard input; with none at all it runs 300 frames and prints the screen.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			Commands.Boot();
			bool any = false;
			for (string line; (line = input.ReadLine()) != null;)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				any = true;
				if (!Run(line)) return 0;
			}
			if (!any) { Run("frames 300"); Run("screen"); }
			return 0;
		}

		// Runs one command and prints it with its output; false once the game has quit.
		static bool Run(string line)
		{
			Console.WriteLine("> " + line.Trim());
			Console.Write(Commands.Run(line));
			return !Commands.Quit && !UnityEngine.Engine.QuitRequested;
		}
	}
}
