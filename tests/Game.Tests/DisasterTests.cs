using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The four disaster levels played through their set pieces with the host's touch commands.</summary>
	public class DisasterTests : FreshPrefs
	{
		// The middle of the screen, where a finger starts a drag.
		static readonly Vector2 Centre = new Vector2(640f, 360f);

		static ActorPlayer Fish
		{
			get { return GameManager.Instance.Player; }
		}

		static Vector3 At
		{
			get { return Fish.transform.position; }
		}

		static int SavedPercentage(int levelId)
		{
			return StatsManager.Instance.GetSavedLevel(levelId - 1).Percentage;
		}

		/// <summary>Lifts the finger and taps once: the fish bites and stops swimming.</summary>
		static void Stop()
		{
			Commands.Release();
			Commands.Tap(Centre);
		}

		/// <summary>
		/// Swims that way (+1 right, -1 left) with a held drag, slanted up or down to keep the fish near that
		/// height, touching again when the drag is slanted another way or the game has ended the touch.
		/// </summary>
		static void SwimAlong(float y, float dir, Func<bool> done, float length = 110f)
		{
			int slant = int.MinValue;
			int still = 0;
			LevelTests.RunUntil(() =>
			{
				int want = Mathf.Clamp(Mathf.RoundToInt((y - At.y) / 1.5f), -4, 4);
				still = Fish.State == ActorPlayer.States.Swim && Fish.Velocity.magnitude < 0.5f ? still + 1 : 0;
				if (want != slant || still > 15)
				{
					Commands.Drag(Centre, Centre + new Vector2(dir * length, want * 30f));
					slant = want;
					still = 0;
				}
				return done();
			}, 20f);
		}

		/// <summary>Passes over the mine fish and comes back from behind it at the height of a respawned one.</summary>
		static void GoBehind(Vector3 mine)
		{
			SwimAlong(mine.y + 7f, -1f, () => At.x <= mine.x - 10f);
			SwimAlong(1.5f, -1f, () => At.x <= mine.x - 28f);
		}

		static ActorMineFish MineFish()
		{
			return Object.FindObjectOfType<ActorMineFish>();
		}

		[Theory]
		[InlineData("1.4", "Disaster_America")]
		[InlineData("2.4", "Disaster_Asia")]
		[InlineData("3.4", "Disaster_Africa")]
		[InlineData("4.4", "Disaster_Arctic")]
		public void ADisasterSetPieceEndsInItsCutSceneWithTheLevelSavedAtFullMarks(string level, string cutScene)
		{
			LevelTests.Play(level);
			int levelId = GameManager.Instance.LevelSettings.levelId;
			Assert.Equal(0, SavedPercentage(levelId));
			switch (level)
			{
				case "1.4":
					BlowUpTheOilRig();
					break;
				case "2.4":
					BlowUpTheNuclearComplex();
					break;
				case "3.4":
					BlowUpTheContainers();
					break;
				default:
					SprayTheSun();
					break;
			}
			LevelTests.RunUntil(() => Engine.LoadedScene == cutScene, 20f);
			Assert.Equal(100, SavedPercentage(levelId));
			Assert.Empty(Engine.Errors);
		}

		/// <summary>The mine under the drill, then the button: the drill blows the mine and the rig, the oil spills.</summary>
		static void BlowUpTheOilRig()
		{
			OilRig rig = Object.FindObjectOfType<OilRig>();
			GameObject mine = rig.MineFish;
			SwimAlong(0f, 1f, () => mine.transform.position.x >= 20f);
			Stop();
			Engine.RunSeconds(2f);
			Assert.InRange(mine.transform.position.x, 26f, 32f);

			Commands.Drag(Centre, Centre + new Vector2(-200f, 0f));
			LevelTests.RunUntil(() => At.x <= LevelScenes.DrillX - 7f, 5f);
			Commands.Drag(Centre, Centre + new Vector2(200f, -200f));
			LevelTests.RunUntil(() => At.y <= -3f, 5f);
			Commands.Drag(Centre, Centre + new Vector2(200f, 0f));
			LevelTests.RunUntil(() => Fish.State == ActorPlayer.States.Frozen, 5f);
			bool blast = false;
			LevelTests.RunUntil(() =>
			{
				blast |= rig.MineFishExplosion && rig.MineFishExplosion.activeSelf;
				return rig.OilPollutions.activeSelf;
			}, 10f);
			Assert.True(blast);
			Assert.False(mine);
			Assert.False(rig.Drill.GetComponent<Rigidbody>().isKinematic);
		}

		/// <summary>One mine fish blown over each dome in turn; the third station is the reactor.</summary>
		static void BlowUpTheNuclearComplex()
		{
			NuclearComplex complex = Object.FindObjectOfType<NuclearComplex>();
			NuclearStation[] stations = { complex.DomeOne, complex.DomeTwo, complex.DomeThree };
			float[] pushTo = { 30f, 46f, 60f };
			for (int dome = 0; dome < 3; dome++)
			{
				ActorMineFish mine = MineFish();
				if (dome > 0)
				{
					GoBehind(mine.transform.position);
				}
				SwimAlong(dome == 0 ? 0f : 1.5f, 1f, () => mine.transform.position.x >= pushTo[dome], dome == 2 ? 250f : 110f);
				Stop();
				LevelTests.RunUntil(() => !stations[dome], 12f);
				Assert.Equal((NuclearComplex.DomeDestruction)(dome + 1), complex.DomeDestructionState);
				if (dome == 0)
				{
					// The camera turns to the station's board, holds on it and hands the fish back itself.
					GameCamera cam = GameManager.Instance.GameCamera;
					LevelTests.RunUntil(() => cam.Mode == GameCamera.Modes.Target && cam.Target.name == "KaboomBoard(Clone)", 2f);
					var done = new List<Transform>();
					Callback<Transform> listener = done.Add;
					Messenger<Transform>.AddListener("CameraMotionComplete", listener);
					LevelTests.RunUntil(() => done.Count > 0, 2f);
					Messenger<Transform>.RemoveListener("CameraMotionComplete", listener);
					Assert.Equal(ActorPlayer.States.Swim, Fish.State);
				}
				if (dome < 2)
				{
					LevelTests.RunUntil(() => MineFish() != null, complex.BombRetryTime + 1f);
				}
			}
			Assert.True(complex.Pollutions.activeSelf);
		}

		/// <summary>The mine fish pushed along below the surface into the hold: it counts down and blows the ship.</summary>
		static void BlowUpTheContainers()
		{
			ContainerDisaster disaster = Object.FindObjectOfType<ContainerDisaster>();
			ActorMineFish mine = MineFish();
			var counts = new List<string> { disaster.mfCounterText.Text };
			bool blast = false;
			Func<bool> watch = () =>
			{
				if (counts.Last() != disaster.mfCounterText.Text)
				{
					counts.Add(disaster.mfCounterText.Text);
				}
				blast |= Object.FindObjectOfType<ActorExplosion>() != null;
				return false;
			};
			SwimAlong(LevelScenes.ContainerMineAt.y, 1f, () => watch() || mine.transform.position.x >= 30f);
			Stop();
			LevelTests.RunUntil(() => watch() || disaster.PollutionBoards.activeSelf, 15f);
			Assert.Equal(new[] { "", "10", "9", "8", "7", "6", "5", "4", "3", "2", "1", "" }, counts);
			Assert.True(blast);
			Assert.False(mine);
			Assert.Equal(RigidbodyConstraints.None, disaster.BoatRB.constraints);
		}

		/// <summary>Three dives onto the nozzle: each sprays a second and warms the sun, the third ends it.</summary>
		static void SprayTheSun()
		{
			SprayCanNozzle nozzle = Object.FindObjectOfType<SprayCanNozzle>();
			Vector3 sun = nozzle.Sun.transform.localScale;
			for (int dive = 0; dive < 2; dive++)
			{
				if (dive > 0)
				{
					// Out beyond the cap, then back over it.
					SwimAlong(6.5f, 1f, () => At.x >= nozzle.transform.position.x + 7f);
					SwimAlong(6.5f, -1f, () => At.x <= 0f);
				}
				SwimAlong(6.5f, 1f, () => At.x >= nozzle.transform.position.x - 6f);
				Commands.Drag(Centre, Centre + new Vector2(40f, -200f));
				LevelTests.RunUntil(() => nozzle.transform.position.y < nozzle.TriggerY, 2f);
			}
			// The end of the second spray turns the sun, and it turns again as the level ends.
			LevelTests.RunUntil(() => nozzle.Sun.GetComponent<Renderer>().sharedMaterial == nozzle.SunStates[0], 1.5f);
			Assert.True(nozzle.Sun.transform.localScale.x > sun.x + 0.5f);
			LevelTests.RunUntil(() => nozzle.Sun.GetComponent<Renderer>().sharedMaterial == nozzle.SunStates[1], 6f);
		}

		[Fact]
		public void AMineFishThatBlowsOutsideTheHoldIsReplacedByANewOne()
		{
			LevelTests.Play("3.4");
			ContainerDisaster disaster = Object.FindObjectOfType<ContainerDisaster>();
			ActorMineFish first = MineFish();
			SwimAlong(LevelScenes.ContainerMineAt.y, 1f, () => first.counterText.Text == "10");
			Stop();
			Vector3 missed = Vector3.zero;
			LevelTests.RunUntil(() =>
			{
				if (first)
				{
					missed = first.transform.position;
				}
				return !first;
			}, 12f);
			Assert.True(missed.x < 35f, "blown at " + missed);
			Assert.Equal("", disaster.mfCounterText.Text);
			Assert.Null(Object.FindObjectOfType<ActorExplosion>());

			LevelTests.RunUntil(() => MineFish() != null, disaster.RetryTime + 0.5f);
			ActorMineFish second = MineFish();
			Assert.Equal(LevelScenes.ContainerMineAt, second.transform.position);
			Assert.Same(disaster, second.containerDisaster);
			Assert.Same(disaster.mfCounterText, second.counterText);
			Assert.Same(second.transform, disaster.mfFollowHint.GetComponent<CameraHint>().target);
			Assert.Equal(GameCamera.Modes.Player, GameManager.Instance.GameCamera.Mode);
			Assert.Equal(ActorPlayer.States.Swim, Fish.State);
			Assert.Equal(0, SavedPercentage(GameManager.Instance.LevelSettings.levelId));
			Assert.Equal(GameManager.States.Playing, GameManager.Instance.State);
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void TheOilRigButtonWithNoMineUnderTheDrillOnlyShowsTheDrill()
		{
			LevelTests.Play("1.4");
			OilRig rig = Object.FindObjectOfType<OilRig>();
			float drillY = rig.Drill.transform.position.y;
			// Below the mine to the button.
			SwimAlong(LevelScenes.OilRigButtonAt.y, 1f, () => Fish.State == ActorPlayer.States.Frozen);
			LevelTests.RunUntil(() => GameManager.Instance.GameCamera.Mode == GameCamera.Modes.Spline, 1f);

			float lowest = drillY;
			LevelTests.RunUntil(() =>
			{
				lowest = Mathf.Min(lowest, rig.Drill.transform.position.y);
				return Fish.State == ActorPlayer.States.Swim;
			}, 5f);
			Stop();
			LevelTests.RunUntil(() =>
			{
				lowest = Mathf.Min(lowest, rig.Drill.transform.position.y);
				return lowest < drillY - 1.9f && rig.Drill.transform.position.y == drillY;
			}, 6f);
			Assert.Equal(LevelScenes.OilRigMineAt, rig.MineFish.transform.position);
			Assert.False(rig.OilPollutions.activeSelf);
			Assert.Equal(0, SavedPercentage(GameManager.Instance.LevelSettings.levelId));
			Assert.Equal(GameManager.States.Playing, GameManager.Instance.State);
			Assert.Empty(Engine.Errors);
		}
	}
}
