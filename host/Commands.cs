// The host's typed commands: time, what the screen shows, and quitting.
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		/// <summary>Runs one command line; false when the command is unknown.</summary>
		public static bool Run(string[] words, TextWriter output)
		{
			switch (words[0])
			{
				case "wait":
					Engine.RunSeconds(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
					return true;
				case "show":
					foreach (string text in Scenes.VisibleTexts())
					{
						output.WriteLine("  " + text);
					}
					return true;
				case "quit":
					Application.Quit();
					return true;
			}
			return false;
		}
	}
}
