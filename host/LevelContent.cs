// What a level holds for the camera, the creatures' AI, the feedback effects, the ambience, the water and the
// visual effect components: only the objects, names, tags, components and inspector fields those scripts look up,
// with blank placeholders for art and sound. LevelScenes.BuildLevel adds it after its own layout.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	public static class LevelContent
	{
		// Where things lie. The fish starts at x 0, y 0 and swims right along y 0; the water surface is at
		// LevelScenes.WaterSurfaceY. Behind the start: the wreck's camera hints and the camera's left edge. Below the
		// route: the crabs, a current, an octopus, the shoal, the jellies, the lobster, the sea urchins and the turtle
		// (whose hints span all heights); above it the narwhal's and the ray's patrols; at the surface the buoy, a goose
		// and a flock of seagulls; the seabed lies under the whole level. All of it stays clear of the route's own
		// creatures, and of y 0 to 1.5 where the fish cruises. Level 1.2 also holds a killer whale's fight about the
		// route from x 120 to 150, with the hint that starts it at x 125.
		public const float LeftEdgeX = -20f;
		public const float SeabedY = -20f;
		public const float CameraHintX = -8f;
		public static readonly Vector3 WreckAt = new Vector3(-15f, -8f, 0f);
		public static readonly Vector3 ShoalAt = new Vector3(80f, -9f, 0f);
		public static readonly Vector3 ShoalBox = new Vector3(24f, 6f, 2f);
		public static readonly Vector3 JellyShoalAt = new Vector3(105f, -10f, 0f);
		public static readonly Vector3 CrabBedAt = new Vector3(30f, -17f, 0f);
		public static readonly Vector3 CurrentAt = new Vector3(50f, -10f, 0f);
		public static readonly Vector3 TurtleAt = new Vector3(178f, -7f, 0f);
		public const float TurtleHintX = 170f;
		public static readonly Vector3 GooseAt = new Vector3(60f, LevelScenes.WaterSurfaceY, 0f);
		public static readonly Vector3 BuoyAt = new Vector3(40f, LevelScenes.WaterSurfaceY, 2f);
		public static readonly Vector3 RayPatrolAt = new Vector3(140f, 8f, 0f);
		public static readonly Vector3 OctopusAt = new Vector3(62f, -16f, 0f);
		public static readonly Vector3 NarwhalFrom = new Vector3(25f, 7f, 0f);
		public static readonly Vector3 NarwhalTo = new Vector3(65f, 7f, 0f);
		public static readonly Vector3 SeagullsAt = new Vector3(120f, LevelScenes.WaterSurfaceY + 2.5f, 0f);
		public static readonly Vector3 LobsterBedAt = new Vector3(100f, -18f, 0f);
		public static readonly Vector3 UrchinsAt = new Vector3(128f, -13f, 0f);
		public const string PredatorLevel = "1.2";
		public static readonly Vector3 PredatorArenaAt = new Vector3(135f, 0f, 0f);
		public static readonly Vector3 PredatorAt = new Vector3(140f, -5f, 0f);
		public const float PredatorHintX = 125f;
		public const int ShoalSize = 8;
		public const int SeagullFlockSize = 2;
		public const int SardinePoints = 20;

		// Prefabs shared by the parts of one level, made on first use.
		static Dictionary<string, GameObject> _prefabs;

		// The game's screen (the GameManager's object): what lies under it pauses with the game and goes with it.
		static GameObject _screen;

		/// <summary>Adds what the camera, AI, effects, water and visual components look up to a level being built.</summary>
		public static void Add(LevelScenes.Level level, ActorPlayer player, GameManager manager)
		{
			_prefabs = new Dictionary<string, GameObject>();
			_screen = manager.gameObject;
			Listeners();
			Water();
			CreatureFeedback();
			if (level.Kind == LevelTypes.LevelKinds.Disaster)
			{
				return;
			}
			CameraLimits();
			CameraHintFollow follow = CameraHints(manager, player);
			Shoals();
			Creatures(follow);
			SurfaceProps(player);
			if (level.Name == PredatorLevel)
			{
				Predator();
			}
		}

		// ---- Feedback effects: the listeners and what they show ----

		static void Listeners()
		{
			GameObject go = Place("EffectListeners");
			go.AddComponent<SoundEffectsListener>();
			go.AddComponent<ParticleEffectsListener>();
			go.AddComponent<ScoreBoardsListener>();
			SoundBoardsListener boards = go.AddComponent<SoundBoardsListener>();
			boards.playerStunSoundBoard = Board("StunBoard", "DIZZY!");
			boards.playerHurtSoundBoard = Board("HurtBoard", "OUCH!");
		}

		/// <summary>A pop-up word board prefab: one graphic, the word its art shows.</summary>
		static SoundBoard Board(string name, string word)
		{
			if (!_prefabs.TryGetValue(name, out GameObject go))
			{
				go = Prefab(name);
				go.AddComponent<SoundBoard>().soundBoardGraphics = new[] { Graphic(name + "Word", word) };
				_prefabs[name] = go;
			}
			return go.GetComponent<SoundBoard>();
		}

		/// <summary>A placeholder graphic: a quad with its own material (faded by the boards) and the text it shows.</summary>
		static GameObject Graphic(string name, string text)
		{
			if (_prefabs.TryGetValue(name, out GameObject made))
			{
				return made;
			}
			GameObject go = Prefab(name);
			go.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			go.AddComponent<SpriteText>().Text = text;
			_prefabs[name] = go;
			return go;
		}

		/// <summary>The sound, particles, word board and score board a creature's death shows.</summary>
		static void Feedback(GameObject creature, int points, Color colour)
		{
			if (creature.GetComponent<SoundEffectMessage>() == null)
			{
				SoundEffectMessage sound = creature.AddComponent<SoundEffectMessage>();
				sound.idle = new AudioClip[0];
				sound.attack = new AudioClip[0];
				sound.hit = new AudioClip[0];
				sound.destroy = new[] { Clip("Crunch"), Clip("Chomp") };
			}
			ParticleEffectMessage particles = creature.AddComponent<ParticleEffectMessage>();
			particles.idle = new PFXController[0];
			particles.attack = new PFXController[0];
			particles.hit = new PFXController[0];
			particles.destroy = new[] { Burst() };
			particles.damageColour = colour;
			SoundBoardMessage words = creature.AddComponent<SoundBoardMessage>();
			words.destroy = Board("ChompBoard", "CHOMP!");
			ScoreBoardMessage score = creature.AddComponent<ScoreBoardMessage>();
			score.destroy = ScoreBoard();
			score.overrideDestroyGraphic = Graphic("Points" + points, "+" + points);
		}

		static ScoreBoard ScoreBoard()
		{
			if (!_prefabs.TryGetValue("ScoreBoard", out GameObject go))
			{
				go = Prefab("ScoreBoard");
				go.AddComponent<ScoreBoard>();
				_prefabs["ScoreBoard"] = go;
			}
			return go.GetComponent<ScoreBoard>();
		}

		/// <summary>The bits a kill throws out: they stay with the fish's mouth a moment, in the creature's colour.</summary>
		static PFXController Burst()
		{
			if (!_prefabs.TryGetValue("Burst", out GameObject go))
			{
				go = Prefab("Burst");
				PFXController pfx = go.AddComponent<PFXController>();
				GameObject bits = Make("Bits", go);
				ParticleEmitter emitter = bits.AddComponent<ParticleEmitter>();
				pfx._fxToRecolour = new[] { bits.AddComponent<ParticleAnimator>() };
				pfx._fxToScale = new[] { bits.transform };
				pfx._constantEmitters = new[] { emitter };
				pfx.followPlayer = true;
				pfx.objectFollowTime = 0.3f;
				_prefabs["Burst"] = go;
			}
			return go.GetComponent<PFXController>();
		}

		/// <summary>The level's own creatures to eat get the feedback of a kill.</summary>
		static void CreatureFeedback()
		{
			GameObject shoals = GameObject.Find("Shoals");
			if (shoals == null)
			{
				return;
			}
			foreach (StatsMessage stats in shoals.GetComponentsInChildren<StatsMessage>())
			{
				if (stats.GetComponent<ScoreBoardMessage>() == null)
				{
					Feedback(stats.gameObject, stats.points, new Color(1f, 0.6f, 0.4f));
					if (stats.pickup == StatsMessage.PickupType.SpecialMove)
					{
						stats.GetComponent<SoundBoardMessage>().galmeviaBoard = MoveBoard(stats.SpecialMove);
					}
				}
			}
		}

		/// <summary>The board with a special move's name that, on the kill that hands it on, goes round the fish a moment.</summary>
		static GameObject MoveBoard(ActorPlayer.SpecialMoves move)
		{
			GameObject go = Graphic(move + "Board", move.ToString().ToUpperInvariant() + "!");
			if (go.GetComponent<GalmeviaBoard>() == null)
			{
				go.AddComponent<GalmeviaBoard>();
			}
			return go;
		}

		// ---- Water and ambience ----

		/// <summary>The level's water surface object gets its wave strips' builder.</summary>
		static void Water()
		{
			GameObject go = GameObject.FindWithTag("WaterSurface");
			if (go == null)
			{
				go = Make("WaterSurface");
				go.tag = "WaterSurface";
				go.transform.position = new Vector3(0f, LevelScenes.WaterSurfaceY, 0f);
			}
			go.layer = LayerMask.NameToLayer("Water");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(520f, 1f, 32f);
			box.center = new Vector3(0f, -0.5f, 16f);
			WaterSurface water = go.AddComponent<WaterSurface>();
			water.planeMaterial = Blank();
			water.surfaceMaterial = Blank();
		}

		/// <summary>What stands at the surface: a buoy, a sun that winks when the fish jumps out, a light on the fish.</summary>
		static void SurfaceProps(ActorPlayer player)
		{
			GameObject buoy = Place("Buoy");
			buoy.transform.position = BuoyAt;
			Buoy rope = buoy.AddComponent<Buoy>();
			rope.RopeLength = 12f;
			rope.Rope = Make("Rope", buoy);
			rope.Rope.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			rope.RopeSquareOne = Prefab("RopeSquareRed");
			rope.RopeSquareOne.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			rope.RopeSquareTwo = Prefab("RopeSquareWhite");
			rope.RopeSquareTwo.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			GameObject lamp = Make("Lamp", buoy);
			lamp.transform.localPosition = new Vector3(0f, 1.5f, 0f);
			lamp.AddComponent<Rotator>();

			GameObject sun = Place("Sun");
			sun.transform.position = new Vector3(0f, LevelScenes.WaterSurfaceY + 12f, 30f);
			sun.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			TextureTicker wink = sun.AddComponent<TextureTicker>();
			wink.materials = new[] { Named("SunOpen"), Named("SunHalf"), Named("SunWink"), Named("SunOpen") };
			wink.noAutoPlay = true;
			wink.loopAni = false;
			sun.AddComponent<RenderQueue>().renderQueueModifier = -40;
			TrackRelativeTo track = sun.AddComponent<TrackRelativeTo>();
			track.target = player.gameObject;
			track.offsetX = 8f;
			GameObject rays = Make("Rays", sun);
			rays.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			rays.AddComponent<Spinner>();

			GameObject light = Place("FishLight");
			light.AddComponent<TrackRotation>().RotationToTrack = player.transform;
		}

		// ---- Camera ----

		/// <summary>The hard left edge behind the start and the seabed, whose line keeps the camera above it.</summary>
		static void CameraLimits()
		{
			GameObject edge = Place("CameraLeftEdge");
			edge.tag = "CameraLeftEdge";
			edge.transform.position = new Vector3(LeftEdgeX - 0.5f, 0f, 0f);
			BoxCollider box = edge.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(1f, 100f, 10f);

			GameObject seabed = Place("Seabed");
			seabed.transform.position = new Vector3(105f, SeabedY, 0f);
			BoxCollider ground = seabed.AddComponent<BoxCollider>();
			ground.size = new Vector3(260f, 1f, 40f);
			ground.center = new Vector3(0f, -0.5f, 0f);
			QuadCreator quad = seabed.AddComponent<QuadCreator>();
			quad.sceneryType = QuadCreator.SceneryType.Seabed;
			quad.seabedMaterial = Blank();
			quad.isCollidable = true;
			quad.isCameraCollidable = true;

			GameObject back = Place("Underwater Background");
			back.tag = "FadeOutAtSurface";
			back.transform.position = new Vector3(105f, 0f, 40f);
			back.AddComponent<BoxCollider>().size = new Vector3(260f, 50f, 1f);
			QuadCreator far = back.AddComponent<QuadCreator>();
			far.sceneryType = QuadCreator.SceneryType.UnderwaterBackground;
			far.underwaterBackgroundMaterial = Blank();
		}

		/// <summary>
		/// Behind the start: a hint that turns the camera to a wreck, then hands on to a spline shot over the reef.
		/// Along the route by the turtle: a hint that angles the camera after it, with a sound.
		/// </summary>
		static CameraHintFollow CameraHints(GameManager manager, ActorPlayer player)
		{
			GameObject wreck = Place("Wreck");
			wreck.transform.position = WreckAt;
			wreck.AddComponent<MeshRenderer>().sharedMaterial = Blank();

			CameraHint reef = Hint("CameraHintReef", CameraHintX, GameCamera.Modes.Spline);
			iTweenPath shot = reef.gameObject.AddComponent<iTweenPath>();
			shot.pathName = "ReefShot";
			shot.nodes = new List<Vector3> { new Vector3(-17f, 6f, -16f), new Vector3(-13f, -3f, -13f), new Vector3(-6f, -1f, -12f) };
			reef.motionTime = 1.5f;
			reef.pauseTime = 0.5f;
			reef.orientationEaseTime = 0.5f;
			reef.gameObject.SetActive(false);

			CameraHint look = Hint("CameraHintWreck", CameraHintX, GameCamera.Modes.Target);
			look.target = wreck.transform;
			look.motionTime = 0.4f;
			look.pauseTime = 1f;
			look.nearZoom = 8f;
			look.pitch = 10f;
			look.chainHintsDone = new[] { reef.gameObject };
			look.HintActivateSound = Clip("WreckSting");

			manager.activateOnRestart = manager.activateOnRestart.Concat(new[] { look.gameObject }).ToArray();
			manager.deActivateOnRestart = manager.deActivateOnRestart.Concat(new[] { reef.gameObject }).ToArray();

			CameraHint follow = Hint("CameraHintTurtle", TurtleAt.x, GameCamera.Modes.Player);
			follow.GetComponent<BoxCollider>().size = new Vector3(16f, 80f, 10f);
			follow.nearZoom = 9f;
			follow.farZoom = 11f;
			follow.pitch = 15f;
			follow.angle = 10f;
			follow.flyGravity = player.flyingAdditionalGravity;
			follow.gameObject.AddComponent<SoundHint>().HintActivateSound = Clip("TurtleSong");
			CameraHintFollow turn = follow.gameObject.AddComponent<CameraHintFollow>();
			turn.angle = 10f;
			return turn;
		}

		static CameraHint Hint(string name, float x, GameCamera.Modes mode)
		{
			GameObject go = Place(name);
			go.transform.position = new Vector3(x, 0f, 0f);
			go.layer = LayerMask.NameToLayer("PlayerTrigger");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2f, 80f, 10f);
			CameraHint hint = go.AddComponent<CameraHint>();
			hint.mode = mode;
			hint.deactivateNoDestroy = true;
			hint.chainHintsDone = new GameObject[0];
			hint.hintsToDestroy = new GameObject[0];
			hint.hintsToDeactivate = new GameObject[0];
			return hint;
		}

		// ---- Creature AI ----

		/// <summary>Groups off the route that the camera's spawner trigger wakes: a shoal, jellies, crabs, seagulls.</summary>
		static void Shoals()
		{
			GameObject shoals = GameObject.Find("Shoals") ?? Place("Shoals");
			shoals.transform.SetParent(_screen.transform, false);

			AIGroup sardines = Spawner("TriangleShoal", shoals, ShoalAt, ShoalBox).AddComponent<AIGroup>();
			sardines.shoalSize = ShoalSize;
			sardines.entityType1 = Sardine();
			sardines.scaredSounds = new[] { Clip("Scatter") };
			sardines.deathSounds = new AudioClip[0];
			AudioSource hum = sardines.gameObject.AddComponent<AudioSource>();
			hum.clip = Clip("ShoalHum", 4f);
			hum.loop = true;
			hum.enabled = false;

			AISimpleGroup jellies = Spawner("JellyShoal", shoals, JellyShoalAt, new Vector3(16f, 6f, 2f)).AddComponent<AISimpleGroup>();
			jellies.shoalSize = 4;
			jellies.entityType1 = Jelly();
			jellies.spawnDirection = AISimpleGroup.SpawnDirections.LeftOrRight;
			jellies.scaredSounds = new AudioClip[0];

			ActorGroup crabs = Spawner("CrabBed", shoals, CrabBedAt, new Vector3(12f, 4f, 2f)).AddComponent<ActorGroup>();
			crabs.shoalSize = 3;
			crabs.entityType = Crab();
			crabs.scaredSounds = new AudioClip[0];

			AIGroup gulls = Spawner("SeagullFlock", shoals, SeagullsAt, new Vector3(8f, 3f, 2f)).AddComponent<AIGroup>();
			gulls.shoalSize = SeagullFlockSize;
			gulls.spawnDensity = 0.5f;
			gulls.entityType1 = Seagull();
			gulls.scaredSounds = new AudioClip[0];
			gulls.deathSounds = new AudioClip[0];
		}

		/// <summary>The box its creatures steer within: an area, like a spawner's, that blocks nothing.</summary>
		static void SteeringArea(GameObject go, Vector3 size)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			go.AddComponent<AISteeringBox>();
		}

		static GameObject Spawner(string name, GameObject parent, Vector3 at, Vector3 size)
		{
			GameObject go = Make(name, parent);
			go.transform.position = at;
			go.layer = LayerMask.NameToLayer("Spawner");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			return go;
		}

		/// <summary>A shoaling fish: swims by the flow field and its neighbours inside the group's box, flees the fish when scared.</summary>
		static AIVehicle Sardine()
		{
			GameObject go = Creature("TriangleFish", SardinePoints, Locale.L.SHOAL_TRIANGLE, new Color(1f, 0.8f, 0.2f));
			Swimmer(go);
			AIVehicle vehicle = go.AddComponent<AIVehicle>();
			vehicle.subType = Actor.SubTypes.TriangleFish;

			GameObject swim = Make("Swim", go);
			vehicle.swimBehaviour = swim.AddComponent<AIBehaviour>();
			vehicle.swimBehaviour.acceleration = 6f;
			swim.AddComponent<AISteerShoaling>().steerFlowFieldSwim = true;

			GameObject scared = Make("Scared", go);
			vehicle.scaredBehaviour = scared.AddComponent<AIBehaviour>();
			vehicle.scaredBehaviour.acceleration = 14f;
			scared.AddComponent<AISteerForTarget>().weight = -1f;
			scared.AddComponent<AISteerForAABB>();
			vehicle.scaredDistance = 3f;
			vehicle.scaredTime = 1.5f;
			return vehicle;
		}

		/// <summary>A seagull: flies by the flow field inside its flock's box just above the surface, and dies if it stays in the water.</summary>
		static AIVehicle Seagull()
		{
			GameObject go = Creature("Seagull", 30, Locale.L.SHOAL_SEAGULL, Color.white);
			Swimmer(go);
			AIVehicle vehicle = go.AddComponent<AIVehicle>();
			vehicle.subType = Actor.SubTypes.Seagull;
			vehicle.locationType = Actor.LocationTypes.Air;

			GameObject fly = Make("Fly", go);
			vehicle.flyBehaviour = fly.AddComponent<AIBehaviour>();
			vehicle.flyBehaviour.acceleration = 6f;
			fly.AddComponent<AISteerShoaling>().steerFlowFieldSwim = true;
			fly.AddComponent<AISteerForAABB>();
			return vehicle;
		}

		/// <summary>A jelly drifting left and right in its group's box, bobbing as it goes.</summary>
		static AISimple Jelly()
		{
			GameObject go = Creature("JellyFish", 10, Locale.L.SHOAL_JELLY_GREEN, Color.green);
			Swimmer(go);
			AISimple jelly = go.AddComponent<AISimple>();
			jelly.subType = Actor.SubTypes.JellyFish;
			jelly.behaviourMode = AISimple.States.LeftRight;
			jelly.acceleration = 3f;
			jelly.bobType = AISimple.BobType.Free;
			return jelly;
		}

		static Actor Crab()
		{
			GameObject go = Creature("Crab", 10, Locale.L.SHOAL_COD, Color.red);
			go.AddComponent<Actor>().subType = Actor.SubTypes.Crab;
			return go.GetComponent<Actor>();
		}

		/// <summary>The parts every creature prefab shares: body, collider, animation, health, points and kill feedback.</summary>
		static GameObject Creature(string name, int points, Locale.L combo, Color colour)
		{
			GameObject go = Prefab(name);
			go.layer = LayerMask.NameToLayer("Minor Entities");
			go.AddComponent<SphereCollider>().radius = 0.4f;
			go.AddComponent<Animation>();
			Make("Body", go).AddComponent<MeshRenderer>().sharedMaterial = Blank();
			go.AddComponent<Target>();
			StatsMessage stats = go.AddComponent<StatsMessage>();
			stats.points = points;
			stats.comboMessage = combo;
			Feedback(go, points, colour);
			return go;
		}

		/// <summary>
		/// A turtle that swims to and fro while the fish is near (ActorHint), a ray patrolling its loop, a narwhal
		/// swimming its line back and forth, a lobster on the seabed keeping level with the fish, sea urchins that
		/// sting, a goose bobbing at the surface, a water current with its bubbles, and an octopus that keeps still.
		/// </summary>
		static void Creatures(CameraHintFollow follow)
		{
			GameObject area = Place("TurtleArea");
			area.transform.position = TurtleAt;
			SteeringArea(area, new Vector3(16f, 4f, 2f));
			GameObject turtle = Make("Turtle", area);
			turtle.layer = LayerMask.NameToLayer("Minor Entities");
			turtle.AddComponent<SphereCollider>().radius = 0.8f;
			Swimmer(turtle);
			turtle.AddComponent<Animation>();
			turtle.AddComponent<Target>().susceptibleTo = Attack.AttackTypes.Nothing;
			Make("Shell", turtle).AddComponent<MeshRenderer>().sharedMaterial = Blank();
			turtle.AddComponent<CustomMaterial>().color = new Color(0.3f, 0.7f, 0.4f);
			AISimple swimmer = turtle.AddComponent<AISimple>();
			swimmer.subType = Actor.SubTypes.SeaTurtle;
			swimmer.acceleration = 4f;
			follow.target = turtle;

			GameObject hint = Place("TurtleHint");
			hint.transform.position = new Vector3(TurtleHintX, 0f, 0f);
			hint.layer = LayerMask.NameToLayer("PlayerTrigger");
			BoxCollider near = hint.AddComponent<BoxCollider>();
			near.isTrigger = true;
			near.size = new Vector3(6f, 80f, 10f);
			ActorHint wake = hint.AddComponent<ActorHint>();
			wake.ActorToActivate = swimmer;
			wake.ActiveState = AISimple.States.LeftRight;

			GameObject ray = Place("Ray");
			ray.transform.position = RayPatrolAt;
			ray.layer = LayerMask.NameToLayer("Minor Entities");
			ray.AddComponent<SphereCollider>().radius = 1f;
			ray.AddComponent<Animation>();
			ray.AddComponent<Target>().susceptibleTo = Attack.AttackTypes.Nothing;
			AISimple patrol = ray.AddComponent<AISimple>();
			patrol.subType = Actor.SubTypes.StingRay;
			patrol.behaviourMode = AISimple.States.Spawn;
			patrol.acceleration = 6f;
			patrol.path = Loop("RayPatrol", RayPatrolAt, 6f, 3f);

			GameObject narwhal = Beast("Narwhal", NarwhalFrom, 0.8f);
			AIVehicle swim = narwhal.AddComponent<AIVehicle>();
			swim.subType = Actor.SubTypes.Narwhal;
			swim.pathBehaviour = Make("Path", narwhal).AddComponent<AIBehaviour>();
			swim.pathBehaviour.acceleration = 5f;
			swim.path = LevelScenes.Path("NarwhalLine", _screen, NarwhalFrom, NarwhalTo);

			GameObject bed = Place("LobsterBed");
			bed.transform.position = LobsterBedAt;
			SteeringArea(bed, new Vector3(30f, 3f, 2f));
			GameObject lobster = Beast("Lobster", LobsterBedAt, 0.5f, bed);
			AISimple follower = lobster.AddComponent<AISimple>();
			follower.subType = Actor.SubTypes.Lobster;
			follower.behaviourMode = AISimple.States.LeftRightFollow;
			follower.acceleration = 8f;

			GameObject urchins = Place("SeaUrchins");
			urchins.transform.position = UrchinsAt;
			urchins.layer = LayerMask.NameToLayer("PlayerTrigger");
			BoxCollider spines = urchins.AddComponent<BoxCollider>();
			spines.isTrigger = true;
			spines.size = new Vector3(4f, 1f, 2f);
			urchins.AddComponent<AttackScenery>().damage = 40f;
			urchins.AddComponent<MeshRenderer>().sharedMaterial = Blank();

			GameObject goose = Place("Goose");
			goose.transform.position = GooseAt;
			goose.layer = LayerMask.NameToLayer("Minor Entities");
			goose.AddComponent<SphereCollider>().radius = 0.5f;
			Rigidbody body = goose.AddComponent<Rigidbody>();
			body.drag = 1f;
			goose.AddComponent<Animation>();
			goose.AddComponent<Target>().susceptibleTo = Attack.AttackTypes.Nothing;
			AISimple floater = goose.AddComponent<AISimple>();
			floater.subType = Actor.SubTypes.Goose;
			floater.locationType = Actor.LocationTypes.Floating;
			floater.bobType = AISimple.BobType.Floating;

			GameObject current = Place("WaterCurrent");
			current.transform.position = CurrentAt;
			current.layer = LayerMask.NameToLayer("PlayerTrigger");
			BoxCollider flow = current.AddComponent<BoxCollider>();
			flow.isTrigger = true;
			flow.size = new Vector3(20f, 12f, 10f);
			PlayerHint push = current.AddComponent<PlayerHint>();
			push.hintType = PlayerHint.HintTypes.WaterCurrent;
			push.waterCurrent = new Vector2(12f, 0f);
			GameObject bubbles = Make("Bubbles", current);
			push.bubbleEmitter = bubbles.AddComponent<ParticleEmitter>();
			push.bubbleEmitter.rndVelocity = new Vector3(0.5f, 0.5f, 0f);
			push.bubbleAnimator = bubbles.AddComponent<ParticleAnimator>();
			push.bubbleColor = new Color(0.6f, 0.9f, 1f);
			bubbles.AddComponent<ParticleEmitterPreWarm>().cookTime = 2f;

			// The octopus's own spawner (AIStop needs one) puts it to sleep when it starts; the spawner round it,
			// made after it so that it starts after it, wakes it whenever the camera comes.
			GameObject guard = Place("Octopus");
			guard.transform.position = OctopusAt;
			guard.layer = LayerMask.NameToLayer("Major Entities");
			guard.AddComponent<BoxCollider>().isTrigger = true;
			guard.AddComponent<Rigidbody>().useGravity = false;
			guard.AddComponent<Animation>();
			guard.AddComponent<Target>().susceptibleTo = Attack.AttackTypes.Nothing;
			guard.AddComponent<AIStop>().subType = Actor.SubTypes.Octopus;
			GameObject guardSpawner = Place("OctopusSpawner");
			guardSpawner.transform.position = OctopusAt;
			guardSpawner.layer = LayerMask.NameToLayer("Spawner");
			BoxCollider guardBox = guardSpawner.AddComponent<BoxCollider>();
			guardBox.isTrigger = true;
			guardBox.size = new Vector3(10f, 8f, 2f);
			guard.transform.SetParent(guardSpawner.transform, true);
			guardSpawner.AddComponent<AISpawner>();
		}

		/// <summary>A swimming creature the fish cannot hurt: body, collider, animation and a target immune to bites.</summary>
		static GameObject Beast(string name, Vector3 at, float radius, GameObject parent = null)
		{
			GameObject go = Make(name, parent ?? _screen);
			go.transform.position = at;
			go.layer = LayerMask.NameToLayer("Minor Entities");
			go.AddComponent<SphereCollider>().radius = radius;
			Swimmer(go);
			go.AddComponent<Animation>();
			go.AddComponent<Target>().susceptibleTo = Attack.AttackTypes.Nothing;
			Make("Body", go).AddComponent<MeshRenderer>().sharedMaterial = Blank();
			return go;
		}

		// ---- The predator's fight (level 1.2) ----

		/// <summary>
		/// A killer whale in its arena about the route, woken by a camera hint that turns to it and then switches on
		/// the fight bounds (which stop the warning light's loop). It stalks the fish, chases it when near, attacks
		/// and bites, retreats and comes again. Its death blows up through SoundBoardEnemy, watched by its death cam.
		/// </summary>
		static void Predator()
		{
			GameObject arena = Place("PredatorArena");
			arena.transform.position = PredatorArenaAt;
			SteeringArea(arena, new Vector3(30f, 20f, 2f));

			GameObject bounds = Make("PredatorBounds", arena);
			bounds.tag = "EnemyBounds";
			BoxCollider floor = bounds.AddComponent<BoxCollider>();
			floor.isTrigger = true;
			floor.size = new Vector3(30f, 20f, 2f);
			bounds.AddComponent<EnemyFightBounds>();
			bounds.SetActive(false);

			GameObject light = Make("PredatorWarning", arena);
			light.tag = "EnemyFlasher";
			light.transform.localPosition = new Vector3(0f, 10f, 5f);
			light.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			TextureTicker flash = light.AddComponent<TextureTicker>();
			flash.materials = new[] { Named("WarningOn"), Named("WarningOff") };
			flash.changeInterval = 0.25f;

			GameObject go = Make("KillerWhale", arena);
			go.tag = "KillerWhale";
			go.transform.position = PredatorAt;
			go.layer = LayerMask.NameToLayer("Major Entities");
			go.AddComponent<SphereCollider>().radius = 1f;
			Swimmer(go);
			go.AddComponent<Animation>();
			go.AddComponent<Target>().maxHealth = 2f;
			Make("Body", go).AddComponent<MeshRenderer>().sharedMaterial = Blank();
			GameObject bite = Make("KillerWhaleBite", go);
			bite.layer = LayerMask.NameToLayer("PlayerTrigger");
			bite.transform.localPosition = new Vector3(0f, 0f, 1.2f);
			BoxCollider jaws = bite.AddComponent<BoxCollider>();
			jaws.isTrigger = true;
			jaws.size = new Vector3(1.5f, 1.5f, 1.5f);
			bite.AddComponent<AttackEnemy>().damage = 60f;

			AIVehicle whale = go.AddComponent<AIVehicle>();
			whale.subType = Actor.SubTypes.KillerWhale;
			whale.stalkBehaviour = Behaviour("Stalk", go, 16f, 1f);
			whale.chaseBehaviour = Behaviour("Chase", go, 24f, 1f);
			whale.attackBehaviour = Behaviour("Attack", go, 32f, 1f);
			whale.retreatBehaviour = Behaviour("Retreat", go, 24f, -1f);
			whale.chaseRange = 8f;
			whale.attackRange = 2.5f;
			whale.attackTime = 1f;
			whale.retreatTime = 1.5f;
			// Asleep (and unhurt by bites) till its hint wakes it.
			whale.enabled = false;

			SoundBoardMessageEnemy death = go.AddComponent<SoundBoardMessageEnemy>();
			death.enemyExplosions = Make("PredatorExplosions", arena).AddComponent<SoundBoardEnemy>();
			// The blast stays till the camera has reached it (the camera holds on a target that is gone).
			death.enemyExplosions.timeDisplay = 3f;
			death.explosionObject = Graphic("PredatorExplosion", "KABOOM!");
			death.explosionObject.tag = "EnemyDeathBoards";
			CameraHint deathCam = Hint("PredatorDeathCam", PredatorAt.x, GameCamera.Modes.Target);
			deathCam.ignoreTrigger = true;
			deathCam.motionTime = 0.3f;
			deathCam.pauseTime = 0.5f;
			death.enemyDeathCam = deathCam.gameObject.AddComponent<CameraHintEnemyDeath>();

			CameraHint look = Hint("CameraHintPredator", PredatorHintX, GameCamera.Modes.Target);
			look.enemyType = CameraHint.EnemyTypes.KillerWhale;
			look.enemyActivate = whale;
			look.chainHintsDone = new[] { bounds };
			look.motionTime = 0.4f;
			look.pauseTime = 1f;
		}

		/// <summary>One of the predator's behaviours: steering for the fish (away from it at a negative weight) inside its arena.</summary>
		static AIBehaviour Behaviour(string name, GameObject predator, float acceleration, float towardsFish)
		{
			GameObject go = Make(name, predator);
			AIBehaviour behaviour = go.AddComponent<AIBehaviour>();
			behaviour.acceleration = acceleration;
			go.AddComponent<AISteerForTarget>().weight = towardsFish;
			go.AddComponent<AISteerForAABB>();
			return behaviour;
		}

		/// <summary>A closed Catmull-Rom loop round a centre (its knots wrap so the curve closes).</summary>
		static CRPath Loop(string name, Vector3 centre, float width, float height)
		{
			Vector3[] ring =
			{
				centre + new Vector3(-width, 0f, 0f), centre + new Vector3(0f, height, 0f),
				centre + new Vector3(width, 0f, 0f), centre + new Vector3(0f, -height, 0f)
			};
			CRPath path = Place(name).AddComponent<CRPath>();
			path.closedLoop = true;
			path.knots = new[] { ring[3], ring[0], ring[1], ring[2], ring[3], ring[0], ring[1] };
			path.knotMetadata = new string[path.knots.Length];
			return path;
		}

		// ---- Helpers ----

		/// <summary>A body that swims: no gravity, water drag.</summary>
		static void Swimmer(GameObject go)
		{
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.drag = 2f;
		}

		static GameObject Place(string name)
		{
			return Make(name, _screen);
		}

		static GameObject Prefab(string name)
		{
			return Engine.MarkPrefab(Make(name));
		}

		static Material Named(string name)
		{
			Material material = Blank();
			material.name = name;
			return material;
		}

		static AudioClip Clip(string name, float seconds = 0.5f)
		{
			return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
		}
	}
}
