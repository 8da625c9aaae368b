// The start: does the part of Unity's player, registering the scenes, loading Intro and running frames
// while it reads commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Engine.LogHandler = (type, message) => Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			Engine.SceneLoaded = name => Console.WriteLine("== scene " + name);
			Scenes.Start(Scenes.LanguageFrom(Environment.GetEnvironmentVariable("LANG")));
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}
				if (!Commands.Run(words, Console.Out))
				{
					Console.WriteLine("unknown command: " + line);
				}
			}
			PlayerPrefs.Save();
			return 0;
		}
	}
}
