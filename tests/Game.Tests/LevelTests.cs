/*
 * Plays whole levels inside the host engine frame by frame and checks game state, HUD text, saved
 * progress and logged errors. LoadLevel boots the game, sets up stats and loads a level through
 * FTCore's loading path. Play then also waits through the intro into Playing. Tests send touch
 * input through Commands and move time forward with Engine.Step, RunFrames or RunSeconds. RunUntil
 * is the shared wait: it steps until a condition holds or a frame budget derived from seconds runs
 * out, then asserts. Most tests finish by asserting that Engine.Errors is empty.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>A normal level played through the host's level layout and its touch commands.</summary>
	public class LevelTests : FreshPrefs
	{
		// The middle of the screen, where a finger starts a drag.
		static readonly Vector2 Centre = new Vector2(640f, 360f);

		/// <summary>
		/// Reads GameManager.Instance on every access, so after a restart or reload it returns the
		/// new scene's manager rather than one kept from before.
		/// </summary>
		static GameManager Game
		{
			get { return GameManager.Instance; }
		}

		/// <summary>
		/// Dereferences GameManager.Instance, so it throws if no level's manager exists yet; tests
		/// read it only after Play or a load has waited for one.
		/// </summary>
		static ActorPlayer Fish
		{
			get { return GameManager.Instance.Player; }
		}

		/// <summary>Boots as the player does, then loads the level the way the globe does, through the loading screen.</summary>
		internal static void LoadLevel(string name)
		{
			// The boot frames must create StatsManager.Instance, because SetupStats is called on
			// it straight after.
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(5);
			StatsManager.Instance.SetupStats();
			Engine.RunFrames(2);
			LoadAgain(name);
		}

		internal static void LoadAgain(string name)
		{
			// Passes no menu message, then waits up to 5 s until the engine reports this scene
			// loaded and a GameManager instance exists.
			FTCore.Instance.LoadScene(name, null);
			RunUntil(() => Engine.LoadedScene == name && GameManager.Instance != null, 5f);
		}

		/// <summary>Loads the level and waits through its countdown.</summary>
		internal static void Play(string name)
		{
			LoadLevel(name);
			// Allows up to 10 s for the intro countdown to hand over to Playing.
			RunUntil(() => Game.State == GameManager.States.Playing, 10f);
		}

		internal static void RunUntil(Func<bool> done, float seconds)
		{
			// The budget is seconds divided by the frame time, truncated; with a 0.02 s frame, 5 s
			// gives 250 steps. The condition is checked before each step, so a condition that
			// already holds steps no frames. Any side effects in done run on every check.
			for (int frames = (int)(seconds / Engine.FrameTime); frames > 0 && !done(); frames--)
			{
				Engine.Step();
			}
			// Re-evaluates done once more, so a condition first met on the last allowed step still
			// passes.
			Assert.True(done(), "not reached in " + seconds + " s");
		}

		static void SwimTo(float x)
		{
			// One held drag 200 px to the right. The finger stays down afterwards, so callers
			// release it themselves when they need the touch to end, for example to bite.
			Commands.Drag(Centre, Centre + new Vector2(200f, 0f));
			// Steps up to 20 s until the fish's x reaches the target.
			RunUntil(() => Fish.transform.position.x >= x, 20f);
		}

		static string HudText(Func<HudManager, Text> field)
		{
			// Takes a selector so each test can name the HUD Text field it reads.
			return field(HudManager.Instance).text;
		}

		[Fact]
		public void TheCountdownRunsThreeTwoOneThenTheLevelPlays()
		{
			// Uses LoadLevel rather than Play so the intro state can still be observed.
			LoadLevel("1.0");
			RunUntil(() => Game.State == GameManager.States.LevelIntro, 2f);
			// At the intro the level's star count equals the first entry of Zone1Stars and its
			// hoop count is 2.
			Assert.Equal(LevelCollectibles.Zone1Stars[0], StatsManager.Instance.StarsInLevel);
			Assert.Equal(2, StatsManager.Instance.HoopsInLevel);
			Assert.False(HudManager.Instance.hudCanvas.activeSelf);

			var lights = new System.Collections.Generic.List<int>();
			// Polling records each distinct countdown value in the order it is first seen. This
			// happens as a side effect of the condition, which RunUntil evaluates on every frame.
			RunUntil(() =>
			{
				if (!lights.Contains(HudManager.Instance.getCountDown()))
				{
					lights.Add(HudManager.Instance.getCountDown());
				}
				return Game.State == GameManager.States.Playing;
			}, 10f);

			Assert.Equal(new[] { 5, 0, 1, 2 }, lights);
			Assert.False(GameObject.Find("TrafficLights"));
			Assert.True(HudManager.Instance.hudCanvas.activeSelf);
			// The fish's Swim state is checked only after one more frame.
			Engine.Step();
			Assert.Equal(ActorPlayer.States.Swim, Fish.State);
			// The background music plays from an AudioSource on the fish and must be the level
			// settings' BgMusic clip.
			AudioSource music = Fish.GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.Same(Game.LevelSettings.BgMusic, music.clip);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AHeldDragSwimsTheFishAndAFurtherDragBoostsIt()
		{
			Play("1.1");
			Vector3 start = Fish.transform.position;
			// A short 60 px drag must move the fish more than one unit in a second while Boost
			// stays at zero.
			Commands.Drag(Centre, Centre + new Vector2(60f, 0f));
			Engine.RunSeconds(1f);
			float slow = Fish.transform.position.x - start.x;
			Assert.True(slow > 1f, "moved " + slow);
			Assert.Equal(0f, Fish.Boost);

			start = Fish.transform.position;
			// A 300 px drag must raise Boost above 0.9 and cover over 1.5 times the slow distance
			// in the same time.
			Commands.Drag(Centre, Centre + new Vector2(300f, 0f));
			Engine.RunSeconds(1f);
			float fast = Fish.transform.position.x - start.x;
			Assert.True(Fish.Boost > 0.9f);
			Assert.True(fast > slow * 1.5f, "slow " + slow + ", boosted " + fast);

			// An upward screen drag must lift the fish more than one unit within half a second.
			Commands.Drag(Centre, Centre + new Vector2(0f, 150f));
			float y = Fish.transform.position.y;
			Engine.RunSeconds(0.5f);
			Assert.True(Fish.transform.position.y > y + 1f);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BitingACreatureAddsItsPointsToTheScoreAndTheHud()
		{
			Play("1.1");
			// Stops at x 9.5 with the drag still held.
			SwimTo(9.5f);
			// Lifting the finger ends a touch, and a touch's end bites.
			float before = Fish.Health;
			Commands.Release();
			// Allows only one second for any score, so the bite has to come from the release
			// itself.
			RunUntil(() => StatsManager.Instance.Score != 0, 1f);
			// The cod's nutrition (10) less the few frames' drain.
			Assert.InRange(Fish.Health - before, 4f, 10f);
			// Runs a further second before searching the scene, by which time no cod is left short
			// of x 20.
			Engine.RunSeconds(1f);

			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AISimple>(), a => a.name == "Cod" && a.transform.position.x < 20f);
			// One kill is worth 50 points, and the HUD's numeric field shows the same value.
			Assert.Equal(50, StatsManager.Instance.Score);
			Assert.Equal(1, StatsManager.Instance.Kills);
			Assert.Equal("50", HudText(h => h.numeric));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void StarsAndHoopsAreCountedTheEndShowsTheResultsAndContinueGoesToTheGlobe()
		{
			Play("1.0");
			// Stops 5 units before PreLevelCompleteX, where the collected counters and their HUD
			// fields must still read zero. The drag stays held, so the fish keeps swimming into
			// the end.
			SwimTo(LevelScenes.PreLevelCompleteX - 5f);
			Assert.Equal(0, StatsManager.Instance.Stars);
			Assert.Equal(0, StatsManager.Instance.Hoops);
			Assert.Equal("0", HudText(h => h.numericStars));
			Assert.Equal("0", HudText(h => h.numericHoops));

			// GetInFocus is null-checked before GetComponent, because nothing may be in focus
			// while screens change.
			RunUntil(() => FTScreenManager.Instance.GetInFocus() != null && FTScreenManager.Instance.GetInFocus().GetComponent<LevelComplete>() != null, 10f);
			Engine.RunSeconds(0.5f);
			Assert.Equal(GameManager.States.LevelComplete, Game.State);
			// VisibleTexts yields "Name: text" strings, which is the form the Contains checks
			// below use.
			string[] shown = Scenes.VisibleTexts().ToArray();
			// The cod by the attack tip is eaten on the way.
			Assert.Contains("Score: 50", shown);
			Assert.Contains("StarsCollected: 100", shown);
			Assert.Contains("HoopsCollected: 2", shown);
			Assert.Contains("PerfectHoopsText: PERFECT!", shown);
			// Slot 0 holds level 1.0's results, with both hoop ids saved in any order, and the
			// stats' Level has moved on to 2.
			SaveLevel saved = StatsManager.Instance.GetSavedLevel(0);
			Assert.Equal(100, saved.Stars);
			Assert.Equal(2, saved.Hoops);
			Assert.Equal(new[] { 1, 2 }, saved.HoopsCollectedIds.OrderBy(i => i));
			Assert.Equal(2, StatsManager.Instance.Level);

			Assert.Empty(Engine.Errors);

			// The named button must be pressed, and the next menu must open at 1.1 in the Play
			// section.
			Assert.True(Commands.Press("continue"));
			RunUntil(() => Engine.LoadedScene == "MainMenu", 10f);
			Assert.Equal("1.1", FTCore.Instance.MenuDefaults.NextLevel);
			Assert.Equal(MainMenuManager.MenuStates.Play, FTCore.Instance.MenuDefaults.NextMenuState);

			// Played again, the level holds only what is still to collect.
			LoadAgain("1.0");
			RunUntil(() => Game.State == GameManager.States.LevelIntro, 2f);
			Assert.Equal(0, StatsManager.Instance.StarsInLevel);
			Assert.Equal(0, StatsManager.Instance.HoopsInLevel);
			// The collectible under Hoop1 reports itself as already collected on the replay.
			Assert.True(GameObject.Find("Hoop1").GetComponentInChildren<Collectible>().IsCollected);
		}

		[Fact]
		public void AFinishWithEnoughPointsShowsItsMedalAndSavesTheScore()
		{
			Play("1.1");
			// The medal goes up one step at each score change.
			StatsManager.Instance.Score += 150;
			StatsManager.Instance.Score += 100;
			Assert.Equal(StatsManager.MedalType.Silver, StatsManager.Instance.Medal);
			// Swims to the full LevelCompleteX rather than stopping short of the end.
			SwimTo(LevelScenes.LevelCompleteX);
			RunUntil(() => FTScreenManager.Instance.GetInFocus() != null && FTScreenManager.Instance.GetInFocus().GetComponent<LevelComplete>() != null, 10f);
			Engine.RunSeconds(0.5f);
			LevelComplete complete = FTScreenManager.Instance.GetInFocus().GetComponent<LevelComplete>();
			Assert.Same(complete.silverMedal, complete.medalSprite.sprite);
			Assert.True(complete.medalSprite.gameObject.activeInHierarchy);
			Assert.Equal("250", complete.scoreField.text);
			// The high score message may appear after the screen opens, so the test waits up to 3
			// s for it.
			RunUntil(() => complete.highScoreMsgField.text == "HIGHSCORE!", 3f);
			// Slot 1 holds level 1.1 with the 250 score and the silver medal.
			SaveLevel saved = StatsManager.Instance.GetSavedLevel(1);
			Assert.Equal(250, saved.Score);
			Assert.Equal(StatsManager.MedalType.Silver, saved.Medal);
			Assert.Empty(Engine.Errors);

			Assert.True(Commands.Press("restart"));
			// Game is null-checked in the condition because it can be missing while the scene is
			// reloading.
			RunUntil(() => Engine.LoadedScene == "1.1" && Game != null && Game.State == GameManager.States.LevelIntro, 10f);
		}

		[Fact]
		public void HealthDrainsAndAtZeroTheFishDiesAndStartsAgainInPlace()
		{
			Play("1.1");
			Vector3 start = Fish.transform.position;
			float full = Fish.Health;
			Engine.RunSeconds(1f);
			// One second of play must drain between 10 and 25 health.
			Assert.InRange(Fish.Health, full - 25f, full - 10f);

			SwimTo(20f);
			// Leaves one health point, so the drain alone brings death within a second.
			Fish.Health = 1f;
			RunUntil(() => Fish.State == ActorPlayer.States.Death, 1f);
			Assert.False(HudManager.Instance.hudCanvas.activeSelf);
			// Releases the drag left held by SwimTo before the level restarts.
			Commands.Release();
			RunUntil(() => Game.State == GameManager.States.LevelIntro, 4f);
			// After the restart the fish is back at its starting position with full health and a
			// zero score.
			Assert.Equal(start, Fish.transform.position);
			Assert.Equal(Fish.MaxHealth, Fish.Health);
			Assert.Equal(0, StatsManager.Instance.Score);
			RunUntil(() => Game.State == GameManager.States.Playing, 10f);
			Engine.Step();
			Assert.Equal(ActorPlayer.States.Swim, Fish.State);
			Assert.True(HudManager.Instance.hudCanvas.activeSelf);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ThreeFingersPauseAndTheMenuResumesRestartsAndExits()
		{
			Play("1.0");
			Commands.Pause();
			Engine.RunSeconds(0.5f);
			// The pause must set IsPaused and put an InGameMenu in focus.
			Assert.True(Game.IsPaused);
			Assert.NotNull(FTScreenManager.Instance.GetInFocus().GetComponent<InGameMenu>());
			Assert.Contains("ButtonText: RESUME", Scenes.VisibleTexts());
			Vector3 at = Fish.transform.position;
			float health = Fish.Health;
			// A further paused second must leave both the fish's position and its health
			// unchanged.
			Engine.RunSeconds(1f);
			Assert.Equal(at, Fish.transform.position);
			Assert.Equal(health, Fish.Health);

			// CONTROLS shows the instructions with their Close prompt; a tap closes them and the menu stays.
			Assert.True(Commands.Press("controls"));
			Engine.RunSeconds(0.5f);
			Assert.Contains("CloseText: CLOSE", Scenes.VisibleTexts());
			// The check right after the tap runs without a frame step, and the game must still be
			// paused afterwards.
			Commands.Tap(Centre);
			Assert.DoesNotContain("CloseText: CLOSE", Scenes.VisibleTexts());
			Assert.True(Game.IsPaused);

			Assert.True(Commands.Press("resume"));
			Engine.RunSeconds(0.5f);
			Assert.False(Game.IsPaused);
			// Resuming gives focus back to the GameManager's object, and health drains again.
			Assert.Same(Game.gameObject, FTScreenManager.Instance.GetInFocus().gameObject);
			Assert.True(Fish.Health < health);

			Assert.Empty(Engine.Errors);

			// Keeps the old manager so the wait can tell the reloaded level's manager apart from
			// it.
			GameManager before = Game;
			Commands.Pause();
			Engine.RunSeconds(0.5f);
			Assert.True(Commands.Press("restart"));
			RunUntil(() => Game != null && Game != before && Game.State == GameManager.States.LevelIntro, 10f);
			Assert.Equal("1.0", Engine.LoadedScene);

			RunUntil(() => Game.State == GameManager.States.Playing, 10f);
			// Pauses once more so exit can be pressed, which must return to MainMenu.
			Commands.Pause();
			Engine.RunSeconds(0.5f);
			Assert.True(Commands.Press("exit"));
			RunUntil(() => Engine.LoadedScene == "MainMenu", 10f);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LevelOneShowsTheSwimTipUntilTheFishSwims()
		{
			Play("1.0");
			// Gives the first tip 1.2 s to appear; its tick image stays hidden until the fish
			// swims.
			Engine.RunSeconds(1.2f);
			InGameTip tip = UnityEngine.Object.FindObjectOfType<InGameTip>();
			Assert.True(tip.isDisplaying());
			Assert.Equal(Locale.Text(Locale.L.GAME_TIP_SWIM_PC_1), tip.TipText.text);
			Assert.False(tip.TipImage.activeSelf);

			// The tick is checked straight after the drag with no extra step.
			Commands.Drag(Centre, Centre + new Vector2(200f, 0f));
			Assert.True(tip.TipImage.activeSelf, "the tick shows once the fish swims");
			// Lifting the finger bites; a tap then stops the fish before it reaches the next tip.
			Commands.Release();
			Commands.Tap(Centre);
			// Allows the tip's own hide time plus one second for its object to go inactive.
			RunUntil(() => !tip.gameObject.activeSelf, tip.TipHideTime + 1f);
			Assert.False(tip.isDisplaying());

			// The next tip waits at its trigger along the way.
			SwimTo(25f);
			Assert.True(tip.isDisplaying());
			Assert.Equal(Locale.Text(Locale.L.GAME_TIP_SWIMFAST_PC_1), tip.TipText.text);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void LevelOnesAttackTipTicksWhenTheFishMeetsAMovingFishToEat()
		{
			Play("1.0");
			InGameTip tip = UnityEngine.Object.FindObjectOfType<InGameTip>();
			// The drag stays held here with no release, yet the attack tip's tick appears and the
			// score reaches 50 within a second each.
			SwimTo(GameObject.Find("TipHintAttack").transform.position.x);
			Assert.Equal(Locale.Text(Locale.L.GAME_TIP_ATTACK_PC_1), tip.TipText.text);
			RunUntil(() => tip.TipImage.activeSelf, 1f);
			RunUntil(() => StatsManager.Instance.Score == 50, 1f);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void OnlyLevelOneHasTips()
		{
			Play("1.1");
			// Even 1.5 s into level 1.1 no InGameTip exists in the scene.
			Engine.RunSeconds(1.5f);
			Assert.Null(UnityEngine.Object.FindObjectOfType<InGameTip>());
			Assert.Empty(Engine.Errors);
		}

		[Theory]
		[InlineData("1.1", ActorPlayer.SpecialMoves.DashDeath, ActorPlayer.States.DashDeath)]
		[InlineData("1.2", ActorPlayer.SpecialMoves.SkyDive, ActorPlayer.States.SkyDive)]
		[InlineData("1.6", ActorPlayer.SpecialMoves.ZagZag, ActorPlayer.States.ZagZag)]
		[InlineData("1.7", ActorPlayer.SpecialMoves.ViolenceVortex, ActorPlayer.States.ViolenceVortex)]
		public void EatingTheSpecialMoveFishSendsTheFishAlongItsPath(string level, ActorPlayer.SpecialMoves move, ActorPlayer.States state)
		{
			Play(level);
			// Single requires each listed level to hold exactly one giver of that move, otherwise
			// it throws.
			StatsMessage giver = UnityEngine.Object.FindObjectsOfType<StatsMessage>().Single(s => s.SpecialMove == move);
			// The points and the bite collider size are recorded before the bite, so they can be
			// compared while the move runs and after it.
			int points = giver.points;
			Vector3 biteSize = Fish.biteCollider.size;
			// Stops 2.5 units short of the giver, then ends the touch and taps.
			SwimTo(giver.transform.position.x - 2.5f);
			Commands.Release();
			Commands.Tap(Centre);
			RunUntil(() => Fish.State == state, 1f);
			Assert.Equal(points, StatsManager.Instance.Score);
			if (move == ActorPlayer.SpecialMoves.DashDeath)
			{
				// A DashDeath must run at 90 to 100 percent of attackDashDeathSpeed.
				Assert.InRange(Fish.Speed, Fish.attackDashDeathSpeed * 0.9f, Fish.attackDashDeathSpeed);
			}
			Assert.True(Game.GameCamera.IsSpecialMoveCam);
			// The move's name board goes round the fish.
			GalmeviaBoard board = UnityEngine.Object.FindObjectOfType<GalmeviaBoard>();
			// The board shows the enum name upper-cased with an exclamation mark, so DashDeath
			// reads "DASHDEATH!".
			Assert.Equal(move.ToString().ToUpperInvariant() + "!", board.GetComponent<SpriteText>().Text);
			Engine.Step();
			// One step later the board sits exactly at the fish's position.
			Assert.Equal(Fish.transform.position, board.transform.position);
			if (move == ActorPlayer.SpecialMoves.ZagZag)
			{
				// Only ZagZag changes the bite collider while the move runs.
				Assert.NotEqual(biteSize, Fish.biteCollider.size);
			}
			// Back in Swim, the requested move must be cleared and the bite collider back to its
			// recorded size.
			RunUntil(() => Fish.State == ActorPlayer.States.Swim, 3f);
			Assert.Equal(ActorPlayer.SpecialMoves.None, Fish.RequestedSpecialMove);
			Assert.Equal(biteSize, Fish.biteCollider.size);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheHudWarnsOfLowHealthAndItsLossMarkerGoesOnceTheBarSettles()
		{
			Play("1.1");
			// GetComponentsInChildren(true) includes inactive objects, which lets the marker be
			// found while hidden; First throws if no such child exists.
			GameObject lose = HudManager.Instance.transform.GetComponentsInChildren<Transform>(true).First(t => t.name == "LoseHealthAnim").gameObject;
			Fish.BumpHealth(-580f, true);
			Engine.RunSeconds(0.1f);
			Assert.True(lose.activeSelf, "the bar is still falling");
			Assert.Equal("HEALTH LOW!", HudText(h => h.alertMessage));
			// After two seconds the eyes show Ill and the loss marker has gone.
			Engine.RunSeconds(2f);
			Assert.Equal(ActorPlayer.EyeStates.Ill, Fish.ReturnEyeState);
			Assert.False(lose.activeSelf, "the bar has caught up with the health");

			// A Func, so the check is evaluated again after death: any playing AudioSource with
			// the HUD's low health clip counts.
			Func<bool> alarm = () => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip == HudManager.Instance.AudioHealthLow);
			Assert.True(alarm());
			// Removes all remaining health at once.
			Fish.BumpHealth(-Fish.Health, true);
			Engine.RunSeconds(0.2f);
			Assert.Equal(ActorPlayer.States.Death, Fish.State);
			Assert.False(alarm(), "the alarm stays off after death");
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ASpeedLevelsMedalDropsWithTimeAndItsTimeLimitKillsTheFish()
		{
			Play("1.3");
			LevelSettings settings = Game.LevelSettings;
			// A speed level starts on Gold with no stars to collect.
			Assert.Equal(StatsManager.MedalType.Gold, StatsManager.Instance.Medal);
			Assert.Equal(0, StatsManager.Instance.StarsInLevel);
			// The medal must drop to Silver within 0.1 s of game time after goldThreshold.
			RunUntil(() => StatsManager.Instance.Medal == StatsManager.MedalType.Silver, settings.goldThreshold + 1f);
			Assert.InRange(Game.GameTime, settings.goldThreshold, settings.goldThreshold + 0.1f);
			RunUntil(() => StatsManager.Instance.Medal == StatsManager.MedalType.Bronze, 5f);
			RunUntil(() => StatsManager.Instance.Medal == StatsManager.MedalType.None, 5f);
			Assert.InRange(Game.GameTime, settings.bronzeThreshold, settings.bronzeThreshold + 0.1f);
			// Once every medal is lost the HUD reads "10:00" and health is still full.
			Assert.Equal("10:00", HudText(h => h.numeric));
			Assert.Equal(Fish.MaxHealth, Fish.Health);

			// The budget is the time left until speedTimeLimit plus half a second, and death must
			// come at exactly that limit.
			RunUntil(() => Fish.State == ActorPlayer.States.Death, settings.speedTimeLimit - settings.bronzeThreshold + 0.5f);
			Assert.Equal(settings.speedTimeLimit, Game.GameTime);
			RunUntil(() => Game.State == GameManager.States.LevelIntro, 4f);
			// The restart brings back Gold and a HUD reading of "30:00".
			Assert.Equal(StatsManager.MedalType.Gold, StatsManager.Instance.Medal);
			Assert.Equal("30:00", HudText(h => h.numeric));
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void FinishingASpeedLevelSavesItsTimeAndMedal()
		{
			Play("1.3");
			// One held 300 px drag is enough to reach the end of level 1.3.
			Commands.Drag(Centre, Centre + new Vector2(300f, 0f));
			RunUntil(() => FTScreenManager.Instance.GetInFocus() != null && FTScreenManager.Instance.GetInFocus().GetComponent<LevelComplete>() != null, 20f);
			Engine.RunSeconds(0.5f);
			// Rounds to two decimals: 12.3456 becomes 1234.56, rounds to 1235, then 12.35. The
			// saved time must equal this rounded value.
			float time = Mathf.Round(Game.GameTime * 100f) / 100f;
			Assert.True(time < Game.LevelSettings.goldThreshold, "finished in " + time);
			SaveLevel saved = StatsManager.Instance.GetSavedLevel(3);
			Assert.Equal(time, saved.LevelTime);
			Assert.Equal(StatsManager.MedalType.Gold, saved.Medal);
			Assert.Equal(100, saved.Percentage);
			// Waits a further 1.5 s for the results texts, where the score label reads TIME and
			// the score shows the time with an "s".
			Engine.RunSeconds(1.5f);
			string[] shown = Scenes.VisibleTexts().ToArray();
			Assert.Contains("ScoreLabel: TIME", shown);
			Assert.Contains("Score: " + time + "s", shown);
			Assert.Contains("HighScoreText: FASTEST!", shown);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ADisasterMovieShowsItsSubtitleThenReturnsToTheGlobeAtTheNextLevel()
		{
			// Boots through a level first, then loads the disaster scene directly by name.
			LoadLevel("1.0");
			FTCore.Instance.LoadScene("Disaster_America", null);
			RunUntil(() => Engine.LoadedScene == "Disaster_America", 5f);
			SpriteText subtitle = GameObject.Find("SubText").GetComponent<SpriteText>();
			RunUntil(() => subtitle.Text == Locale.Text(Locale.L.SUB_AMERICA), 2f);

			// Allows DisasterMovieTime plus 5 s before the return to MainMenu, which must be set
			// to open at 1.5 in Play.
			RunUntil(() => Engine.LoadedScene == "MainMenu", LevelScenes.DisasterMovieTime + 5f);
			Assert.Equal("1.5", FTCore.Instance.MenuDefaults.NextLevel);
			Assert.Equal(MainMenuManager.MenuStates.Play, FTCore.Instance.MenuDefaults.NextMenuState);
		}

		[Fact]
		public void AnEndingAlreadyWatchedShowsItsSkipPromptPlaysItsSubtitlesAndATapSkipsIt()
		{
			LoadLevel("1.0");
			// As the menu marks it once the game has been completed.
			StatsManager.Instance.HasWatchedEndMovie = true;
			FTCore.Instance.LoadScene("End", null);
			RunUntil(() => Engine.LoadedScene == "End", 5f);
			// The skip prompt must be visible within a second of the scene loading.
			RunUntil(() => Scenes.VisibleTexts().Contains("SkipText: SKIP"), 1f);
			SpriteText subtitle = GameObject.Find("SubText").GetComponent<SpriteText>();
			RunUntil(() => subtitle.Text == Locale.Text(Locale.L.SUB_END_1), 10f);

			// A tap skips to MainMenu, which is set to open on Credits.
			Commands.Tap(Centre);
			RunUntil(() => Engine.LoadedScene == "MainMenu", 5f);
			Assert.Equal(MainMenuManager.MenuStates.Credits, FTCore.Instance.MenuDefaults.NextMenuState);
			Assert.Empty(Engine.Errors);
		}
	}
}
