/*
 * These tests start the game in a chosen system language and step the engine until a condition
 * holds or a time limit runs out. The save test checks that a first start finds no stored data and
 * fills in defaults, and that settings and unlocks made afterwards come back on a second start.
 * The locale tests check that every language table has one string per key and that the German
 * intro notices show the expected text.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests : FreshSaveTests
	{
		/// <summary>
		/// Fails the test unless stats load within the limit of 4 given to RunUntil, then returns
		/// whatever StatsManager.Instance is at that point.
		/// </summary>
		static StatsManager StartAndLoad()
		{
			Scenes.Start(SystemLanguage.English);
			// The saving notice (the second splash) starts the load.
			Assert.True(RunUntil(() => StatsManager.Instance.HaveLoadedStats, 4f));
			return StatsManager.Instance;
		}

		[Fact]
		public void FirstStartWritesDefaultsAndSecondStartReadsWhatWasSaved()
		{
			StatsManager stats = StartAndLoad();
			Assert.Equal(StatsManager.FirstLoadState.FirstLoad, stats.CheckFirstLoadState);
			Assert.Contains("no progression data", Engine.Log);
			Assert.Contains("no level data", Engine.Log);
			Assert.Contains("no settings data", Engine.Log);
			Assert.Equal(1, stats.Level);
			Assert.Equal(0.7f, stats.MusicLevel);
			Assert.Equal(32, stats.SavedLevels.Count);
			Assert.Equal(LevelTypes.LevelKinds.Speed, stats.GetSavedLevel(3).Type);

			stats.SetSettings(0.3f, 0.4f, true);
			stats.SaveLevelUnlock(8);
			stats.SaveZoneUnlock(1);

			stats = StartAndLoad();
			Assert.Equal(StatsManager.FirstLoadState.RepeatLoad, stats.CheckFirstLoadState);
			// The second start must log none of the "no ... data" lines that the first start
			// wrote.
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("no "));
			Assert.Equal(1, stats.Zone);
			// Unlocking level 8 reads back as Level 9, one past the saved unlock.
			Assert.Equal(9, stats.Level);
			Assert.Equal(0.3f, stats.MusicLevel);
			Assert.Equal(0.4f, stats.SfxLevel);
			Assert.True(stats.PcMouseControl);
			Assert.Equal(32, stats.SavedLevels.Count);
			Assert.Equal(LevelTypes.LevelKinds.Speed, stats.GetSavedLevel(3).Type);
			Assert.Empty(Engine.Errors);
		}
	}

	public class LocaleTableTests : FreshSaveTests
	{
		[Fact]
		public void EveryTableHoldsEachKeyInStepWithEnglish()
		{
			// Strings are looked up by casting a key to int, so each table needs exactly one entry
			// per enum member.
			int keys = Enum.GetValues(typeof(Locale.L)).Length;
			string[][] others = { Locale.Locale_French, Locale.Locale_Spanish, Locale.Locale_German, Locale.Locale_Italian };
			Assert.Equal(keys, Locale.Locale_English.Length);
			foreach (string[] table in others)
			{
				Assert.Equal(keys, table.Length);
				Assert.All(table, s => Assert.False(string.IsNullOrEmpty(s)));
				// Keys the tables lacked hold the English text, and the keys after them read their own strings again.
				Assert.Equal("PLEASE PLAY WITH A CONTROLLER!", table[(int)Locale.L.PROMPT_CONTROLLER_DESCR]);
				Assert.Equal("ONLY DOLPHINS USE KEYS.", table[(int)Locale.L.PROMPT_CONTROLLER_DESCR_TWO]);
				Assert.Equal("PUT 3 FINGERS ON SCREEN TO PAUSE", table[(int)Locale.L.GAME_TIP_PAUSE_PC_1]);
			}
			// Expected values follow the order of others: French, Spanish, German, Italian.
			Assert.Equal(new[] { "POSITION:", "POSICIÓN:", "RANG:", "POSIZIONE:" }, others.Select(t => t[(int)Locale.L.GLOBAL_YOU]));
			Assert.Equal(new[] { "RANK MONDIAL", "RANKING GLOBAL", "WELTRANG", "RANK GLOBAL" }, others.Select(t => t[(int)Locale.L.GLOBAL_RANK]));
			Assert.Equal(new[] { "NON", "NO", "NEIN", "NO" }, others.Select(t => t[(int)Locale.L.BTN_NO]));
		}

		[Fact]
		public void GermanDeviceShowsTheIntroNoticesWithoutErrors()
		{
			Scenes.Start(SystemLanguage.German);
			Assert.True(RunUntil(() => Showing(1), 3.5f));
			Engine.RunFrames(1);
			Assert.Equal("GREIFE AUF DIE FESTPLATTE ZU", TextOf("SavingTitle"));
			Assert.True(RunUntil(() => Showing(2), 8.5f));
			Engine.RunFrames(1);
			// The German table holds the English text for this key, as the table test checks.
			Assert.Equal("ONLY DOLPHINS USE KEYS.", TextOf("ControllerTipTwo"));
			Assert.Empty(Engine.Errors);
		}
	}
}
