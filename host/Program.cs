// The start: plays the Unity player's part. It registers the scenes and prefabs, loads "menu",
// runs the frame loop and reads commands from a script file or from standard input.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			var player = new Player();
			player.Start();
			string line;
			while (!player.Ended && (line = input.ReadLine()) != null)
			{
				var output = player.Run(line);
				if (output.Length > 0) Console.Write(output);
			}
			return 0;
		}
	}
}
