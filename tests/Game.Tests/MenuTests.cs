/*
 * Drives the main menu, and the leaderboard and trophy hooks reached from levels, inside the host
 * engine. StartMenu boots the game and makes sure stats are loaded. It can also edit the saved
 * levels and write them out, then goes through an empty scene into MainMenu with an optional
 * MenuMessage and waits out the menu's intro. Input comes as swipes, taps at the host's button
 * places and a simulated Cancel button. Each helper runs time after acting, so transitions finish
 * before the asserts. ScoresAndTrophiesTests boots into levels in the same way and checks the
 * lines that leaderboard and trophy calls write to Engine.Log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The main menu as the host lays it out: carousel, globe, sections and the quit dialog.</summary>
	public class MenuTests : FreshPrefs
	{
		static MainMenuManager Menu
		{
			get { return MainMenuManager.Instance; }
		}

		/// <summary>
		/// Searches the scene on every access and returns null while no globe exists.
		/// </summary>
		static GlobeManager Globe
		{
			get { return Object.FindObjectOfType<GlobeManager>(); }
		}

		static StatsManager Stats
		{
			get { return StatsManager.Instance; }
		}

		/// <summary>Starts the game, lets the saves load, applies a save, then opens MainMenu as it stands after the intro.</summary>
		static void StartMenu(Action<StatsManager> save = null, MenuMessage message = null, SystemLanguage language = SystemLanguage.English)
		{
			// The language given here becomes the device language the menu's texts follow.
			Scenes.Start(language);
			Engine.RunFrames(5);
			// SetupStats runs only when the boot frames have not already loaded stats.
			if (!Stats.HaveLoadedStats)
			{
				Stats.SetupStats();
				Engine.RunFrames(2);
			}
			Assert.True(Stats.HaveLoadedStats);
			// The callback edits the saved levels in memory, and SerializeLevelsToXML then writes
			// them out before MainMenu loads.
			if (save != null)
			{
				save(Stats);
				Stats.SerializeLevelsToXML(Stats.SavedLevels);
			}
			// Registers a scene with no contents and loads it, so MainMenu is always loaded from a
			// different scene.
			Engine.RegisterScene("Empty", () => { });
			Engine.LoadScene("Empty");
			FTCore.Instance.LoadScene("MainMenu", message);
			// Waits 4.5 s for the menu's intro, or 5.5 s when a message also has to move the menu
			// to its target.
			Engine.RunSeconds(message == null ? 4.5f : 5.5f);
			Assert.Equal("MainMenu", Engine.LoadedScene);
		}

		static void Swipe(string way)
		{
			// Feeds "swipe" and the direction to the command runner and discards its output.
			Commands.Run(new[] { "swipe", way }, TextWriter.Null);
			Engine.RunSeconds(1f);
		}

		static void Tap(float x = 640f, float y = 360f)
		{
			Commands.Tap(new Vector2(x, y));
			Engine.RunSeconds(1f);
		}

		static void TapButton(string name)
		{
			// Looks up the host's place for the named button; an unknown name throws
			// KeyNotFoundException.
			Tap(MainMenuScene.ButtonPlaces[name].centre.x, MainMenuScene.ButtonPlaces[name].centre.y);
		}

		/// <summary>The device's back key, which Unity reports as the "Cancel" button.</summary>
		static void BackKey()
		{
			// Held for exactly one step and then released, so each call is a single press.
			Input.SetButton("Cancel", true);
			Engine.Step();
			Input.SetButton("Cancel", false);
			Engine.RunSeconds(0.5f);
		}

		static SaveLevel Saved(int levelIndex, StatsManager.MedalType medal, int score = 0, float time = 0f)
		{
			// Sets the medal, score, time and 100 percent on the level at that index, and returns
			// it so callers can set more fields such as Hoops.
			SaveLevel level = Stats.SavedLevels[levelIndex];
			level.Medal = medal;
			level.Score = score;
			level.LevelTime = time;
			level.Percentage = 100;
			return level;
		}

		[Fact]
		public void SwipesMoveBetweenItemsTapOpensTheSectionAndBackReturns()
		{
			StartMenu();
			Assert.Equal(MainMenuManager.MenuStates.Play, Menu.MenuState);

			// Two left swipes from Play reach Settings, with the menu camera at two item spacings
			// to one decimal place.
			Swipe("left");
			Swipe("left");
			Assert.Equal(MainMenuManager.MenuStates.Settings, Menu.MenuState);
			Assert.Equal(2 * MainMenuScene.ItemSpacing, Menu.MenuCamGo.transform.position.x, 1);

			// A tap enters the section and shows the back button, which hides again once BackBtn
			// returns.
			Tap();
			Assert.Equal(MainMenuManager.MenuStates.SettingsIn, Menu.MenuState);
			Assert.True(Menu.backButton.gameObject.activeSelf);

			TapButton("BackBtn");
			Assert.Equal(MainMenuManager.MenuStates.Settings, Menu.MenuState);
			Assert.False(Menu.backButton.gameObject.activeSelf);

			// Three right swipes from Settings land on Credits.
			Swipe("right");
			Swipe("right");
			Swipe("right");
			Assert.Equal(MainMenuManager.MenuStates.Credits, Menu.MenuState);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void GlobeRefusesALockedZoneShowsTheSavedLevelAndLoadsTheChosenOne()
		{
			StartMenu(stats =>
			{
				// Two levels are unlocked, and level 1 is saved as gold with 1234 points and one
				// hoop.
				stats.SaveLevelUnlock(2);
				Saved(1, StatsManager.MedalType.Gold, score: 1234).Hoops = 1;
			});

			Tap();
			Assert.Equal(MainMenuManager.MenuPlayStates.ZoneSelect, Menu.MenuPlayState);

			// Zone 1 is locked, so tapping it stays in ZoneSelect, shows the padlock and sets the
			// crumb to LOCKED.
			Swipe("right");
			Assert.Equal(1, Globe.ZoneIndex);
			Tap();
			Assert.Equal(MainMenuManager.MenuPlayStates.ZoneSelect, Menu.MenuPlayState);
			Assert.True(Globe.lockedZonePadlock.activeSelf);
			Assert.Equal(Locale.Text(Locale.L.LOCKED), GameObject.Find("SubCrumb").GetComponent<SpriteText>().Text);

			Swipe("left");
			Assert.Equal(0, Globe.ZoneIndex);
			Tap();
			Assert.Equal(MainMenuManager.MenuPlayStates.LevelSelect, Menu.MenuPlayState);
			Assert.Equal(0, Globe.LevelIndex);
			// One hoop is already saved, so the count still needed is one below Zone2UnlockHoops.
			Assert.Equal((LevelCollectibles.Zone2UnlockHoops - 1).ToString(), Globe.ZoneHoopsNeeded.Text);

			Swipe("left");
			Assert.Equal(1, Globe.LevelIndex);
			Assert.Equal("1234", Globe.LevelScore.Text);
			Assert.Equal("MedalGold", Globe.LevelMedal.GetComponent<Renderer>().sharedMaterial.name);

			// With two levels unlocked, swiping left past level 1 wraps back to level 0 and then
			// to level 1 again.
			Swipe("left");
			Assert.Equal(0, Globe.LevelIndex);
			Swipe("left");
			Assert.Equal(1, Globe.LevelIndex);
			Assert.Empty(Engine.Errors);

			// The tap loads 1.1 and records zone 0 as the zone being played.
			Tap();
			Engine.RunSeconds(4f);
			Assert.Equal("1.1", Engine.LoadedScene);
			Assert.Equal(0, Stats.ZoneBeingPlayed);
		}

		[Fact]
		public void TheQuitPromptAndTheZoneUnlockMessageShowTheDeviceLanguage()
		{
			StartMenu(language: SystemLanguage.German);
			ButtonPrompts prompts = Menu.buttonPrompts;
			Renderer quit = GameObject.Find("QuitText").GetComponent<Renderer>();
			Assert.Equal(Locale.Locale_German[(int)Locale.L.PROMPT_QUIT], quit.GetComponent<SpriteText>().Text);
			// The quit background must be centred on the rendered bounds of the quit text.
			Assert.Equal(quit.bounds.center.x, GameObject.Find("QuitBg").transform.position.x);
			// Without a controller the shared prompt materials keep the touch icons.
			PromptMatAssign icons = prompts.GetComponent<PromptMatAssign>();
			// Index 1 of the prompt texture arrays is the one the Go and Back icons use here.
			Assert.Same(icons.GoTextures[1], prompts.GoIconBig.GetComponent<Renderer>().sharedMaterial.mainTexture);
			Assert.Same(icons.BackTextures[1], prompts.BackIconBig.GetComponent<Renderer>().sharedMaterial.mainTexture);

			// Two taps open the first zone and then its level select, where the unlock message is
			// in German.
			Tap();
			Tap();
			Assert.Equal(MainMenuManager.MenuPlayStates.LevelSelect, Menu.MenuPlayState);
			Assert.Equal("UM DIE NÄCHSTE ZONE FREIZUGEBEN:", GameObject.Find("ZoneUnlockMessageText").GetComponent<SpriteText>().Text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void NextLevelMessageLandsTheGlobeOnThatDotWithTheUnlockEffect()
		{
			MenuMessage message = new MenuMessage();
			message.NextLevel = "1.2";
			message.NextMenuState = MainMenuManager.MenuStates.Play;
			// Three levels are unlocked and the message names 1.2 in the Play section.
			StartMenu(stats => stats.SaveLevelUnlock(3), message);

			Assert.Equal(MainMenuManager.MenuStates.Play, Menu.MenuState);
			Assert.Equal(MainMenuManager.MenuPlayStates.LevelSelect, Menu.MenuPlayState);
			Assert.Equal(0, Globe.ZoneIndex);
			// The globe lands on zone 0, level index 2, with the dot object named "1.2" selected.
			Assert.Equal(2, Globe.LevelIndex);
			Assert.Same(GameObject.Find("1.2"), Globe.LevelDot);
			Assert.Equal("DotNormalSelected", Globe.LevelDot.GetComponent<Renderer>().sharedMaterial.name);
			// Exactly one unlock effect clone must exist under zone 1's dots.
			Assert.Single(Globe.dotHolderZone1.GetComponentsInChildren<Transform>(), t => t.name == "LevelUnlockedEffect(Clone)");
			Assert.Equal("3", GameObject.Find("SubSubCrumb").GetComponent<SpriteText>().Text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ScoresScreenShowsTotalsBuildsTheRowsOfPlayedLevelsAndSwipesMoveItsHighlight()
		{
			StartMenu(stats =>
			{
				// Five levels are unlocked; slot 0 is bronze with 500 points and slot 3 is silver
				// with 42.5 s.
				stats.SaveLevelUnlock(5);
				Saved(0, StatsManager.MedalType.Bronze, score: 500);
				Saved(3, StatsManager.MedalType.Silver, time: 42.5f);
			});

			// One left swipe from Play selects Scores, and the tap enters it.
			Swipe("left");
			Tap();
			Assert.Equal(MainMenuManager.MenuStates.ScoresIn, Menu.MenuState);
			Assert.True(Menu.buttonPrompts.GlobalHolder.activeSelf);
			HighScoresManager scores = Menu.highScoresManager;
			Assert.Equal("1", scores.totalBronze.Text);
			Assert.Equal("1", scores.totalSilver.Text);
			Assert.Equal("0", scores.totalGold.Text);
			Assert.Equal("500", scores.totalScore.Text);
			// The total time shows two decimals, while the level row below shows 42.5s.
			Assert.Equal("42.50s", scores.totalTime.Text);
			Assert.True(scores.PleaseLogin.activeSelf);

			Transform[] holders = scores.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("zoneHolder_")).ToArray();
			// There is one holder per zone, ordered by name because search order is not relied on.
			Assert.Equal(new[] { "zoneHolder_0", "zoneHolder_1", "zoneHolder_2", "zoneHolder_3" }, holders.Select(h => h.name).OrderBy(n => n));
			Transform zone1 = holders.Single(h => h.name == "zoneHolder_0");
			Assert.Equal(Locale.Text(Locale.L.ZONE_1), zone1.Find("ZoneTitle").GetComponent<HighScoreZoneTitle>().titleField.Text);
			LevelScoreNormal first = zone1.Find("0. Normal").GetComponent<LevelScoreNormal>();
			Assert.Equal("500", first.scoreField.Text);
			Assert.Same(first.bronzeMedal, first.medalRenderer.sharedMaterial);
			LevelScoreSpeed speed = zone1.Find("3. Speed").GetComponent<LevelScoreSpeed>();
			Assert.Equal("42.5s", speed.timeField.Text);
			Assert.Same(speed.silverMedal, speed.medalRenderer.sharedMaterial);
			// With five unlocked levels, rows exist up to "4. Disaster" but not "5. Speed", and
			// zone 1's holder has no rows.
			Assert.NotNull(zone1.Find("4. Disaster"));
			Assert.Null(zone1.Find("5. Speed"));
			Assert.Equal(0, holders.Single(h => h.name == "zoneHolder_1").childCount);

			// Swiped up, the highlight steps past the total time (shown from level 30) onto the first level row;
			// down, back onto the total score, drawn narrower; left, a zone on, which from the totals is that row.
			GameObject highlight = scores.highlight;
			Assert.False(highlight.activeSelf);
			Swipe("up");
			Assert.True(highlight.activeSelf);
			Assert.Equal(Vector3.one, highlight.transform.localScale);
			Vector3 row = highlight.transform.position;
			Swipe("down");
			Assert.Equal(new Vector3(0.6f, 1f, 1f), highlight.transform.localScale);
			Assert.NotEqual(row, highlight.transform.position);
			Swipe("left");
			Assert.Equal(row, highlight.transform.position);

			Tap();
			// A tap on a row goes one level deeper, and each BackBtn press climbs back one level.
			// At the top the highlight is hidden.
			Assert.Equal(MainMenuManager.MenuStates.ScoresInIn, Menu.MenuState);
			TapButton("BackBtn");
			Assert.Equal(MainMenuManager.MenuStates.ScoresIn, Menu.MenuState);
			Assert.True(Menu.backButton.gameObject.activeSelf);
			TapButton("BackBtn");
			Assert.Equal(MainMenuManager.MenuStates.Scores, Menu.MenuState);
			Assert.False(highlight.activeSelf);

			// Entered again, the highlight steps through each shown row once, then wraps to the total score.
			Tap();
			// Down first puts the highlight on the total score. The four up swipes must then land
			// on four different positions.
			Swipe("down");
			List<Vector3> rows = new List<Vector3>();
			for (int step = 0; step < 4; step++)
			{
				Swipe("up");
				rows.Add(highlight.transform.position);
			}
			Assert.Equal(4, rows.Distinct().Count());
			// A fifth up swipe wraps back to the total score, drawn at the narrower 0.6 width.
			Swipe("up");
			Assert.Equal(new Vector3(0.6f, 1f, 1f), highlight.transform.localScale);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void SettingsSliderPlaysAtTheNewVolumeAndBackSavesIt()
		{
			StartMenu();
			TapButton("SettingsBtn");
			Engine.RunSeconds(1f);
			Assert.Equal(MainMenuManager.MenuStates.SettingsIn, Menu.MenuState);
			SettingsPage page = Menu.settingsPage;
			// On entry the first title uses the selected font, while the second title's background
			// uses the deselected material.
			Assert.Same(page.SelectedFontMaterial, page.Titles[0].GetComponent<Renderer>().sharedMaterial);
			Assert.Same(page.DeSelectedBgMaterial, page.TitleBgs[1].GetComponent<Renderer>().sharedMaterial);
			// Index 1 of the slider controls is the effects slider, and it starts at the saved
			// SfxLevel.
			Slider sfx = page.sliderControls[1];
			Assert.Equal(Stats.SfxLevel, sfx.value);

			Vector3[] corners = new Vector3[4];
			((RectTransform)sfx.transform).GetWorldCorners(corners);
			float y = (corners[0].y + corners[2].y) / 2f;
			// Drags from 5 px inside the right end to a quarter of the way along.
			Commands.Drag(new Vector2(corners[2].x - 5f, y), new Vector2(Mathf.Lerp(corners[0].x, corners[2].x, 0.25f), y));
			// While the finger is down, the change sound plays at the slider's new 0.25 volume.
			AudioSource demo = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip == page.AudioChange);
			Assert.True(demo.isPlaying);
			Assert.Equal(0.25f, demo.volume, 2);
			Commands.Release();
			Assert.Equal(0.25f, sfx.value, 2);
			// Stats keeps its earlier 0.7 until the section is left.
			Assert.Equal(0.7f, Stats.SfxLevel, 2);

			// Back stores 0.25, stops the demo sound and writes it into the SettingsSave
			// preference.
			TapButton("BackBtn");
			Assert.Equal(0.25f, Stats.SfxLevel, 2);
			Assert.False(demo.isPlaying);
			Assert.Contains("<SfxVolume>0.25", PlayerPrefs.GetString("SettingsSave"));

			// Re-entering shows the slider at the stored value.
			Tap();
			Assert.Equal(MainMenuManager.MenuStates.SettingsIn, Menu.MenuState);
			Assert.Equal(0.25f, sfx.value, 2);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LeavingSettingsKeepsTheSavedMouseControl()
		{
			StartMenu();
			// The asserts below read these three arguments back as the music level, the effects
			// level and the mouse control flag.
			Stats.SetSettings(0.5f, 0.6f, true);
			TapButton("SettingsBtn");
			Engine.RunSeconds(1f);
			// Leaving settings without touching anything must keep all three values.
			TapButton("BackBtn");
			Assert.Equal(MainMenuManager.MenuStates.Settings, Menu.MenuState);
			Assert.True(Stats.PcMouseControl);
			Assert.Equal(0.5f, Stats.MusicLevel);
			Assert.Equal(0.6f, Stats.SfxLevel);
		}

		[Fact]
		public void CreditsLinkOpensTheCreditsWithTheirTexts()
		{
			MenuMessage message = new MenuMessage();
			message.NextLevel = null;
			// A null NextLevel with the Credits state opens the credits section directly.
			message.NextMenuState = MainMenuManager.MenuStates.Credits;
			StartMenu(stats =>
			{
				// The last slot is saved as gold, and with it the completed stars show inside
				// credits and hide after back.
				stats.SaveLevelUnlock(32);
				Saved(31, StatsManager.MedalType.Gold, score: 10);
			}, message);

			Assert.Equal(MainMenuManager.MenuStates.CreditsIn, Menu.MenuState);
			Assert.Equal(Locale.Text(Locale.L.DESIGN_BY), Menu.creditsManager.designLabel.Text);
			Assert.Equal(Locale.Text(Locale.L.SPONSORED_BY), Menu.creditsManager.sponsoredLabel.Text);
			Assert.True(Menu.CompletedStars.activeInHierarchy);

			TapButton("BackBtn");
			Assert.Equal(MainMenuManager.MenuStates.Credits, Menu.MenuState);
			Assert.False(Menu.CompletedStars.activeInHierarchy);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BackersButtonOpensTheBackersList()
		{
			StartMenu();
			TapButton("BackersBtn");
			Engine.RunSeconds(1f);
			Assert.Equal(MainMenuManager.MenuStates.BackersIn, Menu.MenuState);
			// Opening the backers section moves the menu camera to y 403.
			Assert.Equal(403f, Menu.MenuCamGo.transform.position.y, 1);
			BackersList backers = Object.FindObjectOfType<BackersList>();
			// The first column starts with Backer 001 and the sixth column ends with Backer 147.
			Assert.StartsWith("Backer 001\nBacker 002", backers.BackersTextOne.Text);
			Assert.EndsWith("Backer 146\nBacker 147", backers.BackersTextSix.Text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TapOnPangeaOpensTheDonationPage()
		{
			StartMenu();
			TapButton("SharkBtn");
			Engine.RunSeconds(1f);
			Assert.Equal(MainMenuManager.MenuStates.SosIn, Menu.MenuState);

			// A tap near the corner must not open any link, while a tap at the centre logs an
			// OpenURL call.
			Tap(1200f, 650f);
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("OpenURL"));
			Tap();
			Assert.Contains("OpenURL: https://www.pangeaseed.foundation/donate/", Engine.Log);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BackKeyAtTheTopOpensTheQuitDialogNoClosesItYesQuits()
		{
			StartMenu();
			TapButton("SettingsBtn");
			Engine.RunSeconds(1f);
			// Inside a section the back key does not open the quit dialog.
			BackKey();
			Assert.False(Menu.ExitMenu.gameObject.activeSelf);
			TapButton("BackBtn");

			// At the top level the back key opens the quit dialog with the exit text.
			BackKey();
			Assert.True(Menu.ExitMenu.gameObject.activeSelf);
			Assert.Equal(MainMenuManager.MenuPlayStates.ExitMenu, Menu.MenuPlayState);
			Assert.Equal(Locale.Text(Locale.L.EXIT_GAME), Menu.ExitMenu.ExitGameText.Text);

			// A centre tap answers no: the dialog closes, the play state resets and nothing quits.
			Tap();
			Assert.False(Menu.ExitMenu.gameObject.activeSelf);
			Assert.Equal(MainMenuManager.MenuPlayStates.Unselected, Menu.MenuPlayState);
			Assert.Equal(MainMenuManager.MenuStates.Settings, Menu.MenuState);
			Assert.False(Engine.QuitRequested);

			BackKey();
			// After reopening, a left swipe moves the choice within the dialog while the menu
			// stays on Settings, and the tap then quits.
			Swipe("left");
			Assert.Equal(MainMenuManager.MenuStates.Settings, Menu.MenuState);
			Tap();
			Assert.True(Engine.QuitRequested);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>Leaderboard uploads and achievements, reached from a level's complete screen and play.</summary>
	public class ScoresAndTrophiesTests : FreshPrefs
	{
		/// <summary>Starts the game and loads a level as the globe does, then runs its intro into play.</summary>
		static void PlayLevel(string name, float introSeconds = 0.1f)
		{
			Scenes.Start(SystemLanguage.English);
			// By default the boot runs only 0.1 s; a longer intro lets the leaderboard's startup
			// log lines appear first.
			Engine.RunSeconds(introSeconds);
			if (!StatsManager.Instance.HaveLoadedStats)
			{
				StatsManager.Instance.SetupStats();
				Engine.RunFrames(2);
			}
			Engine.RegisterScene("Empty", () => { });
			Engine.LoadScene("Empty");
			FTCore.Instance.LoadScene(name, null);
			// Ten seconds cover the load and the countdown, after which the level must be in
			// Playing.
			Engine.RunSeconds(10f);
			Assert.Equal(name, Engine.LoadedScene);
			Assert.Equal(GameManager.States.Playing, GameManager.Instance.State);
		}

		/// <summary>The two end hints the fish swims through, then the complete screen.</summary>
		static void FinishLevel()
		{
			// Calls both end steps directly and in order, so no swimming is needed, then waits 3 s
			// for the complete screen.
			GameManager.Instance.StartPreLevelComplete();
			GameManager.Instance.StartLevelComplete();
			Engine.RunSeconds(3f);
		}

		static string Board(int index)
		{
			// Reads the board name at the given index from the MobileLeaderBoard found in the
			// scene.
			return Object.FindObjectOfType<MobileLeaderBoard>().levelLeaderBoardNames[index];
		}

		[Fact]
		public void CompletingLevel30SavesItAndUploadsToItsOwnBoard()
		{
			// Five seconds of intro let the leaderboard log its failed hello, which leaves the
			// user unauthenticated.
			PlayLevel("4.5", 5f);
			Assert.Contains("MOBILE LEADERBOARD HELLO : success = False", Engine.Log);
			MobileLeaderBoard leaderboard = GameObject.FindGameObjectWithTag("MobileManager").GetComponent<MobileLeaderBoard>();
			Assert.False(leaderboard.UserAuthed);
			Assert.Equal(30, GameManager.Instance.LevelSettings.levelId);
			FinishLevel();
			// Level id 30 is saved in slot 29 and reports to board index 25. With no authenticated
			// user the report logs a failure.
			SaveLevel saved = StatsManager.Instance.SavedLevels[29];
			Assert.True(saved.LevelTime > 0f);
			Assert.Contains(Engine.Log, l => l.StartsWith("Reporting score ") && l.EndsWith(" on leaderboard " + Board(25)));
			Assert.Contains("Failed to report score", Engine.Log);
			Assert.Empty(Engine.Errors);
		}

		[Theory]
		[InlineData("1.3", 3)]
		[InlineData("1.5", 4)]
		[InlineData("2.5", 11)]
		[InlineData("4.7", 27)]
		public void LevelsAfterADisasterUploadToTheirOwnBoard(string level, int board)
		{
			PlayLevel(level);
			// Sets a score of 500 before finishing; exactly one report line must then name the
			// level's board.
			StatsManager.Instance.Score = 500;
			FinishLevel();
			Assert.Contains(Engine.Log, l => l.StartsWith("Reporting score ") && l.EndsWith(" on leaderboard " + Board(board)));
			Assert.Equal(1, Engine.Log.Count(l => l.StartsWith("Reporting score ")));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void HundredthKillReportsItsTrophy()
		{
			PlayLevel("1.0");
			StatsManager.Instance.Kills = 99;
			// The player's single bite attack, found even if inactive; Single throws if there is
			// none or more than one.
			Attack bite = GameManager.Instance.Player.GetComponentsInChildren<AttackPlayer>(true).Single();
			// The first creature with a StatsMessage is killed directly through OnDeath with the
			// player's bite.
			Actor creature = Object.FindObjectsOfType<StatsMessage>().First().GetComponent<Actor>();
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("TrophyUnlocked"));

			creature.OnDeath(bite);
			// That kill takes the count from 99 to 100, which logs the HundredCreatures trophy
			// call and a False result.
			Assert.Equal(100, StatsManager.Instance.Kills);
			Assert.Contains("TrophyUnlocked called for : HundredCreatures", Engine.Log);
			Assert.Contains("TrophyUnlocked : False", Engine.Log);
			Assert.Empty(Engine.Errors);
		}
	}
}
