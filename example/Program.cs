// The host: Unity's player loop and input, driven by commands read one a line from standard input.
using System;
using System.IO;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Game.Boot();
			var host = new Host(Console.Out);
			string line;
			while ((line = Console.In.ReadLine()) != null)
				if (!host.Execute(line)) break;
			UnityEngine.PlayerLoop.Reset();
			return 0;
		}
	}
}
