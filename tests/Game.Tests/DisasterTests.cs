using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class DisasterTests
	{
		readonly ITestOutputHelper _out;
		public DisasterTests(ITestOutputHelper output)
		{
			_out = output;
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "disaster-tests-" + Guid.NewGuid() + ".json"));
		}

		static readonly Vector2 Centre = new Vector2(640f, 360f);

		static ActorPlayer Fish { get { return GameManager.Instance.Player; } }

		void Log(string what)
		{
			_out.WriteLine($"{Time.time:F2} {what} fish {Fish.transform.position} {Fish.State} cam {GameManager.Instance.GameCamera.Mode} game {GameManager.Instance.State}");
		}

		[Fact]
		public void ProbeOil()
		{
			LevelTests.LoadLevel("1.4");
			LevelTests.RunUntil(() => GameManager.Instance.State == GameManager.States.Playing, 10f);
			var mine = GameObject.Find("MineFish");
			var button = GameObject.Find("OilRigButton");
			Commands.Drag(Centre, Centre + new Vector2(80f, 0f));
			LevelTests.RunUntil(() => mine.transform.position.x >= 20f, 10f);
			Commands.Release();
			Commands.Tap(Centre);
			Engine.RunSeconds(1f);
			Log("placed mine " + mine.transform.position);
			Commands.Drag(Centre, Centre + new Vector2(-200f, 0f));
			LevelTests.RunUntil(() => Fish.transform.position.x <= 22f, 10f);
			Log("back mine " + mine.transform.position);
			Commands.Drag(Centre, Centre + new Vector2(200f, -200f));
			LevelTests.RunUntil(() => Fish.transform.position.y <= -3f, 10f);
			Log("down mine " + mine.transform.position);
			Commands.Drag(Centre, Centre + new Vector2(200f, 0f));
			for (int i = 0; i < 50; i++)
			{
				Engine.RunSeconds(0.25f);
				if (GameManager.Instance == null || Engine.LoadedScene != "1.4") { _out.WriteLine("scene " + Engine.LoadedScene); break; }
				Log("mine " + (mine ? mine.transform.position.ToString() : "gone") + " button " + button.transform.position + " scene " + Engine.LoadedScene);
			}
			for (int k = 0; k < 10; k++) { Engine.RunSeconds(1f); _out.WriteLine("scene " + Engine.LoadedScene + " " + string.Join(",", Scenes.VisibleTexts())); }
			_out.WriteLine("scene " + Engine.LoadedScene + " pct " + StatsManager.Instance.GetSavedLevel(4).Percentage);
			foreach (var e in Engine.Errors) _out.WriteLine("ERR " + e);
		}

		/// <summary>Swims that way (+1 right, -1 left) holding a drag whose slant keeps the fish at that height, until done.</summary>
		void SwimAlong(float y, float dir, Func<bool> done, float length = 110f, float seconds = 20f)
		{
			int current = int.MinValue;
			int still = 0;
			for (int frames = (int)(seconds / Engine.FrameTime); frames > 0 && !done(); frames--)
			{
				int slant = Mathf.Clamp(Mathf.RoundToInt((y - Fish.transform.position.y) / 1.5f), -4, 4);
				// A respawned mine fish ends the touch: touch again.
				still = Fish.State == ActorPlayer.States.Swim && Fish.Velocity.magnitude < 0.5f ? still + 1 : 0;
				if (slant != current || still > 15)
				{
					still = 0;
					Commands.Drag(Centre, Centre + new Vector2(dir * length, slant * 30f));
					current = slant;
				}
				if (frames % 25 == 0) Log("along " + slant + " v " + Fish.Velocity);
				Engine.Step();
			}
			Assert.True(done(), "not reached in " + seconds + " s");
		}

		void GetBehind(GameObject mine)
		{
			Vector3 m = mine.transform.position;
			if (Fish.transform.position.x > m.x - 3f)
			{
				SwimAlong(m.y + 7f, -1f, () => Fish.transform.position.x <= m.x - 10f);
				SwimAlong(1.5f, -1f, () => Fish.transform.position.x <= m.x - 28f);
				Log("behind");
			}
		}

		[Fact]
		public void ProbeNuke()
		{
			LevelTests.LoadLevel("2.4");
			LevelTests.RunUntil(() => GameManager.Instance.State == GameManager.States.Playing, 10f);
			var complex = UnityEngine.Object.FindObjectOfType<NuclearComplex>();
			float[] stopAt = { 30f, 46f, 60f };
			for (int round = 0; round < 3; round++)
			{
				var mine = UnityEngine.Object.FindObjectsOfType<ActorMineFish>().First();
				Log("round " + round + " mine " + mine.transform.position + " dome " + complex.DomeDestructionState);
				GetBehind(mine.gameObject);
				SwimAlong(round == 0 ? 0f : 1.5f, 1f, () => mine.transform.position.x >= stopAt[round], round == 2 ? 250f : 110f);
				Log("stop mine " + mine.transform.position + " " + mine.counterText.Text);
				Commands.Release();
				Commands.Tap(Centre);
				for (int k = 0; k < 60 && mine; k++) { Engine.RunSeconds(0.25f); if (mine) Log("mine " + mine.transform.position + " " + mine.counterText.Text); }
				for (int k = 0; k < 40 && UnityEngine.Object.FindObjectsOfType<ActorMineFish>().Length == 0 && GameManager.Instance.State == GameManager.States.Playing; k++) { Engine.RunSeconds(0.25f); Log("wait " + complex.DomeDestructionState); }
				if (GameManager.Instance.State != GameManager.States.Playing) break;
			}
			for (int k = 0; k < 12; k++) { Engine.RunSeconds(1f); _out.WriteLine("scene " + Engine.LoadedScene + " " + (GameManager.Instance ? GameManager.Instance.State.ToString() : "-")); }
			_out.WriteLine("pct " + StatsManager.Instance.GetSavedLevel(12).Percentage);
			foreach (var e in Engine.Errors) _out.WriteLine("ERR " + e);
		}

		[Fact]
		public void ProbeBox()
		{
			LevelTests.LoadLevel("3.4");
			LevelTests.RunUntil(() => GameManager.Instance.State == GameManager.States.Playing, 10f);
			var disaster = UnityEngine.Object.FindObjectOfType<ContainerDisaster>();
			for (int round = 0; round < 2; round++)
			{
				var mine = UnityEngine.Object.FindObjectsOfType<ActorMineFish>().First();
				Log("round " + round + " mine " + mine.transform.position);
				GetBehind(mine.gameObject);
				SwimAlong(17f, 1f, () => mine.transform.position.x >= 30f);
				Log("stop mine " + mine.transform.position + " " + mine.counterText.Text);
				Commands.Release();
				Commands.Tap(Centre);
				for (int k = 0; k < 60 && mine; k++) { Engine.RunSeconds(0.25f); if (mine) Log("mine " + mine.transform.position + " " + mine.counterText.Text); }
				for (int k = 0; k < 40 && UnityEngine.Object.FindObjectsOfType<ActorMineFish>().Length == 0 && GameManager.Instance.State == GameManager.States.Playing; k++) { Engine.RunSeconds(0.25f); Log("wait"); }
				if (GameManager.Instance.State != GameManager.States.Playing) break;
			}
			for (int k = 0; k < 12; k++) { Engine.RunSeconds(1f); _out.WriteLine("scene " + Engine.LoadedScene + " " + (GameManager.Instance ? GameManager.Instance.State.ToString() : "-")); }
			_out.WriteLine("pct " + StatsManager.Instance.GetSavedLevel(20).Percentage);
			foreach (var e in Engine.Errors) _out.WriteLine("ERR " + e);
		}

		[Fact]
		public void ProbeSpray()
		{
			LevelTests.LoadLevel("4.4");
			LevelTests.RunUntil(() => GameManager.Instance.State == GameManager.States.Playing, 10f);
			var nozzle = UnityEngine.Object.FindObjectOfType<SprayCanNozzle>();
			for (int pass = 0; pass < 6 && GameManager.Instance.State == GameManager.States.Playing; pass++)
			{
				float dir = pass % 2 == 0 ? 1f : -1f;
				SwimAlong(6.5f, dir, () => dir * (Fish.transform.position.x - nozzle.transform.position.x) >= -2.5f);
				Log("over " + pass + " nozzle " + nozzle.transform.position);
				Commands.Drag(Centre, Centre + new Vector2(dir * 40f, -200f));
				for (int k = 0; k < 100 && nozzle.transform.position.y >= nozzle.TriggerY && Fish.transform.position.y > 0f; k++) Engine.Step();
				Log("dive " + pass + " nozzle " + nozzle.transform.position + " sun " + nozzle.Sun.transform.localScale);
				SwimAlong(6.5f, dir, () => dir * (Fish.transform.position.x - nozzle.transform.position.x) >= 6f);
				Log("out " + pass + " nozzle " + nozzle.transform.position + " sun " + nozzle.Sun.transform.localScale);
			}
			for (int k = 0; k < 12; k++) { Engine.RunSeconds(1f); _out.WriteLine("scene " + Engine.LoadedScene + " " + (GameManager.Instance ? GameManager.Instance.State.ToString() : "-")); }
			_out.WriteLine("pct " + StatsManager.Instance.GetSavedLevel(28).Percentage);
			foreach (var e in Engine.Errors) _out.WriteLine("ERR " + e);
		}

		[Theory]
		[InlineData("1.4")]
		[InlineData("2.4")]
		[InlineData("3.4")]
		[InlineData("4.4")]
		public void Probe(string level)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			LevelTests.LoadLevel(level);
			_out.WriteLine("loaded " + sw.ElapsedMilliseconds);
			for (int i = 0; i < 12; i++)
			{
				Engine.RunSeconds(0.5f);
				var cam = GameManager.Instance.GameCamera;
				_out.WriteLine($"{Time.time:F2} state {GameManager.Instance.State} player {GameManager.Instance.Player.State} cam {cam.Mode} {cam.transform.position}");
			}
			_out.WriteLine("ran " + sw.ElapsedMilliseconds);
			foreach (var e in Engine.Errors) _out.WriteLine("ERR " + e);
		}
	}
}
