using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: builds the first scene, then reads commands from standard input, one a line,
	/// and prints what each shows. Ends at the end of input or when the game quits.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Driver.Start();
			string line;
			while(!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line.Trim());
				Console.Write(Driver.Command(line));
			}
			return 0;
		}
	}
}
