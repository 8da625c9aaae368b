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
	/// <summary>
	/// Camera, creature AI, feedback effects, music and ambience, water, authoring helpers and the visual effect
	/// components, in the levels as the host lays them out (host/LevelContent.cs) and played with its touch commands.
	/// </summary>
	public class EffectsTests : IDisposable
	{
		static readonly Vector2 Centre = new Vector2(640f, 360f);
		readonly string _prefs = Path.Combine(Path.GetTempPath(), "effects-tests-" + Guid.NewGuid() + ".json");
		readonly string _oldPrefs = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");

		static Xunit.Abstractions.ITestOutputHelper _dbg;

		public EffectsTests(Xunit.Abstractions.ITestOutputHelper output)
		{
			_dbg = output;
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _prefs);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _oldPrefs);
			File.Delete(_prefs);
		}

		static GameManager Game
		{
			get { return GameManager.Instance; }
		}

		static ActorPlayer Fish
		{
			get { return GameManager.Instance.Player; }
		}

		static GameCamera Cam
		{
			get { return GameManager.Instance.GameCamera; }
		}

		/// <summary>Boots, lets the saves load and loads the level as the globe does, through the loading screen.</summary>
		static void Load(string level)
		{
			Scenes.Start(SystemLanguage.English);
			UnityEngine.Random.seed = 17;
			Engine.RunFrames(5);
			StatsManager.Instance.SetupStats();
			Engine.RunFrames(2);
			FTCore.Instance.LoadScene(level, null);
			RunUntil(() => Engine.LoadedScene == level && Game != null, 5f);
		}

		/// <summary>Loads the level and waits through its countdown.</summary>
		static void Play(string level = "1.1")
		{
			Load(level);
			RunUntil(() => Game.State == GameManager.States.Playing, 10f);
			Engine.Step();
		}

		static void RunUntil(Func<bool> done, float seconds)
		{
			for (int frames = (int)(seconds / Engine.FrameTime); frames > 0 && !done(); frames--)
			{
				Engine.Step();
			}
			Assert.True(done(), "not reached in " + seconds + " s");
		}

		/// <summary>Holds a finger dragged from the middle of the screen that way, as the player steers the fish.</summary>
		static void Steer(Vector2 way)
		{
			Commands.Drag(Centre, Centre + way.normalized * 200f);
		}

		/// <summary>The height the fish keeps along the level: clear of the creatures placed on and off the line y 0.</summary>
		const float CruiseY = 1.5f;

		/// <summary>Steers the fish at a point, setting the finger again as it goes, until it is there.</summary>
		static void SwimTo(Vector2 point, float seconds = 10f)
		{
			float end = Time.time + seconds;
			while (((Vector2)Fish.transform.position - point).magnitude > 2.5f)
			{
				Assert.True(Time.time < end, "the fish did not reach " + point + " in " + seconds + " s; it is at " + Fish.transform.position);
				Steer(point - (Vector2)Fish.transform.position);
			}
		}

		/// <summary>Swims along the level at the cruising height up to x.</summary>
		/// <summary>
		/// Swims along the level at the cruising height up to x: one stroke to that height, then one held stroke
		/// right (lifting the finger lunges, so the fish is steered afresh only where nothing is near).
		/// </summary>
		static void Cruise(float x)
		{
			float dy = CruiseY - Fish.transform.position.y;
			if (Mathf.Abs(dy) > 0.5f)
			{
				Steer(new Vector2(1f, Mathf.Sign(dy)));
				RunUntil(() => Mathf.Abs(CruiseY - Fish.transform.position.y) < 0.4f, 3f);
			}
			Steer(Vector2.right);
			RunUntil(() => Fish.transform.position.x >= x, 25f);
		}

		static T Find<T>(string name) where T : Component
		{
			return GameObject.Find(name).GetComponent<T>();
		}

		/// <summary>The audio manager's channels playing now, by clip name.</summary>
		static string[] Playing()
		{
			return Game.AudioManager.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
		}

		/// <summary>Listens to a Messenger event for the length of an action.</summary>
		static List<T> Heard<T>(string message, Action during)
		{
			List<T> heard = new List<T>();
			Callback<T> listener = heard.Add;
			Messenger<T>.AddListener(message, listener);
			try
			{
				during();
			}
			finally
			{
				Messenger<T>.RemoveListener(message, listener);
			}
			return heard;
		}

		/// <summary>The names of the targets reported destroyed during an action.</summary>
		static List<string> Destroyed(Action during)
		{
			List<string> names = new List<string>();
			Callback<Attack, Target> listener = (attack, target) => names.Add(target.name);
			Messenger<Attack, Target>.AddListener("EntityDestroyed", listener);
			try
			{
				during();
			}
			finally
			{
				Messenger<Attack, Target>.RemoveListener("EntityDestroyed", listener);
			}
			return names;
		}

		// ---- 35. Camera ----

		[Fact]
		public void TheCameraFollowsTheFishAndTheWreckHintTakesControlThenHandsOnToTheReefShotAndBack()
		{
			Play();
			Steer(Vector2.right);
			Engine.RunSeconds(1.5f);
			Vector3 fish = Fish.transform.position;
			Vector3 cam = Cam.transform.position;
			Assert.InRange(cam.x - fish.x, 0f, Cam.defaultFarLookAhead + 0.5f);
			Assert.InRange(-cam.z, Cam.defaultNearZoom - 0.5f, Cam.defaultFarZoom + 0.5f);
			Assert.True(cam.y > fish.y, "the camera looks down on the fish");

			List<Transform> started = null, completed = null;
			completed = Heard<Transform>("CameraMotionComplete", () =>
			{
				started = Heard<Transform>("CameraMotionStart", () =>
				{
					Steer(Vector2.left);
					RunUntil(() => Cam.Mode == GameCamera.Modes.Target, 3f);
					Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
					float x = Fish.transform.position.x;
					RunUntil(() => Cam.Mode == GameCamera.Modes.Spline, 4f);
					Assert.Equal(x, Fish.transform.position.x, 1);
					Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
					RunUntil(() => Cam.Mode == GameCamera.Modes.Player, 4f);
				});
				Engine.Step();
			});

			Assert.Equal(new[] { "Wreck", "Galmevia" }, started.Select(t => t.name));
			Assert.Equal(2, completed.Count);
			Assert.Equal(ActorPlayer.States.Swim, Fish.State);
			Assert.False(GameObject.Find("CameraHintWreck"), "the hint put itself away");

			// Still steering left, the fish swims past the left edge; the camera stays at it.
			RunUntil(() => Fish.transform.position.x < LevelContent.LeftEdgeX - 10f, 5f);
			Assert.Equal(LevelContent.LeftEdgeX, Cam.transform.position.x, 1);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheSeabedLineKeepsTheCameraAboveItWhileTheFishGoesDeeper()
		{
			Play();
			Steer(new Vector2(1f, -1f));
			RunUntil(() => Fish.transform.position.y < -8f, 5f);
			float offset = Cam.transform.position.y - Fish.transform.position.y;
			RunUntil(() => Fish.transform.position.y < LevelContent.SeabedY + 1.5f, 5f);
			Commands.Release();
			Engine.RunSeconds(1f);
			// The line lies 1 above the seabed; the camera keeps its target 2.5 (verticalColliderRange) above that.
			float barrier = LevelContent.SeabedY + 1.5f + Cam.verticalColliderRange;
			Assert.Equal(barrier + offset, Cam.transform.position.y, 0);
			Assert.True(Cam.transform.position.y - Fish.transform.position.y > offset + 1.5f);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ABossDeathTurnsTheCameraToItsExplosionShakesItAndHandsBack()
		{
			Play();
			SoundBoardMessageEnemy boss = null;
			GameObject flasher = null, bounds = null;
			Engine.Layout(() =>
			{
				GameObject explosion = Engine.MarkPrefab(new GameObject("BossExplosion"));
				explosion.tag = "EnemyDeathBoards";
				explosion.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
				GameObject camHint = new GameObject("EnemyDeathCam");
				camHint.AddComponent<BoxCollider>().isTrigger = true;
				CameraHint hint = camHint.AddComponent<CameraHint>();
				hint.mode = GameCamera.Modes.Target;
				hint.ignoreTrigger = true;
				hint.pauseTime = 0.5f;
				hint.motionTime = 0.3f;
				hint.chainHintsDone = new GameObject[0];
				bounds = new GameObject("BossBounds");
				bounds.tag = "EnemyBounds";
				bounds.SetActive(false);
				bounds.AddComponent<EnemyFightBounds>();
				flasher = new GameObject("Flasher");
				flasher.tag = "EnemyFlasher";
				flasher.AddComponent<MeshRenderer>();
				flasher.AddComponent<TextureTicker>().materials = new Material[0];

				GameObject go = new GameObject("Boss");
				go.transform.position = Fish.transform.position + new Vector3(2f, 0f, 0f);
				go.AddComponent<SphereCollider>().radius = 0.6f;
				go.AddComponent<Target>();
				go.AddComponent<AISimple>().subType = Actor.SubTypes.KillerWhale;
				boss = go.AddComponent<SoundBoardMessageEnemy>();
				boss.enemyExplosions = go.AddComponent<SoundBoardEnemy>();
				// The explosion stays till the camera has reached it (the camera holds on a target that is gone).
				boss.enemyExplosions.timeDisplay = 3f;
				boss.explosionObject = explosion;
				boss.enemyDeathCam = camHint.AddComponent<CameraHintEnemyDeath>();
			});
			// The fight begins: its bounds come on and the flasher stops looping.
			Assert.True(flasher.GetComponent<TextureTicker>().loopAni);
			bounds.SetActive(true);
			Assert.False(flasher.GetComponent<TextureTicker>().loopAni);

			Commands.Tap(Centre);
			RunUntil(() => Cam.Mode == GameCamera.Modes.Target, 1f);
			Assert.Equal("BossExplosion(Clone)", Cam.Target.name);
			Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
			Assert.Same(Game.SoundBoards.transform, Cam.Target.parent);
			Vector3 settled = Vector3.zero;
			bool shook = false;
			RunUntil(() =>
			{
				shook |= settled != Vector3.zero && Cam.transform.position != settled;
				settled = Cam.transform.position;
				return Cam.Mode == GameCamera.Modes.Player;
			}, 4f);
			Assert.True(shook);
			Assert.Equal(ActorPlayer.States.Swim, Fish.State);
			Assert.False(bounds.activeSelf, "the kill floor goes with the boss");
			Assert.Empty(Engine.Errors);
		}

		// ---- 36. Creature AI ----

		[Fact]
		public void TheCameraWakesTheShoalItsFishSwimByTheirSteeringsAndAnEatenOneIsReported()
		{
			Play();
			AIGroup shoal = Find<AIGroup>("TriangleShoal");
			Assert.False(shoal.enabled);
			Assert.Empty(shoal.Vehicles);

			Cruise(LevelContent.ShoalAt.x - 40f);
			Commands.Release();
			RunUntil(() => shoal.Vehicles.Count == LevelContent.ShoalSize, 1f);
			Assert.True(Fish.transform.position.x < LevelContent.ShoalAt.x - 30f, "woken by the camera's trigger, well before the fish");
			Assert.True(shoal.GetComponent<AudioSource>().isPlaying);
			Engine.RunSeconds(0.5f);
			Vector3[] before = shoal.Vehicles.Select(v => v.Position).ToArray();
			Engine.RunSeconds(1f);
			Assert.All(shoal.Vehicles, v => Assert.Equal(AIVehicle.States.Swim, v.State));
			Assert.All(shoal.Vehicles.Select((v, i) => (v.Position - before[i]).magnitude), moved => Assert.True(moved > 0.2f, "moved " + moved));
			Bounds box = shoal.GetComponent<BoxCollider>().bounds;
			Assert.All(shoal.Vehicles, v => Assert.InRange(v.Position.y, box.min.y - 1f, box.max.y + 1f));

			int killsBefore = StatsManager.Instance.Kills;
			int scoreBefore = StatsManager.Instance.Score;
			bool scared = false;
			List<string> eaten = Destroyed(() =>
			{
				for (int tries = 0; tries < 40 && StatsManager.Instance.Kills == killsBefore; tries++)
				{
					AIVehicle near = shoal.Vehicles.OrderBy(v => (v.Position - Fish.Position).sqrMagnitude).First();
					Steer(near.Position - Fish.Position);
					scared |= shoal.State == AIVehicle.States.Scared;
				}
			});
			Assert.True(scared, "the shoal took fright as the fish came near");
			int kills = StatsManager.Instance.Kills - killsBefore;
			Assert.True(kills > 0);
			Assert.Equal(kills * LevelContent.SardinePoints, StatsManager.Instance.Score - scoreBefore);
			Assert.Equal(kills, eaten.Count);
			Assert.All(eaten, name => Assert.StartsWith("TriangleFish", name));
			Assert.Equal(LevelContent.ShoalSize - kills, shoal.Vehicles.Count);
			Assert.Equal(LevelContent.ShoalSize - kills, shoal.shoalSize);
			Assert.Empty(Engine.Errors);
		}
	}
}
