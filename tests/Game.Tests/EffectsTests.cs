/*
 * Drives whole levels, the main menu and the intro through the host's Engine and touch Commands,
 * then checks what the camera, creatures, sounds, water, authored meshes and visual components
 * leave in the scene. Every test boots afresh, through Load or Scenes.Start, and advances game
 * time with RunSeconds, RunFrames or LevelTests.RunUntil. Every test ends by requiring
 * Engine.Errors to be empty. Heard and Destroyed wrap Messenger listeners so that events raised
 * during an action are collected in order. Steer, SwimTo and Cruise all steer by dragging from
 * Centre.
 */
using System;
using System.Collections.Generic;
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
	public class EffectsTests : FreshPrefs
	{
		/// <summary>
		/// The middle of the 1280x720 screen. Every drag starts here, so only the offset from it
		/// sets the steering.
		/// </summary>
		static readonly Vector2 Centre = new Vector2(640f, 360f);

		/// <summary>
		/// These shortcuts read the singletons again on every use, so they always follow the
		/// instances of whichever level was loaded last.
		/// </summary>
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
			// A fixed seed makes anything the game draws from UnityEngine.Random repeat
			// identically from one run to the next.
			UnityEngine.Random.seed = 17;
			Engine.RunFrames(5);
			// SetupStats is called only after the five boot frames have brought
			// StatsManager.Instance up. Two more frames pass before LoadAgain brings the level in.
			StatsManager.Instance.SetupStats();
			Engine.RunFrames(2);
			LevelTests.LoadAgain(level);
		}

		/// <summary>Loads the level and waits through its countdown.</summary>
		static void Play(string level = "1.1")
		{
			Load(level);
			LevelTests.RunUntil(() => Game.State == GameManager.States.Playing, 10f);
			// The countdown is over once State reads Playing. The extra Step lets one frame of
			// play run, so each test starts with the game already updated in that state.
			Engine.Step();
		}

		/// <summary>Holds a finger dragged from the middle of the screen that way, as the player steers the fish.</summary>
		static void Steer(Vector2 way, float pixels = 200f)
		{
			// Normalising makes pixels the whole drag length, so only the reach changes with
			// pixels, never the direction. For example, way (3,4) with 200 pixels drags to Centre
			// + (120,160).
			Commands.Drag(Centre, Centre + way.normalized * pixels);
		}

		/// <summary>The height the fish keeps along the level: clear of the creatures placed on and off the line y 0.</summary>
		const float CruiseY = 1.5f;

		/// <summary>Steers the fish at a point, setting the finger again as it goes, until it is there.</summary>
		static void SwimTo(Vector2 point, float seconds = 10f)
		{
			// The deadline is in game time. Each pass of the loop issues a fresh drag toward where
			// the point now lies, so the heading is corrected as the fish moves.
			float end = Time.time + seconds;
			while (((Vector2)Fish.transform.position - point).magnitude > 2.5f)
			{
				Assert.True(Time.time < end, "the fish did not reach " + point + " in " + seconds + " s; it is at " + Fish.transform.position);
				Vector2 way = point - (Vector2)Fish.transform.position;
				// The drag shortens as the fish nears: 15 pixels per unit of distance, held
				// between 60 and 200. At 3 units away that gives 45, raised to 60; at 8 units it
				// gives 120; at 20 or more it gives 200.
				Steer(way, Mathf.Clamp(way.magnitude * 15f, 60f, 200f));
			}
		}

		/// <summary>
		/// Swims along the level at the cruising height up to x: one stroke to that height, then one held stroke
		/// right (lifting the finger lunges, so the fish is steered afresh only where nothing is near).
		/// </summary>
		static void Cruise(float x)
		{
			float dy = CruiseY - Fish.transform.position.y;
			// Height is corrected only when the gap is over half a unit and more than 15 units of
			// level remain; shorter trips go at the current height. For example, a fish at (10,-3)
			// cruising to x 40 has dy 4.5, so it takes an up-right stroke until within 0.4 of y
			// 1.5.
			if (Mathf.Abs(dy) > 0.5f && x - Fish.transform.position.x > 15f)
			{
				// Sign gives plus or minus 1 (dy is non-zero here), so the stroke is always at 45
				// degrees, whatever the size of the gap.
				Steer(new Vector2(1f, Mathf.Sign(dy)));
				LevelTests.RunUntil(() => Mathf.Abs(CruiseY - Fish.transform.position.y) < 0.4f, 3f);
			}
			Steer(Vector2.right);
			// Only x is waited on, so the fish may drift from CruiseY during this stroke.
			LevelTests.RunUntil(() => Fish.transform.position.x >= x, 25f);
		}

		static T Find<T>(string name) where T : Component
		{
			// If no object has that name, GetComponent is called on null and throws, failing the
			// test at that line.
			return GameObject.Find(name).GetComponent<T>();
		}

		/// <summary>The audio manager's channels playing now, by clip name.</summary>
		static string[] Playing()
		{
			// Lists only the manager's AudioSource children whose isPlaying is true. A clip
			// playing on two channels appears twice.
			return Game.AudioManager.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
		}

		/// <summary>Listens to a Messenger event for the length of an action.</summary>
		static List<T> Heard<T>(string message, Action during)
		{
			List<T> heard = new List<T>();
			Callback<T> listener = heard.Add;
			Messenger<T>.AddListener(message, listener);
			// The finally removes the listener even when an assertion inside the action throws. A
			// failed test therefore leaves nothing on the static Messenger to catch later tests'
			// events.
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
			// Only the target's name is kept; the attack argument is not used.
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
			// After 1.5 s of steering right, the camera may lead the fish by up to
			// defaultFarLookAhead. Its -z must lie between the near and far zooms, each with half
			// a unit of slack.
			Assert.InRange(cam.x - fish.x, 0f, Cam.defaultFarLookAhead + 0.5f);
			Assert.InRange(-cam.z, Cam.defaultNearZoom - 0.5f, Cam.defaultFarZoom + 0.5f);
			Assert.True(cam.y > fish.y, "the camera looks down on the fish");

			List<Transform> started = null, completed = null;
			// The listeners are nested so that the extra Step after the inner action still falls
			// inside the span of the CameraMotionComplete listener. That lets the last hand-back
			// be heard.
			completed = Heard<Transform>("CameraMotionComplete", () =>
			{
				started = Heard<Transform>("CameraMotionStart", () =>
				{
					Steer(Vector2.left);
					// Turning left runs the fish into the wreck hint. The camera goes to Target
					// with the fish frozen, then to Spline, then back to Player.
					LevelTests.RunUntil(() => Cam.Mode == GameCamera.Modes.Target, 3f);
					Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
					float x = Fish.transform.position.x;
					LevelTests.RunUntil(() => Cam.Mode == GameCamera.Modes.Spline, 4f);
					// The fish's x must hold to one decimal place while the camera is busy, and
					// the fish must still be frozen.
					Assert.Equal(x, Fish.transform.position.x, 1);
					Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
					LevelTests.RunUntil(() => Cam.Mode == GameCamera.Modes.Player, 4f);
				});
				Engine.Step();
			});

			// Two motions must have started, with the targets Wreck and then Galmevia, and both
			// must have completed.
			Assert.Equal(new[] { "Wreck", "Galmevia" }, started.Select(t => t.name));
			Assert.Equal(2, completed.Count);
			Assert.Equal(ActorPlayer.States.Swim, Fish.State);
			Assert.False(GameObject.Find("CameraHintWreck"), "the hint put itself away");

			// Still steering left, the fish swims past the left edge; the camera stays at it.
			LevelTests.RunUntil(() => Fish.transform.position.x < LevelContent.LeftEdgeX - 10f, 5f);
			Assert.Equal(LevelContent.LeftEdgeX, Cam.transform.position.x, 1);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void WithoutALeftEdgeMarkerTheCameraFollowsTheFishLeftOfTheStart()
		{
			// The disaster levels hold no CameraLeftEdge; the fish starts at x 0 and waits a while.
			Play("1.4");
			Engine.RunSeconds(10f);
			Steer(Vector2.left);
			LevelTests.RunUntil(() => Fish.transform.position.x < -20f, 8f);
			// With no edge to stop at, a fish below x -20 must have the camera below x -15. The 5
			// units are the slack the check allows.
			Assert.True(Cam.transform.position.x < -15f, "the camera is at " + Cam.transform.position);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheSeabedLineKeepsTheCameraAboveItWhileTheFishGoesDeeper()
		{
			Play();
			Steer(new Vector2(1f, -1f));
			LevelTests.RunUntil(() => Fish.transform.position.y < -8f, 5f);
			// Measured at y -8, before the seabed line is reached, this is the camera's usual
			// height above the fish.
			float offset = Cam.transform.position.y - Fish.transform.position.y;
			LevelTests.RunUntil(() => Fish.transform.position.y < LevelContent.SeabedY + 1.5f, 5f);
			Commands.Release();
			// Lifting the finger and waiting a second lets the camera settle against the line
			// before it is measured.
			Engine.RunSeconds(1f);
			// The camera line tops out 1.5 above the seabed; the camera keeps its target verticalColliderRange above it.
			float barrier = LevelContent.SeabedY + 1.5f + Cam.verticalColliderRange;
			// The expected height is the barrier plus the offset taken earlier, compared to whole
			// units. The next check requires the gap to the fish to have grown by more than 1.5
			// over that offset.
			Assert.Equal(barrier + offset, Cam.transform.position.y, 0);
			Assert.True(Cam.transform.position.y - Fish.transform.position.y > offset + 1.5f);
			Assert.Empty(Engine.Errors);
		}

		/// <summary>
		/// In the predator's level, cruises into the hint before its arena: the camera turns to the killer whale while
		/// the fish waits, and the finger lifts; the fight is on once the camera hands back.
		/// </summary>
		static AIVehicle EnterThePredatorsFight()
		{
			AIVehicle whale = Find<AIVehicle>("KillerWhale");
			// Two units short of the hint's x. The function returns once the camera has turned to
			// Target and the finger is lifted; the caller waits for the hand-back itself.
			Cruise(LevelContent.PredatorHintX - 2f);
			LevelTests.RunUntil(() => Cam.Mode == GameCamera.Modes.Target, 2f);
			Commands.Release();
			return whale;
		}

		[Fact]
		public void ABossDeathTurnsTheCameraToItsExplosionShakesItAndHandsBack()
		{
			Play(LevelContent.PredatorLevel);
			AIVehicle whale = EnterThePredatorsFight();
			// Reached through the arena's transform, because the bounds start inactive and only
			// come on with the fight.
			GameObject bounds = GameObject.Find("PredatorArena").transform.Find("PredatorBounds").gameObject;
			LevelTests.RunUntil(() => bounds.activeSelf, 4f);
			// Each try drags 80 pixels toward the whale and then lifts the finger. The loop stops
			// after 40 tries, or sooner once the destroyed whale converts to false.
			for (int tries = 0; tries < 40 && whale; tries++)
			{
				Steer(whale.Position - Fish.Position, 80f);
				Commands.Release();
			}
			Assert.False(whale, "bitten to death");

			LevelTests.RunUntil(() => Cam.Mode == GameCamera.Modes.Target, 1f);
			Assert.Equal("PredatorExplosion(Clone)", Cam.Target.name);
			Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
			Assert.Same(Game.SoundBoards.transform, Cam.Target.parent);
			Vector3 settled = Vector3.zero;
			bool shook = false;
			// shook latches when the camera moves between two checks in a row. settled starts at
			// zero, so the first pass only records a position.
			LevelTests.RunUntil(() =>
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

			// The fish stops 40 units short of the shoal. It must still be over 30 units short
			// when all ShoalSize fish have appeared, which shows the camera woke them, not the
			// fish.
			Cruise(LevelContent.ShoalAt.x - 40f);
			Commands.Release();
			LevelTests.RunUntil(() => shoal.Vehicles.Count == LevelContent.ShoalSize, 1f);
			Assert.True(Fish.transform.position.x < LevelContent.ShoalAt.x - 30f, "woken by the camera's trigger, well before the fish");
			Assert.True(shoal.GetComponent<AudioSource>().isPlaying);
			// Half a second to get going. Then every fish must move more than 0.2 units in the
			// next second and keep within a unit of the shoal's box in y.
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
				// Each try steers at the nearest fish, ordered by squared distance, which needs no
				// square root. The loop ends at the first counted kill or after 40 tries; scared
				// records whether the group ever read Scared.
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
			// Score must rise by exactly kills times SardinePoints, so any other points earned
			// during the chase would fail this.
			Assert.Equal(kills * LevelContent.SardinePoints, StatsManager.Instance.Score - scoreBefore);
			Assert.Equal(kills, eaten.Count);
			Assert.All(eaten, name => Assert.StartsWith("TriangleFish", name));
			// Both the live vehicle list and shoalSize must drop by the number eaten.
			Assert.Equal(LevelContent.ShoalSize - kills, shoal.Vehicles.Count);
			Assert.Equal(LevelContent.ShoalSize - kills, shoal.shoalSize);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheKillerWhaleShownByItsHintStalksChasesAttacksAndHurtsTheFishInsideItsFightBounds()
		{
			Play(LevelContent.PredatorLevel);
			Transform arena = GameObject.Find("PredatorArena").transform;
			AIVehicle whale = arena.Find("KillerWhale").GetComponent<AIVehicle>();
			GameObject bounds = arena.Find("PredatorBounds").gameObject;
			TextureTicker warning = arena.Find("PredatorWarning").GetComponent<TextureTicker>();
			Assert.False(whale.enabled, "asleep till its hint");
			Assert.True(warning.loopAni);

			Assert.Same(whale, EnterThePredatorsFight());
			Assert.Same(whale.transform, Cam.Target);
			Assert.True(whale.enabled);
			Assert.Equal(ActorPlayer.States.Frozen, Fish.State);
			Assert.False(bounds.activeSelf);
			List<AIVehicle.States> states = new List<AIVehicle.States>();
			bool ouch = false;
			bool dizzy = false;
			float health = Fish.Health;
			// Called on every frame of the waits below. It records the whale's state only when it
			// differs from the last one recorded, so states holds the changes in order. It also
			// latches whether OUCH or DIZZY boards showed and keeps health as of this frame.
			void Watch()
			{
				if (states.Count == 0 || states[states.Count - 1] != whale.State)
				{
					states.Add(whale.State);
				}
				ouch |= Scenes.VisibleTexts().Contains("HurtBoardWord(Clone): OUCH!");
				dizzy |= Scenes.VisibleTexts().Any(text => text.EndsWith("DIZZY!"));
				health = Fish.Health;
			}
			// What each bite took, the few frames' drain since the last look aside.
			List<float> bites = new List<float>();
			// For example, health 500 at Watch's last look and 470 when PlayerHurt fires records a
			// bite of 30.
			Callback bitten = () => bites.Add(health - Fish.Health);
			Messenger.AddListener("PlayerHurt", bitten);
			try
			{
				LevelTests.RunUntil(() =>
				{
					Watch();
					return Cam.Mode == GameCamera.Modes.Player;
				}, 4f);
				// The fight bounds came on as the camera handed back, and stopped the warning light's loop.
				Assert.True(bounds.activeSelf);
				Assert.False(warning.loopAni);
				// A tap stops the fish, which waits for the whale.
				Commands.Tap(Centre);
				LevelTests.RunUntil(() =>
				{
					Watch();
					// Waits up to 10 s for both at least one bite and a Retreat.
					return bites.Count > 0 && states.Contains(AIVehicle.States.Retreat);
				}, 10f);
			}
			finally
			{
				Messenger.RemoveListener("PlayerHurt", bitten);
			}
			AIVehicle.States[] order = { AIVehicle.States.Stalk, AIVehicle.States.Chase, AIVehicle.States.Attack, AIVehicle.States.Retreat };
			// Every one of the four states must occur. Sorting them by first index must give the
			// same order back: with first indices 0, 1, 2, 3 nothing moves, but Chase seen before
			// Stalk would swap them and fail.
			Assert.DoesNotContain(-1, order.Select(state => states.IndexOf(state)));
			Assert.Equal(order, order.OrderBy(state => states.IndexOf(state)));
			Assert.True(ouch, "the hurt word board showed");
			Assert.False(dizzy, "a bite in the arena away from the whale does not stun the fish");
			float damage = whale.GetComponentInChildren<AttackEnemy>().damage;
			// The first bite must be at least the attack's damage and at most 5 more.
			Assert.InRange(bites[0], damage, damage + 5f);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void ACrocodileWokenByTheCameraOpensItsJawsWhenTheFishLingersAndItsShutJawsHurtTheFish()
		{
			Play();
			// Reached through the spawner's transform, because the crocodile starts inactive.
			Transform croc = GameObject.Find("CrocSpawner").transform.Find("Crocodile");
			GameObject bite = croc.Find("CrocBite").gameObject;
			Assert.False(croc.gameObject.activeSelf, "asleep till the camera comes");
			Cruise(croc.position.x - 6f);
			Assert.True(croc.gameObject.activeSelf);
			// Waiting 4.5 units above the crocodile with the finger lifted is what the jaws
			// respond to. The bite object goes inactive while they open and comes back as they
			// shut.
			SwimTo(new Vector2(croc.position.x, croc.position.y + 4.5f));
			Commands.Release();
			Animation jaws = croc.GetComponent<Animation>();
			Assert.True(bite.activeSelf);
			LevelTests.RunUntil(() => !bite.activeSelf, 3f);
			Assert.True(jaws["MouthOpen"].enabled);
			// No CrocBite sound plays while the jaws open. Single then requires exactly one
			// channel playing it once they shut, at pitch 0.4.
			Assert.DoesNotContain("CrocBite", Playing());
			LevelTests.RunUntil(() => bite.activeSelf, 1.5f);
			Assert.True(jaws["MouthClose"].enabled);
			Assert.False(jaws["MouthOpen"].enabled);
			AudioSource snap = Game.AudioManager.GetComponentsInChildren<AudioSource>().Single(a => a.isPlaying && a.clip.name == "CrocBite");
			Assert.Equal(0.4f, snap.pitch);

			// Shut again, the jaws hurt a fish that lingers in front of them.
			int hurt = 0;
			Callback listener = () => hurt++;
			Messenger.AddListener("PlayerHurt", listener);
			float health = Fish.Health;
			// Swimming into the bite object itself must cost more than 100 health over the whole
			// approach.
			SwimTo(bite.transform.position);
			Messenger.RemoveListener("PlayerHurt", listener);
			Assert.True(hurt > 0);
			Assert.True(Fish.Health < health - 100f, "health " + health + " to " + Fish.Health);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void AlongTheLevelTheGroupsComeAndGoTheTurtleSwimsWhileTheFishPassesAndTheCameraTurnsAfterIt()
		{
			Play();
			// The goose bobs at the surface; the ray keeps to its loop, the narwhal to its line.
			AISimple goose = Find<AISimple>("Goose");
			AISimple ray = Find<AISimple>("Ray");
			AIVehicle narwhal = Find<AIVehicle>("Narwhal");
			Assert.Equal(AISimple.States.Path, ray.State);
			Assert.Equal(AIVehicle.States.Path, narwhal.State);
			List<float> bob = new List<float>();
			List<Vector3> patrol = new List<Vector3>();
			// Thirty samples, five frames apart. Throughout them the narwhal's y must match
			// NarwhalFrom.y to whole units.
			for (int i = 0; i < 30; i++)
			{
				Engine.RunFrames(5);
				bob.Add(goose.Position.y);
				patrol.Add(ray.Position);
				Assert.Equal(LevelContent.NarwhalFrom.y, narwhal.Position.y, 0);
			}
			// By the end the narwhal is at least 2 units past its start and not beyond NarwhalTo.
			Assert.InRange(narwhal.Position.x, LevelContent.NarwhalFrom.x + 2f, LevelContent.NarwhalTo.x);
			Assert.InRange(bob.Max() - bob.Min(), 0.05f, 1.5f);
			Assert.All(bob, y => Assert.InRange(y, LevelScenes.WaterSurfaceY - 1.5f, LevelScenes.WaterSurfaceY + 1f));
			CRPath loop = ray.path;
			// The loop is sampled at 50 points, k/50 for k from 0 to 49. Each recorded ray
			// position must lie within pathDisplacementRange plus half a unit of the nearest
			// sample.
			Assert.All(patrol, at => Assert.True(Enumerable.Range(0, 50).Min(k => (loop.GetPoint(k / 50f) - at).magnitude) < ray.pathDisplacementRange + 0.5f, "off the loop at " + at));
			Assert.True((patrol.Last() - patrol.First()).magnitude > 1f);

			ActorGroup crabs = Find<ActorGroup>("CrabBed");
			AISimpleGroup jellies = Find<AISimpleGroup>("JellyShoal");
			AIGroup shoal = Find<AIGroup>("TriangleShoal");
			Assert.Equal(3, crabs.Vehicles.Count);
			Cruise(50f);
			// The lobster on the seabed keeps after the fish, left or right.
			AISimple lobster = Find<AISimple>("Lobster");
			Assert.Equal(AISimple.States.LeftRightFollow, lobster.State);
			Assert.True(lobster.Position.x < LevelContent.LobsterBedAt.x - 5f, "came left after the fish: " + lobster.Position);

			// The octopus (AIStop) stops dead whatever pushes it.
			Rigidbody octopus = GameObject.Find("Octopus").GetComponent<Rigidbody>();
			// A push of 4 units per second to the right, then one Step for the octopus to react.
			// From then on its velocity must be zero and its position unchanged over 10 frames.
			octopus.velocity = new Vector3(4f, 0f, 0f);
			Engine.Step();
			Vector3 kept = octopus.position;
			Engine.RunFrames(10);
			Assert.Equal(Vector3.zero, octopus.velocity);
			Assert.Equal(kept, octopus.position);

			Cruise(100f);
			// The seagulls fly above the surface.
			AIGroup gulls = Find<AIGroup>("SeagullFlock");
			Assert.Equal(LevelContent.SeagullFlockSize, gulls.Vehicles.Count);
			Assert.All(gulls.Vehicles, g => Assert.Equal(AIVehicle.States.Fly, g.State));
			Assert.All(gulls.Vehicles, g => Assert.True(g.Position.y > LevelScenes.WaterSurfaceY));
			Assert.Equal(4, jellies.Vehicles.Count);
			Assert.All(jellies.Vehicles, j => Assert.Equal(AISimple.States.LeftRight, j.State));
			// By x 100 the crab group is empty and no crab Actor is left anywhere.
			Assert.Empty(crabs.Vehicles);
			Assert.DoesNotContain(Object.FindObjectsOfType<Actor>(), a => a.subType == Actor.SubTypes.Crab);
			Assert.Equal(LevelContent.ShoalSize, shoal.Vehicles.Count);
			Cruise(125f);
			// By x 125 the shoal is gone, and no remaining vehicle still names it as its group.
			Assert.Empty(shoal.Vehicles);
			Assert.DoesNotContain(Object.FindObjectsOfType<AIVehicle>(), v => v.AIGroup == shoal);

			AISimple turtle = Find<AISimple>("Turtle");
			Assert.Equal(AISimple.States.Static, turtle.State);
			// The turtle starts swimming only at the hint's x, and its song plays 1.5 units on.
			// Once the fish is past, it is static again at a new x.
			Cruise(LevelContent.TurtleHintX);
			Assert.Equal(AISimple.States.LeftRight, turtle.State);
			float x = turtle.Position.x;
			Cruise(LevelContent.TurtleHintX + 1.5f);
			Assert.Contains("TurtleSong", Playing());
			Cruise(LevelContent.TurtleAt.x + 5f);
			Assert.NotEqual(x, turtle.Position.x);
			Assert.Equal(AISimple.States.Static, turtle.State);
			// The camera angle turns toward the turtle's side: turtle left of the fish gives -10,
			// right of it gives 10. By 10 units past, the angle is back to defaultAngle.
			Assert.Equal(turtle.Position.x < Fish.Position.x ? -10f : 10f, Cam.Angle);
			Cruise(LevelContent.TurtleAt.x + 10f);
			Assert.Equal(Cam.defaultAngle, Cam.Angle);
			// Sent on a path it does not have, the turtle keeps still.
			turtle.behaviourMode = AISimple.States.Path;
			// Setting State to Spawn makes it take up behaviourMode again; five frames later it
			// reads Path.
			turtle.State = AISimple.States.Spawn;
			Engine.RunFrames(5);
			Assert.Equal(AISimple.States.Path, turtle.State);
			Assert.Empty(Engine.Errors);
		}

		// ---- 37. Feedback effects ----

		[Fact]
		public void EatingACodPlaysItsSoundThrowsItsBitsAndShowsItsWordThenItsPoints()
		{
			Play();
			GameObject cod = GameObject.Find("Cod");
			// The colour the bits should take, read before the cod is eaten and destroyed.
			Color colour = cod.GetComponent<ParticleEffectMessage>().damageColour;
			Steer(Vector2.right);
			LevelTests.RunUntil(() => Fish.transform.position.x >= cod.transform.position.x - 2.5f, 3f);
			List<string> eaten = Destroyed(() =>
			{
				Commands.Tap(Centre);
				// Kills equals 1 here because this is the first kill of the fresh level.
				LevelTests.RunUntil(() => StatsManager.Instance.Kills == 1, 1f);
			});
			Assert.Equal(new[] { "Cod" }, eaten);
			Assert.Contains(Playing(), clip => clip == "Crunch" || clip == "Chomp");
			Assert.Contains("ChompBoardWord(Clone): CHOMP!", Scenes.VisibleTexts());
			PFXController bits = Game.ParticleEffects.GetComponentInChildren<PFXController>();
			Assert.StartsWith("Burst", bits.name);
			// Every colour key of the first recoloured effect keeps its own alpha but takes the
			// cod's red, green and blue.
			Assert.All(bits._fxToRecolour[0].colorAnimation, c => Assert.Equal(new Color(colour.r, colour.g, colour.b, c.a), c));
			Assert.Equal(Fish.transform.position, bits.transform.position);

			LevelTests.RunUntil(() => Scenes.VisibleTexts().Contains("Points50(Clone): +50"), 1.5f);
			// Single requires exactly one SpriteText, the +50, under the score boards.
			Transform points = Game.ScoreBoards.GetComponentsInChildren<SpriteText>().Single().transform;
			float y = points.position.y;
			// Half a second after the +50 appears, the number has risen, the bits and the CHOMP
			// word are gone, and within 3 s both boards have no children left.
			Engine.RunSeconds(0.5f);
			Assert.True(points.position.y > y, "the points float up");
			Assert.False(bits, "the bits went once their time was up");
			Assert.DoesNotContain("ChompBoardWord(Clone): CHOMP!", Scenes.VisibleTexts());
			LevelTests.RunUntil(() => Game.ScoreBoards.transform.childCount == 0 && Game.SoundBoards.transform.childCount == 0, 3f);
			Assert.Empty(Engine.Errors);
		}

		// ---- 38. Music and ambience ----

		[Fact]
		public void TheAmbienceChangesAsTheFishLeavesAndReentersTheWaterAndTheSunWinks()
		{
			Play();
			Assert.Contains("UnderWater", Playing());
			Assert.DoesNotContain("AboveWater", Playing());
			GameObject sun = GameObject.Find("Sun");
			TextureTicker wink = sun.GetComponent<TextureTicker>();
			Assert.DoesNotContain("Sun", sun.GetComponent<Renderer>().sharedMaterial.name);

			Steer(Vector2.up);
			LevelTests.RunUntil(() => !Fish.IsUnderwater, 4f);
			// One Step after leaving the water lets the ambience switch before it is checked.
			Engine.Step();
			Assert.Contains("AboveWater", Playing());
			Assert.DoesNotContain("UnderWater", Playing());
			// The sun winks: its frames take turns (RenderQueue gives each its own copy).
			Assert.Contains(sun.GetComponent<Renderer>().sharedMaterial.name.Replace(" (Instance)", ""), wink.materials.Select(m => m.name));
			// The sun keeps 8 units ahead of the fish in x, checked to whole units.
			Assert.Equal(Fish.transform.position.x + 8f, sun.transform.position.x, 0);

			Commands.Release();
			LevelTests.RunUntil(() => Fish.IsUnderwater, 10f);
			Engine.Step();
			Assert.Contains("UnderWater", Playing());
			Assert.DoesNotContain("AboveWater", Playing());

			// A level with no ambience for the air plays none there.
			Fish.AudioGalmevia.AboveWaterAmbience = null;
			Steer(Vector2.up);
			LevelTests.RunUntil(() => !Fish.IsUnderwater, 4f);
			Engine.Step();
			Assert.DoesNotContain("UnderWater", Playing());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void EachSoundPlayedKeepsItsOwnChannelSoStoppingOneLeavesTheOther()
		{
			Play();
			// Both sounds are started with the same arguments. Stopping swim's ChannelId must
			// silence only its own source and leave fast playing.
			AudioMessage swim = Game.AudioManager.Play(Fish.AudioGalmevia.Swim, Fish.transform.position, 1f, 1f, true);
			AudioMessage fast = Game.AudioManager.Play(Fish.AudioGalmevia.SwimFast, Fish.transform.position, 1f, 1f, true);
			Assert.Equal("Swim", swim.SoundSource.clip.name);
			Game.AudioManager.StopChannel(swim.ChannelId);
			Assert.False(swim.SoundSource.isPlaying);
			Assert.True(fast.SoundSource.isPlaying);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheLevelMusicFadesOutAtTheEnd()
		{
			Play();
			AudioSource music = Fish.GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			float full = music.volume;
			// From 2.5 units before PreLevelCompleteX, the volume must drop below full within a
			// second while still playing. The fade then ends with the music stopped at zero
			// volume.
			Cruise(LevelScenes.PreLevelCompleteX - 2.5f);
			LevelTests.RunUntil(() => music.volume < full, 1f);
			Assert.True(music.isPlaying);
			LevelTests.RunUntil(() => Game.MusicFadedOut, 1.5f);
			Assert.False(music.isPlaying);
			Assert.Equal(0f, music.volume);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheMenuMusicPlaysAtSixTenthsOfTheSavedLevelAndFadesOutWhenALevelIsChosen()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(5);
			StatsManager.Instance.SetupStats();
			Engine.RunFrames(2);
			Engine.RegisterScene("Empty", () => { });
			Engine.LoadScene("Empty");
			// Leaving the boot scene for an empty one, then loading MainMenu through FTCore. The
			// 4.5 s let the menu come up with its music playing.
			FTCore.Instance.LoadScene("MainMenu", null);
			Engine.RunSeconds(4.5f);
			AudioSource music = MainMenuManager.Instance.MusicSource;
			Assert.True(music.isPlaying);
			// For example, a saved MusicLevel of 0.5 gives 0.3. The volume is compared to three
			// decimal places.
			float full = StatsManager.Instance.MusicLevel * 0.6f;
			Assert.Equal(full, music.volume, 3);

			// Two taps a second apart reach level select with the volume unchanged. The third tap
			// picks a level and starts the fade.
			for (int tap = 0; tap < 2; tap++)
			{
				Commands.Tap(Centre);
				Engine.RunSeconds(1f);
			}
			Assert.Equal(MainMenuManager.MenuPlayStates.LevelSelect, MainMenuManager.Instance.MenuPlayState);
			Assert.Equal(full, music.volume, 3);
			Commands.Tap(Centre);
			Engine.RunSeconds(0.1f);
			// A tenth of a second later, the volume must lie strictly between silence and full, by
			// a margin of 0.01 at each end.
			Assert.InRange(music.volume, 0.01f, full - 0.01f);
			Assert.True(music.isPlaying);
			// The menu screen goes once the level's info has faded in, at the moment the music's fade ends; the music
			// is silent by then and goes with the menu when the level loads.
			LevelTests.RunUntil(() => music.volume < 0.01f, 1f);
			LevelTests.RunUntil(() => Engine.LoadedScene == "1.0", 5f);
			// The AudioSource was destroyed with the menu, so it converts to false.
			Assert.False(music);
			Assert.Empty(Engine.Errors);
		}

		// ---- 39. Water ----

		[Fact]
		public void TheWaterSurfaceBuildsItsMovingWaveStripsAndACreatureThrownOutOfItGoesInAirTillItFallsBack()
		{
			Play();
			WaterSurface water = GameObject.FindWithTag("WaterSurface").GetComponent<WaterSurface>();
			// One strip per layer, found by the name "Water Plane " followed by its index.
			Transform[] strips = Enumerable.Range(0, water.layerCount).Select(i => water.transform.Find("Water Plane " + i)).ToArray();
			Assert.All(strips, strip => Assert.Equal(LayerMask.NameToLayer("Water"), strip.gameObject.layer));
			Assert.All(strips.Skip(1), strip => Assert.Equal("FadeInAtSurface", strip.tag));
			// Tiles are the collider width divided by waveWidth, rounded up. For example, a box 25
			// wide with waveWidth 10 gives 3 tiles, so 12 vertices and 36 triangle indices.
			int tiles = Mathf.CeilToInt(water.GetComponent<BoxCollider>().size.x / water.waveWidth);
			Assert.Equal(3 + 3 * tiles, strips[0].GetComponent<MeshFilter>().sharedMesh.vertices.Length);
			Assert.Equal(12 * tiles, strips[0].GetComponent<MeshFilter>().sharedMesh.triangles.Length);
			Assert.Equal(2000 - 3, strips[3].GetComponent<Renderer>().material.renderQueue);
			Assert.Same(water.surfaceMaterial, water.transform.Find("Water Surface Distant").GetComponent<Renderer>().sharedMaterial);
			Vector3 wave = strips[2].localPosition;
			Engine.RunSeconds(0.3f);
			Assert.NotEqual(wave, strips[2].localPosition);
			// After 0.3 s the strip has moved, but its y stays within the motion amplitude either
			// way.
			Assert.InRange(strips[2].localPosition.y, -water.motionAmplitude.y, water.motionAmplitude.y);
			// As the level's time passes 100 s the waves sway on without a jump.
			typeof(FTScreen).GetField("_time", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(FTScreenManager.Instance.GetInFocus(), 99.93f);
			// One Step and then five more at 0.02 s take the time from 99.93 past 100. At each
			// step the strip must move less than 0.05.
			Engine.Step();
			for (int frame = 0; frame < 5; frame++)
			{
				wave = strips[2].localPosition;
				Engine.Step();
				Assert.True((strips[2].localPosition - wave).magnitude < 0.05f, "the wave moved " + (strips[2].localPosition - wave) + " at " + FTCore.Instance.Time);
			}

			// The surface height everyone crosses, and the camera's grime kept below it.
			WaterSurfaceTransition transition = Cam.GetComponent<WaterSurfaceTransition>();
			Assert.Equal(LevelScenes.WaterSurfaceY, transition.WaterSurface);
			Assert.Equal(LevelScenes.WaterSurfaceY, Game.WaterSurface);
			// The grime emitter sits its ellipsoid size below the surface, checked to three
			// decimals.
			Assert.Equal(LevelScenes.WaterSurfaceY - transition.waterGrimeEmitterEllipsoidSize, transition.waterGrimeEmitter.transform.position.y, 3);

			AIGroup shoal = Find<AIGroup>("TriangleShoal");
			Cruise(LevelContent.ShoalAt.x - 40f);
			LevelTests.RunUntil(() => shoal.Vehicles.Count == LevelContent.ShoalSize, 1f);
			Engine.Step();
			AIVehicle flier = shoal.Vehicles[0];
			// The first shoal fish is lifted one unit above the surface. One Step later it must be
			// InAir with gravity on. Within 2 s it is back to Swim, underwater, gravity off and
			// alive.
			flier.Position = new Vector3(flier.Position.x, LevelScenes.WaterSurfaceY + 1f, 0f);
			Engine.Step();
			Assert.Equal(AIVehicle.States.InAir, flier.State);
			Assert.True(flier.IsInAir);
			Assert.True(flier.Rigidbody.useGravity);
			LevelTests.RunUntil(() => flier.State == AIVehicle.States.Swim, 2f);
			Assert.True(flier.IsUnderwater);
			Assert.False(flier.Rigidbody.useGravity);
			Assert.True(flier.IsAlive);

			// The fish is in a current below (which pushes it along) while it is inside; its bubbles drift with it.
			PlayerHint current = Find<PlayerHint>("WaterCurrent");
			// The bubbles' world x velocity is the current's x divided by 10 plus the emitter's
			// random x, to three decimals. For example, a current of 20 and a random part of 0.5
			// give 2.5.
			Assert.Equal(current.waterCurrent.x / 10f + current.bubbleEmitter.rndVelocity.x, current.bubbleEmitter.worldVelocity.x, 3);
			Assert.All(current.bubbleAnimator.colorAnimation, c => Assert.Equal(new Color(current.bubbleColor.r, current.bubbleColor.g, current.bubbleColor.b, c.a), c));
			SwimTo(LevelContent.CurrentAt);
			Assert.Same(current, Fish.WaterCurrentHint);
			Steer(Vector2.up);
			// Steering up until the fish's current hint clears; by then the fish must be more than
			// 5 units above CurrentAt.
			LevelTests.RunUntil(() => Fish.WaterCurrentHint == null, 2f);
			Assert.True(Fish.Position.y > LevelContent.CurrentAt.y + 5f);
			Assert.Empty(Engine.Errors);
		}

		// ---- 40. Level authoring helpers ----

		[Fact]
		public void TheQuadsTheCameraLineTheBuoyRopeAndThePatrolPathAreLaidOut()
		{
			Play();
			GameObject seabed = GameObject.Find("Seabed");
			// The QuadCreator is gone from the seabed. The mesh it left has 8 vertices, all at y
			// 0, spanning 260 by 40.
			Assert.Null(seabed.GetComponent<QuadCreator>());
			Vector3[] ground = seabed.GetComponent<MeshFilter>().sharedMesh.vertices;
			Assert.Equal(2 + 2 * 3, ground.Length);
			Assert.All(ground, v => Assert.Equal(0f, v.y));
			Assert.Equal(new[] { -130f, 130f }, new[] { ground.Min(v => v.x), ground.Max(v => v.x) });
			Assert.Equal(new[] { -20f, 20f }, new[] { ground.Min(v => v.z), ground.Max(v => v.z) });
			Assert.NotNull(seabed.GetComponent<BoxCollider>());
			Transform line = seabed.transform.Find("Camera Collider Seabed");
			Assert.NotNull(line.GetComponent<CameraCollider>());
			Assert.Equal(LayerMask.NameToLayer("CameraCollider"), line.gameObject.layer);
			// The camera line sits one unit above SeabedY at ChannelZ, and its box spans the
			// seabed's 260 width.
			Assert.Equal(new Vector3(seabed.transform.position.x, LevelContent.SeabedY + 1f, Game.ChannelZ), line.position);
			Assert.Equal(new Vector3(260f, 1f, 2f), line.GetComponent<BoxCollider>().size);

			GameObject back = GameObject.Find("Underwater Background");
			Assert.Null(back.GetComponent<BoxCollider>());
			Vector3[] wall = back.GetComponent<MeshFilter>().sharedMesh.vertices;
			Assert.All(wall, v => Assert.Equal(0f, v.z));
			Assert.Equal(new[] { -25f, 25f }, new[] { wall.Min(v => v.y), wall.Max(v => v.y) });
			// With no custom queue the background takes its type's place in the draw order.
			Assert.Equal(-33, back.GetComponent<RenderQueue>().renderQueueModifier);

			// A seabed whose mesh was made in the editor keeps it; its camera line spans its box all the same.
			GameObject made = new GameObject("Made Seabed");
			made.transform.position = new Vector3(0f, -200f, 0f);
			made.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 40f);
			made.AddComponent<MeshRenderer>().sharedMaterial = seabed.GetComponent<Renderer>().sharedMaterial;
			made.AddComponent<MeshFilter>();
			made.AddComponent<QuadCreator>().isCameraCollidable = true;
			// One Step runs the new QuadCreator, which builds the camera line from the 60-wide
			// box.
			Engine.Step();
			Assert.Equal(60f, made.transform.Find("Camera Collider Seabed").GetComponent<BoxCollider>().size.x);

			GameObject buoy = GameObject.Find("Buoy");
			Transform rope = buoy.transform.Find("Rope");
			Assert.Equal(new Vector3(1f, 12f, 1f), rope.localScale);
			// The rope is 12 tall, centred 8 below the surface, that is 2 down plus half its
			// length.
			Assert.Equal(LevelScenes.WaterSurfaceY - 2f - 6f, rope.position.y);
			Transform[] squares = Enumerable.Range(0, buoy.transform.childCount).Select(buoy.transform.GetChild).Where(t => t.name.StartsWith("RopeSquare")).ToArray();
			Assert.Equal(6, squares.Length);
			// The colour is read from each name by skipping its first 10 characters and dropping
			// its last 7. The six squares alternate Red and White, from 4 below the surface down
			// in steps of 2.
			Assert.Equal(new[] { "Red", "White", "Red", "White", "Red", "White" }, squares.Select(t => t.name.Substring(10, t.name.Length - 17)));
			Assert.Equal(Enumerable.Range(0, 6).Select(c => LevelScenes.WaterSurfaceY - 4f - 2f * c), squares.Select(t => t.position.y));

			CRPath loop = CRPath.GetPath("RayPatrol");
			Assert.Same(Find<AISimple>("Ray").path, loop);
			Vector3 left = LevelContent.RayPatrolAt + new Vector3(-6f, 0f, 0f);
			Vector3 right = LevelContent.RayPatrolAt + new Vector3(6f, 0f, 0f);
			// The loop starts and closes 6 units left of RayPatrolAt, is near 6 right at its
			// halfway point, sets off upwards, and must measure 26 to 34 in length.
			Assert.Equal(left, loop.GetPoint(0f));
			Assert.Equal(left, loop.GetPoint(1f));
			Assert.True((loop.GetPointD(0.5f) - right).magnitude < 0.3f, "halfway round is the far side: " + loop.GetPointD(0.5f));
			Assert.True(loop.GetVelocity(0f).y > 0f, "the loop sets off upwards");
			Assert.InRange(loop.pathLength, 26f, 34f);
			Assert.Empty(Engine.Errors);
		}

		// ---- 41. Visual effect components ----

		[Fact]
		public void EachLevelVisualComponentChangesWhatItSetsOutTo()
		{
			Play();
			GameObject lamp = GameObject.Find("Lamp"), rays = GameObject.Find("Rays");
			Quaternion lampFrom = lamp.transform.localRotation, raysFrom = rays.transform.localRotation;
			Image logo = GameObject.FindWithTag("Logo").GetComponent<Image>();
			var pictures = new HashSet<Sprite>();
			// 35 steps of 0.02 s make 0.7 s, which reaches the pictures due at 0, 0.33 and 0.66 s.
			// The check sorts the pictures seen by name, so images must already be in name order.
			for (int i = 0; i < 35; i++)
			{
				Engine.Step();
				pictures.Add(logo.sprite);
			}
			// The logo's flipbook turns while the level plays, a picture each 0.33 s.
			Assert.Equal(logo.GetComponent<TextureTickerImage>().images, pictures.OrderBy(p => p.name));
			// 35 frames of 0.02 s: the buoy's lamp turns 200 degrees a second about y, the sun's rays 10 about z.
			Assert.Equal(140f, (Quaternion.Inverse(lampFrom) * lamp.transform.localRotation).eulerAngles.y, 0);
			Assert.Equal(7f, (Quaternion.Inverse(raysFrom) * rays.transform.localRotation).eulerAngles.z, 0);
			Assert.Equal(2000 - 40, GameObject.Find("Sun").GetComponent<Renderer>().sharedMaterial.renderQueue);
			GameObject turtle = GameObject.Find("Turtle");
			// The turtle's renderer carries CustomMaterial's colour, no ParticleEmitterPreWarm is
			// found, and FishLight matches the fish's position and rotation exactly.
			Assert.Equal(turtle.GetComponent<CustomMaterial>().color, turtle.GetComponentInChildren<Renderer>().sharedMaterial.color);
			Assert.Null(Object.FindObjectOfType<ParticleEmitterPreWarm>());
			Assert.Equal(Fish.transform.position, GameObject.Find("FishLight").transform.position);
			Assert.Equal(Fish.transform.rotation, GameObject.Find("FishLight").transform.rotation);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void EachScreenComponentOfTheIntroAndTheSystemChangesWhatItSetsOutTo()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.Step();
			Assert.False(GameObject.Find("SystemTip"), "the system tip is hidden from the start");
			// 1280x720 is 16:9: the core canvas scales by 1.4; the vignette covers the screen.
			Assert.Equal(1.4f, GameObject.Find("CoreCanvas").GetComponent<CanvasScaler>().scaleFactor);
			Assert.Equal(new Vector2(Screen.width, Screen.height), ((RectTransform)GameObject.Find("Vignette").transform).rect.size);
			// After each render the camera's alpha pass has its shader material (it draws nothing here).
			object pass = typeof(PostRenderTest).GetField("mat", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.GetValue(Object.FindObjectOfType<PostRenderTest>());
			Assert.NotNull(pass);

			// The logo movie shows at once; its fade covers it as it ends and uncovers the intro movie after a second.
			SplashScreens splashes = Object.FindObjectOfType<SplashScreens>();
			Renderer fade = GameObject.Find("MovieFade").GetComponent<Renderer>();
			// A second in, the logo shows with the fade fully clear; within 3 s more the fade is
			// fully opaque.
			Engine.RunSeconds(1f);
			Assert.True(splashes.splashes[0].activeSelf);
			Assert.Equal(0f, fade.material.color.a);
			LevelTests.RunUntil(() => fade.material.color.a == 1f, 3f);
			// The saving notice's floppy disk ticks through its frames.
			TextureTickerUI floppy = splashes.splashes[1].GetComponent<SaveNotification>().floppyFish.GetComponent<TextureTickerUI>();
			LevelTests.RunUntil(() => floppy.isActiveAndEnabled, 3f);
			var frames = new HashSet<Material>();
			// Fifty steps, one second, must show every floppy frame. Sorting the frames seen by
			// their place in materials must give back that exact array, so every frame must show
			// and nothing outside it.
			for (int i = 0; i < 50; i++)
			{
				Engine.Step();
				frames.Add(floppy.GetComponent<Renderer>().sharedMaterial);
			}
			Assert.Equal(floppy.materials, frames.OrderBy(m => Array.IndexOf(floppy.materials, m)));
			LevelTests.RunUntil(() => splashes.splashes[3].activeSelf, 15f);
			// Once the fourth splash shows, the fade is still opaque 0.9 s on and fully clear 0.4
			// s after that.
			Engine.RunSeconds(0.9f);
			Assert.Equal(1f, fade.material.color.a);
			Engine.RunSeconds(0.4f);
			Assert.Equal(0f, fade.material.color.a);
			Assert.Empty(Engine.Errors);
		}
	}
}
