using System;
using System.IO;

namespace Game.Tests
{
	/// <summary>Each test starts with no saved data, in a PlayerPrefs file of its own.</summary>
	public abstract class FreshPrefs : IDisposable
	{
		readonly string _prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".json");

		protected FreshPrefs()
		{
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _prefs);
		}

		public void Dispose()
		{
			File.Delete(_prefs);
		}
	}
}
