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

		public EffectsTests()
		{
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
				boss.explosionObject = explosion;
				boss.enemyDeathCam = camHint.AddComponent<CameraHintEnemyDeath>();
			});
			// The fight begins: its bounds come on and the flasher stops looping.
			Assert.True(flasher.GetComponent<TextureTicker>().loopAni);
			bounds.SetActive(true);
			Assert.False(flasher.GetComponent<TextureTicker>().loopAni);

			Commands.Tap(Centre);
			Console.WriteLine("boss " + boss.transform.position + " fish " + Fish.transform.position + " " + Fish.State + " " + Fish.transform.forward + " " + string.Join("|", Engine.Errors) + " " + (boss ? "alive" : "dead"));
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

			Steer(Vector2.right);
			RunUntil(() => shoal.Vehicles.Count == LevelContent.ShoalSize, 6f);
			Commands.Release();
			Assert.True(Fish.transform.position.x < LevelContent.ShoalAt.x - 30f, "woken by the camera's trigger, well before the fish");
			Assert.True(shoal.GetComponent<AudioSource>().isPlaying);
			Engine.RunSeconds(0.5f);
			Vector3[] before = shoal.Vehicles.Select(v => v.Position).ToArray();
			Engine.RunSeconds(1f);
			Assert.All(shoal.Vehicles, v => Assert.Equal(AIVehicle.States.Swim, v.State));
			Assert.All(shoal.Vehicles.Select((v, i) => (v.Position - before[i]).magnitude), moved => Assert.True(moved > 0.2f, "moved " + moved));
			Bounds box = shoal.GetComponent<BoxCollider>().bounds;
			Assert.All(shoal.Vehicles, v => Assert.InRange(v.Position.y, box.min.y - 1f, box.max.y + 1f));

			bool scared = false;
			List<string> eaten = Destroyed(() =>
			{
				for (int tries = 0; tries < 60 && StatsManager.Instance.Kills == 0; tries++)
				{
					scared |= shoal.State == AIVehicle.States.Scared;
					AIVehicle near = shoal.Vehicles.OrderBy(v => (v.Position - Fish.Position).sqrMagnitude).First();
					Steer(near.Position - Fish.Position);
				}
			});
			Assert.True(scared, "the shoal took fright as the fish came near");
			int kills = StatsManager.Instance.Kills;
			Assert.InRange(kills, 1, 3);
			Assert.Equal(kills * LevelContent.SardinePoints, StatsManager.Instance.Score);
			Assert.Equal(kills, eaten.Count);
			Assert.All(eaten, name => Assert.StartsWith("TriangleFish", name));
			Assert.Equal(LevelContent.ShoalSize - kills, shoal.Vehicles.Count);
			Assert.Equal(LevelContent.ShoalSize - kills, shoal.shoalSize);
			Assert.Empty(Engine.Errors);
		}
	}
}
