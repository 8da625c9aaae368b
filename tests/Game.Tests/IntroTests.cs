using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public abstract class FreshSaveTests : FreshPrefs
	{
		/// <summary>Runs frames until the condition holds; false if it does not within the time.</summary>
		protected static bool RunUntil(Func<bool> condition, float seconds)
		{
			for (int i = 0; i < seconds / Engine.FrameTime && !condition(); i++)
			{
				Engine.Step();
			}
			return condition();
		}

		protected static SplashScreens Splashes
		{
			get { return UnityEngine.Object.FindObjectOfType<SplashScreens>(); }
		}

		protected static bool Showing(int splash)
		{
			return Splashes.splashes[splash].activeSelf;
		}

		protected static string TextOf(string name)
		{
			return GameObject.Find(name).GetComponent<SpriteText>().Text;
		}
	}

	public class IntroTests : FreshSaveTests
	{
		const int Logo = 0, Saving = 1, Controller = 2, Movie = 3;

		[Fact]
		public void SplashesRunByThemselvesToTheMainMenuLoad()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.RunSeconds(1f);
			Assert.True(Showing(Logo));

			Assert.True(RunUntil(() => Showing(Saving), 2.5f));
			float savingFrom = Time.time;
			Engine.RunFrames(1);
			Assert.Equal("ACCESSING DISK", TextOf("SavingTitle"));
			Assert.True(RunUntil(() => Showing(Controller), 9f));
			Assert.InRange(Time.time - savingFrom, 8f, 8.1f);
			Engine.RunFrames(1);
			Assert.Equal("CONTROLLER NOT FOUND!", TextOf("ControllerTitle"));
			Assert.Equal("ONLY DOLPHINS USE KEYS.", TextOf("ControllerTipTwo"));

			Assert.True(RunUntil(() => Showing(Movie), 3.5f));
			Assert.True(RunUntil(() => TextOf("SubText") != "", 8.5f));
			Assert.Equal("\"WHEEEE!\"", TextOf("SubText"));

			Assert.True(RunUntil(() => Engine.Log.Contains("SHOW LOADING"), 4.5f));
			Assert.Equal(new[] { "splash name >> LogoMovie", "splash name >> ControllerNotification", "splash name >> IntroMovie" },
				Engine.Log.Where(l => l.StartsWith("splash name")));
			Assert.Equal("Intro", Engine.LoadedScene);
			Assert.Empty(Engine.Errors);

			Assert.True(RunUntil(() => Engine.LoadedScene != "Intro", 3.5f));
			Assert.Equal("MainMenu", Engine.LoadedScene);
		}

		[Fact]
		public void TapSkipsASplashOnlyWhereTheRulesAllow()
		{
			// First start: the saves are being made, so nothing can be skipped.
			Scenes.Start(SystemLanguage.English);
			Assert.True(RunUntil(() => Showing(Controller), 12f));
			Commands.Tap(new Vector2(640, 360));
			Assert.True(Showing(Controller));

			// Second start: the first splash still cannot be skipped; from the third on the skip prompt shows and a tap skips.
			Scenes.Start(SystemLanguage.English);
			Engine.RunSeconds(1f);
			Commands.Tap(new Vector2(640, 360));
			Assert.True(Showing(Logo));
			Assert.True(RunUntil(() => Showing(Controller), 5f));
			Engine.RunFrames(2);
			Assert.Equal("SKIP", TextOf("SkipText"));
			Commands.Tap(new Vector2(640, 360));
			Assert.True(Showing(Movie));
			Commands.Tap(new Vector2(640, 360));
			Assert.Contains("SHOW LOADING", Engine.Log);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void BindPromptResumeLoadsAgainAndExitHalts()
		{
			Scenes.Start(SystemLanguage.English);
			BindMenu bind = Splashes.BindChoice.GetComponent<BindMenu>();
			StatsManager stats = StatsManager.Instance;

			Assert.True(RunUntil(() => Showing(Saving), 3.5f));
			stats.CheckFirstLoadState = StatsManager.FirstLoadState.Bind;
			Engine.RunFrames(1);
			Assert.True(bind.gameObject.activeSelf);
			Assert.Equal(Locale.Text(Locale.L.BIND_MSG_1), bind.BindText.Text);
			Assert.Equal(StatsManager.FirstLoadState.UnKnown, stats.CheckFirstLoadState);

			// Resume (the first item) runs the stats load again.
			Engine.RunSeconds(0.3f);
			Commands.Tap(new Vector2(640, 360));
			Assert.False(bind.gameObject.activeSelf);
			Assert.Equal(StatsManager.FirstLoadState.RepeatLoad, stats.CheckFirstLoadState);

			// Exit (a swipe down to the second item) shows the halted message instead of the saving tip.
			Scenes.Start(SystemLanguage.English);
			bind = Splashes.BindChoice.GetComponent<BindMenu>();
			stats = StatsManager.Instance;
			Assert.True(RunUntil(() => Showing(Saving), 3.5f));
			stats.CheckFirstLoadState = StatsManager.FirstLoadState.Bind;
			Engine.RunSeconds(0.3f);
			Commands.Swipe(new Vector2(640, 460), new Vector2(640, 260));
			Commands.Tap(new Vector2(640, 360));
			Assert.False(bind.gameObject.activeSelf);
			Assert.Equal(Locale.Text(Locale.L.BIND_MSG_2), bind.TipText.Text);
			Assert.False(bind.LoadingMsg.activeSelf);
			Assert.Equal(StatsManager.FirstLoadState.UnKnown, stats.CheckFirstLoadState);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheSystemSettingsPushTheirInputMethodOnTheFirstFrame()
		{
			Scenes.Start(SystemLanguage.English);
			// The system object has woken; before its first frame the input manager holds another method than the settings' 0.
			InputManager.Instance.Method = 1;
			Engine.Step();
			Assert.Equal(0, InputManager.Instance.Method);
			Assert.Same(GameObject.Find("_System"), SettingsManager.Instance.gameObject);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>Records the screen messages its object receives.</summary>
	public class ScreenMessages : MonoBehaviour
	{
		public readonly List<string> Received = new List<string>();

		void OnScreenPushed() { Received.Add("OnScreenPushed"); }
		void OnScreenActivated() { Received.Add("OnScreenActivated"); }
		void OnScreenDeactivated() { Received.Add("OnScreenDeactivated"); }
		void OnScreenTransitionOnStart() { Received.Add("OnScreenTransitionOnStart"); }
		void OnScreenTransitionOnEnd() { Received.Add("OnScreenTransitionOnEnd"); }
		void OnScreenTransitionOutStart() { Received.Add("OnScreenTransitionOutStart"); }
		void OnScreenTransitionOffEnd() { Received.Add("OnScreenTransitionOffEnd"); }
		void OnRequestDestroy() { Received.Add("OnRequestDestroy"); }
	}

	public class ScreenTests : FreshSaveTests
	{
		[Fact]
		public void PushedScreenFreezesTheOneBelowAndPopRestoresIt()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(2);
			FTScreenManager screens = FTScreenManager.Instance;
			FTScreen intro = screens.FindScreen("IntroScreen");
			Assert.Same(intro, screens.GetInFocus());

			FTScreen overlay = null;
			ScreenMessages messages = null;
			Engine.Layout(() =>
			{
				var go = new GameObject("Overlay");
				overlay = go.AddComponent<FTScreen>();
				FTTransition transition = go.AddComponent<FTTransition>();
				transition.transitionIn = FTTransition.TransitionType.MoveLeft;
				transition.transitionOut = FTTransition.TransitionType.MoveDown;
				transition.timeIn = 0.5f;
				transition.timeOut = 0.5f;
				// A modal screen: what is below stays frozen while it is on top.
				overlay.allowEnable = false;
				messages = go.AddComponent<ScreenMessages>();
			});
			Engine.RunFrames(2);
			Assert.Same(overlay, screens.GetTop());
			Assert.Null(screens.GetInFocus());
			Assert.InRange(overlay.transform.position.x, 0.01f, 1f);
			Assert.False(intro.UpdateEnabled);
			Assert.False(Splashes.enabled);

			Engine.RunSeconds(0.6f);
			Assert.Same(overlay, screens.GetInFocus());
			Assert.Equal(0f, overlay.transform.position.x, 4);
			Assert.Equal(new[] { "OnScreenPushed", "OnScreenDeactivated", "OnScreenTransitionOnStart", "OnScreenTransitionOnEnd", "OnScreenActivated" },
				messages.Received);
			float splashClockFrozen = intro.Time;
			Engine.RunSeconds(0.5f);
			Assert.Equal(splashClockFrozen, intro.Time);

			messages.Received.Clear();
			screens.StartCoroutine(screens.Pop());
			Engine.RunSeconds(0.3f);
			Assert.InRange(overlay.transform.position.y, -1f, -0.01f);
			Engine.RunSeconds(0.3f);
			Assert.True(overlay == null);
			Assert.Equal(new[] { "OnScreenDeactivated", "OnScreenTransitionOutStart", "OnScreenTransitionOffEnd", "OnRequestDestroy" },
				messages.Received);
			Assert.Same(intro, screens.GetInFocus());
			Assert.True(Splashes.enabled);
			Assert.Null(screens.FindScreen("Overlay"));
			Assert.Empty(Engine.Errors);
		}
	}

	public class LoadingTests : FreshSaveTests
	{
		[Fact]
		public void LoadingScreenShowsTipAndBadgeThenHidesAfterTheLoad()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(2);
			// A stand-in for the level, so only the loader's own work is seen here.
			Engine.RegisterScene("1.3", () => { });
			AnimateLoader loader = GameObject.Find("LoadingAnimation").GetComponent<AnimateLoader>();
			Text tip = GameObject.Find("TipText").GetComponent<Text>();
			Assert.False(tip.enabled);

			FTCore.Instance.LoadScene("1.3", null);
			// The loader's background fades in for 0.4 s before the tip and the wise fish show.
			Engine.RunSeconds(0.5f);
			Assert.Contains("SHOW LOADING", Engine.Log);
			Assert.True(tip.enabled && tip.gameObject.activeInHierarchy);
			Assert.Contains(tip.text, Locale.Locale_English.Take(21));
			Assert.Contains(loader.fishName.text, loader.fishDescriptions);
			Assert.Equal("LOADING", loader.loadingTitle.text);
			Assert.True(loader.SpecialLevelType.activeSelf);
			Assert.Same(loader.SpecialMaterials[0], loader.SpecialLevelTypeRend.sharedMaterial);
			Assert.Equal("Intro", Engine.LoadedScene);

			Engine.RunSeconds(3.5f);
			Assert.Equal("1.3", Engine.LoadedScene);
			Assert.False(tip.gameObject.activeInHierarchy);
			Assert.False(loader.SpecialLevelType.activeSelf);
			Assert.False(loader.GetComponent<FTObject>().RenderEnabled);
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>Reads the controls each frame, as the game's scripts do.</summary>
	public class ControlsProbe : MonoBehaviour
	{
		public readonly List<string> Seen = new List<string>();
		public Vector3 Swim;

		void Update()
		{
			InputManager input = InputManager.Instance;
			if (input.GetButtonDown(InputManager.Controls.UISelect)) Seen.Add("UISelect");
			if (input.GetButtonDown(InputManager.Controls.Attack2)) Seen.Add("Attack2");
			float h = input.GetAxis(InputManager.Controls.UIHorizontalPad);
			float v = input.GetAxis(InputManager.Controls.UIVerticalPad);
			if (h != 0f) Seen.Add(h > 0f ? "H+" : "H-");
			if (v != 0f) Seen.Add(v > 0f ? "V+" : "V-");
			Swim = new Vector3(input.GetAxis(InputManager.Controls.SwimHorizontal), input.GetAxis(InputManager.Controls.SwimVertical),
				input.GetAxis(InputManager.Controls.Boost));
		}
	}

	public class InputTests : FreshSaveTests
	{
		[Fact]
		public void TapsSwipesAndDragsBecomeTheirControls()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(2);
			ControlsProbe probe = null;
			Engine.Layout(() =>
			{
				// The swim markers a level's HUD holds.
				new GameObject("TouchPoint");
				new GameObject("TouchDirPoint");
				probe = new GameObject("Probe").AddComponent<ControlsProbe>();
			});

			Commands.Tap(new Vector2(100, 100));
			Assert.Equal(new[] { "UISelect", "Attack2" }, probe.Seen);

			// Pad axes are mirrored horizontally: a left swipe reads +1. A swipe is not a select. At 100 frames a
			// second, where the fixed step runs only every other frame, each swipe still reads (the host's gestures
			// then take half the time, so each is followed by a rest past the swipe block).
			try
			{
				foreach (float frame in new[] { 0.02f, 0.01f })
				{
					Engine.FrameTime = frame;
					foreach (var swipe in new[] { ("left", "H+"), ("right", "H-"), ("up", "V+"), ("down", "V-") })
					{
						probe.Seen.Clear();
						Assert.True(Commands.Run(new[] { "swipe", swipe.Item1 }, TextWriter.Null));
						Assert.Contains(swipe.Item2, probe.Seen);
						Assert.DoesNotContain("UISelect", probe.Seen);
						Engine.RunSeconds(0.1f);
					}
				}
			}
			finally
			{
				Engine.FrameTime = 0.02f;
			}

			// A held drag 200 px to the right swims right at half boost; a tap meanwhile is a second finger.
			probe.Seen.Clear();
			Commands.Drag(new Vector2(640, 360), new Vector2(840, 360));
			Engine.RunFrames(3);
			Assert.Equal(1f, probe.Swim.x);
			Assert.Equal(0f, probe.Swim.y, 4);
			Assert.Equal(0.5f, probe.Swim.z, 4);
			Assert.True(GameObject.Find("TouchDirPoint").transform.position.x > 640f);
			probe.Seen.Clear();
			Commands.Tap(new Vector2(200, 200));
			Assert.Equal(new[] { "Attack2" }, probe.Seen);
			Commands.Release();
			Assert.Null(GameObject.Find("TouchPoint"));
			Assert.Empty(Engine.Errors);
		}
	}
}
