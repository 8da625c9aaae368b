// The level scenes W.L and the scenes they lead to.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	public static class LevelScenes
	{
		/// <summary>The cut-scene each zone's disaster level leads to, by zone (1 to 4).</summary>
		public static readonly string[] DisasterScenes = { "Disaster_America", "Disaster_Asia", "Disaster_Africa", "Disaster_Arctic" };

		// Where the parts of a level lie along x (the fish swims right from 0; the water surface is above).
		public const float WaterSurfaceY = 20f;
		public const float PreLevelCompleteX = 200f;
		public const float LevelCompleteX = 215f;

		public static void Register()
		{
			for (int zone = 1; zone <= 4; zone++)
			{
				for (int level = 0; level < 8; level++)
				{
					Level spec = new Level(zone, level);
					Engine.RegisterScene(spec.Name, () => BuildLevel(spec));
				}
			}
			Locale.L[] subtitles = { Locale.L.SUB_AMERICA, Locale.L.SUB_ASIA, Locale.L.SUB_AFRICA, Locale.L.SUB_ARCTIC };
			for (int zone = 1; zone <= 4; zone++)
			{
				// Each disaster's movie leads back to the globe at the level after the disaster.
				string scene = DisasterScenes[zone - 1];
				Locale.L subtitle = subtitles[zone - 1];
				string next = zone + ".5";
				Engine.RegisterScene(scene, () => CutScene(scene.ToLowerInvariant() + ".mp4", new[] { subtitle }, DisasterMovieTime, next));
			}
			Locale.L[] ending = Enumerable.Range((int)Locale.L.SUB_END_1, 11).Select(i => (Locale.L)i).ToArray();
			Engine.RegisterScene("End", () => CutScene("end.mp4", ending, EndMovieTime, "Credits"));
		}

		/// <summary>Seconds the disaster and ending movies last before the scene moves on.</summary>
		public const float DisasterMovieTime = 8f;
		public const float EndMovieTime = 55f;

		/// <summary>What tells one level from another: its zone, number, kind, id and the scene after it.</summary>
		public sealed class Level
		{
			public readonly int Zone;
			public readonly int Number;
			public readonly LevelTypes.LevelKinds Kind;

			public Level(int zone, int number)
			{
				Zone = zone;
				Number = number;
				Kind = Kinds(zone)[number];
			}

			public string Name
			{
				get { return Zone + "." + Number; }
			}

			/// <summary>1 to 32, as LevelSettings.levelId and the saved levels count them.</summary>
			public int LevelId
			{
				get { return (Zone - 1) * 8 + Number + 1; }
			}

			public GameManager.LevelType Type
			{
				get
				{
					switch (Kind)
					{
						case LevelTypes.LevelKinds.Speed:
							return GameManager.LevelType.Speed;
						case LevelTypes.LevelKinds.Disaster:
							return GameManager.LevelType.Disaster;
						default:
							return GameManager.LevelType.Normal;
					}
				}
			}

			/// <summary>A disaster level leads to its cut-scene, the last level of the last zone to the ending.</summary>
			public string NextLevel
			{
				get
				{
					if (Kind == LevelTypes.LevelKinds.Disaster)
					{
						return DisasterScenes[Zone - 1];
					}
					if (Number < 7)
					{
						return Zone + "." + (Number + 1);
					}
					return Zone < 4 ? (Zone + 1) + ".0" : "End";
				}
			}

			/// <summary>The stars and hoops LevelCollectibles counts for this level (none on speed and disaster levels).</summary>
			public int Stars
			{
				get { return new[] { LevelCollectibles.Zone1Stars, LevelCollectibles.Zone2Stars, LevelCollectibles.Zone3Stars, LevelCollectibles.Zone4Stars }[Zone - 1][Number]; }
			}

			public int Hoops
			{
				get { return new[] { LevelCollectibles.Zone1Hoops, LevelCollectibles.Zone2Hoops, LevelCollectibles.Zone3Hoops, LevelCollectibles.Zone4Hoops }[Zone - 1][Number]; }
			}

			static LevelTypes.LevelKinds[] Kinds(int zone)
			{
				switch (zone)
				{
					case 2:
						return LevelTypes.Zone2;
					case 3:
						return LevelTypes.Zone3;
					case 4:
						return LevelTypes.Zone4;
					default:
						return LevelTypes.Zone1;
				}
			}
		}

		static void BuildLevel(Level level)
		{
			Settings(level);
			Water();
			ActorPlayer player = Player();
			Camera(player);
			FTAudioManager audio = AudioManager();
			GameManager manager = Manager(level, audio.gameObject);
			Make<StatsListener>("StatsListener");
			TrafficLights();
			Collectibles(level);
			SpecialMovePaths();
			PlayerTracker(player);
			TouchIndicators();
			if (level.LevelId == 1)
			{
				TipHints(manager);
			}
			// A disaster level ends by its set piece alone: no end hints, nor the route's creatures.
			if (level.Kind == LevelTypes.LevelKinds.Disaster)
			{
				DisasterSetPiece(level, player);
			}
			else
			{
				Shoals(level);
				StaticCrocodiles();
				EndHints();
			}
			LevelContent.Add(level, player, manager);
		}

		// ---- Level settings and water ----

		static void Settings(Level level)
		{
			LevelSettings settings = Make<LevelSettings>("LevelSettings");
			settings.tag = "LevelSettings";
			settings.levelId = level.LevelId;
			settings.levelType = level.Type;
			settings.nextLevel = level.NextLevel;
			settings.BgMusic = Clip("Music " + level.Name, 120f);
			if (level.Type == GameManager.LevelType.Speed)
			{
				// Seconds: the medal drops past each threshold, the fish dies at the limit.
				settings.goldThreshold = 12;
				settings.silverThreshold = 16;
				settings.bronzeThreshold = 20;
				settings.speedTimeLimit = 30f;
			}
			else
			{
				// Points.
				settings.bronzeThreshold = 100;
				settings.silverThreshold = 200;
				settings.goldThreshold = 300;
			}
		}

		static void Water()
		{
			GameObject surface = Make("WaterSurface");
			surface.tag = "WaterSurface";
			surface.transform.position = new Vector3(0f, WaterSurfaceY, 0f);
		}

		// ---- The fish ----

		static ActorPlayer Player()
		{
			GameObject go = Make("Galmevia");
			go.tag = "Player";
			go.layer = LayerMask.NameToLayer("Player");
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.drag = 2f;
			// The fish swims in the plane of the level: bodies it bumps do not shift its depth.
			body.constraints = RigidbodyConstraints.FreezePositionZ;
			// The model faces along its local z: at yaw 90 the fish looks right.
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
			Target target = go.AddComponent<Target>();
			target.maxHealth = 800f;
			go.AddComponent<AudioSource>();
			PlayerAudio(go);
			WaterEffectMessage effects = go.AddComponent<WaterEffectMessage>();
			effects.moveTrail = new[] { Particles("MoveTrail", true) };
			effects.burp = new[] { Particles("BurpBubbles") };
			effects.enterWater = new[] { Particles("Splash") };
			effects.leaveWater = new[] { Particles("Spray") };

			GameObject model = Make("Model", go);
			model.AddComponent<Animation>();
			GameObject head = Make("Head_1", model);
			Make("Jaw", head);
			Make("Shark", model);
			Make("Shadow", go);
			foreach (string side in new[] { "Right", "Left" })
			{
				foreach (string eye in new[] { "Normal", "Closed", "Evil", "Ill", "MegaIll", "Open" })
				{
					Make(side + eye, head);
				}
			}

			GameObject bite = Make("Bite", go);
			bite.tag = "Bite";
			bite.layer = go.layer;
			bite.transform.localPosition = new Vector3(0f, 0f, 1.5f);
			BoxCollider biteBox = bite.AddComponent<BoxCollider>();
			biteBox.isTrigger = true;
			biteBox.size = new Vector3(2f, 1.5f, 1.5f);
			bite.AddComponent<AttackPlayer>();
			foreach (Collectible.CollectType type in new[] { Collectible.CollectType.Star, Collectible.CollectType.Hoop })
			{
				GameObject collector = Make(type + "Collector", go);
				collector.layer = go.layer;
				SphereCollider sphere = collector.AddComponent<SphereCollider>();
				sphere.isTrigger = true;
				sphere.radius = 1f;
				collector.AddComponent<CollectPlayer>().CollectibleType = type;
			}

			ActorPlayer player = go.AddComponent<ActorPlayer>();
			player.subType = Actor.SubTypes.Galmevia;
			player.biteCollider = biteBox;
			return player;
		}

		static void PlayerAudio(GameObject go)
		{
			PlayerAudio audio = go.AddComponent<PlayerAudio>();
			audio.Burp = Clip("Burp");
			audio.NormalBite = new[] { Clip("Bite") };
			audio.LongBite = new[] { Clip("LongBite") };
			audio.SplashIn = Clip("SplashIn");
			audio.SplashOut = Clip("SplashOut");
			audio.Turn = new[] { Clip("Turn") };
			audio.TurnInAir = new[] { Clip("TurnInAir") };
			audio.Swim = Clip("Swim");
			audio.SwimFast = Clip("SwimFast");
			audio.Hit = Clip("Hit");
			audio.AboveWaterAmbience = Clip("AboveWater", 10f);
			audio.UnderWaterAmbience = Clip("UnderWater", 10f);
			audio.Death = Clip("Death");
			audio.Wink = Clip("Wink");
			audio.Hurt = Clip("Hurt");
			audio.SpecialMove = Clip("SpecialMove");
		}

		// ---- Camera ----

		static GameCamera Camera(ActorPlayer player)
		{
			GameObject holder = Make("CameraHolder");
			GameObject go = Make("Main Camera", holder);
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -12f);
			go.AddComponent<Camera>();
			go.AddComponent<MotionBlur>();
			WaterSurfaceTransition water = go.AddComponent<WaterSurfaceTransition>();
			water.waterGrimeEmitter = Make("WaterGrime", holder);

			GameObject spawner = Make("Spawner Trigger", go);
			spawner.layer = LayerMask.NameToLayer("CameraTrigger");
			spawner.AddComponent<Rigidbody>().isKinematic = true;
			BoxCollider box = spawner.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(60f, 40f, 100f);

			GameCamera camera = go.AddComponent<GameCamera>();
			camera.shakeObject = go;
			return camera;
		}

		// ---- Audio, manager, screens and HUD ----

		static GameManager Manager(Level level, GameObject audio)
		{
			GameObject go = Make("_GameManager");
			FTScreen screen = go.AddComponent<FTScreen>();
			screen.makeFallback = true;
			FTTransition transition = go.AddComponent<FTTransition>();
			transition.transitionIn = FTTransition.TransitionType.FadeBlueGradient;
			transition.transitionOut = FTTransition.TransitionType.FadeBlueGradient;
			transition.timeIn = 0.5f;
			transition.timeOut = 0.5f;
			transition.transitionCover = Make("TransitionCover", go);
			transition.transitionCover.AddComponent<MeshRenderer>().material = Blank();

			GameManager manager = go.AddComponent<GameManager>();
			manager.prefabNormalHud = Hud("NormalHud", GameManager.LevelType.Normal);
			manager.prefabSpeedHud = Hud("SpeedHud", GameManager.LevelType.Speed);
			manager.prefabDisasterHud = Hud("DisasterHud", GameManager.LevelType.Disaster);
			manager.prefabInGameMenu = InGameMenu();
			manager.prefabTipScreen = TipScreen();
			manager.prefabCompletedScreen = CompleteScreen();
			manager.audioManager = audio;
			manager.effects = Make("Effects");
			manager.particleEffects = Make("ParticleEffects");
			manager.soundBoards = Make<SoundBoardManager>("SoundBoards").gameObject;
			manager.scoreBoards = Make<ScoreBoardManager>("ScoreBoards").gameObject;
			manager.CustomCursor = new Texture2D(70, 70);
			manager.activateOnRestart = new GameObject[0];
			manager.deActivateOnRestart = new GameObject[0];
			manager.rePositionOnRestart = new GameObject[0];
			return manager;
		}

		/// <summary>A HUD prefab: the HudManager and HudListener with every field and the two health markers.</summary>
		static HudManager Hud(string name, GameManager.LevelType type)
		{
			GameObject go = Engine.MarkPrefab(Make(name));
			HudManager hud = go.AddComponent<HudManager>();
			go.AddComponent<HudListener>();

			hud.hudCanvas = UI<Canvas>("HudCanvas", go).gameObject;
			GameObject canvas = hud.hudCanvas;
			hud.bar = UI<Image>("HealthBar", canvas);
			hud.bar.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 40f);
			hud.barEffects = Make("BarEffects", canvas);
			hud.numericObject = Make("Score", canvas);
			hud.hudScore = hud.numericObject;
			hud.numeric = UI<Text>("ScoreText", hud.numericObject);
			hud.starsObject = UI<Image>("Stars", canvas).gameObject;
			hud.numericStarsObject = hud.starsObject;
			hud.numericStars = UI<Text>("StarsText", hud.starsObject);
			hud.hoopObject = UI<Image>("Hoops", canvas).gameObject;
			hud.numericHoops = UI<Text>("HoopsText", hud.hoopObject);
			hud.medalObject = UI<Image>("Medal", canvas).gameObject;
			hud.medalImages = new[] { Sprite(), Sprite(), Sprite(), Sprite() };
			hud.medalColors = new[] { Color.black, new Color(0.8f, 0.5f, 0.2f), Color.grey, Color.yellow, Color.white };
			hud.speedMedals = new GameObject[4];
			for (int i = 0; i < hud.speedMedals.Length; i++)
			{
				hud.speedMedals[i] = UI<Image>("SpeedMedal" + i, canvas).gameObject;
			}
			hud.hudComboMsg = Make("ComboMsg", canvas);
			hud.comboMessage = UI<Text>("ComboText", hud.hudComboMsg);
			hud.hudAlertMsg = Make("AlertMsg", canvas);
			hud.alertMessage = UI<Text>("AlertText", hud.hudAlertMsg);
			hud.multiplierObject = Make("Multiplier", canvas);
			hud.multiplierMessage = UI<Text>("MultiplierText", hud.multiplierObject);
			UI<Image>("GainHealthAnim", canvas);
			UI<Image>("LoseHealthAnim", canvas);

			hud.numberCanvas = UI<Canvas>("NumberCanvas", go).gameObject;
			hud.numberObject = UI<Image>("CountDown", hud.numberCanvas).gameObject;
			hud.numberMats = new[] { Sprite(), Sprite(), Sprite(), Sprite(), Sprite(), Sprite() };

			hud.AudioHealthLow = Clip("HealthLow");
			hud.multiplierAudio = Clip("Multiplier");
			hud.starsGotAudio = Clip("StarsGot");
			hud.hoopsGotAudio = Clip("HoopsGot");
			hud.medalGotAudio = Clip("MedalGot");
			hud.lowColor = Color.yellow;
			hud.criticalColor = Color.red;
			hud.hoopColor = Color.cyan;
			hud.starColor = Color.yellow;
			return hud;
		}

		/// <summary>The pause menu prefab: a screen that does not push itself and freezes the game under it.</summary>
		static GameObject InGameMenu()
		{
			GameObject go = Engine.MarkPrefab(Make("InGameMenu"));
			FTScreen screen = go.AddComponent<FTScreen>();
			screen.selfRegister = FTScreen.SelfRegister.Add;
			screen.allowEnable = false;
			InGameMenu menu = go.AddComponent<InGameMenu>();
			menu.Background = Make("Background", go);
			menu.BackgroundGameOver = Make("BackgroundGameOver", go);
			menu.Instructions = Make("Instructions", go);
			// The overlay's Close prompt, laid out the first time the overlay shows.
			ClosePrompt close = Make<ClosePrompt>("ClosePrompt", menu.Instructions);
			close.CloseHolder = Make("CloseHolder", close.gameObject);
			close.CloseText = Make<SpriteText>("CloseText", close.CloseHolder);
			close.CloseText.gameObject.AddComponent<MeshRenderer>();
			close.CloseBg = Make("CloseBg", close.CloseHolder);
			menu.ReturnAudio = Clip("Return");
			StandardButton resume = Button("ResumeButton", go, Locale.L.BTN_RESUME, "Resume");
			menu.ResumeButton = resume.gameObject;
			StandardButton restart = Button("RestartButton", go, Locale.L.BTN_RESTART, "Restart");
			StandardButton howTo = Button("HowToPlayButton", go, Locale.L.BTN_HOWTOPLAY, "HowToPlay");
			StandardButton exit = Button("ExitButton", go, Locale.L.BTN_EXIT, "ExitGame");
			menu.MenuButtons = new[] { resume, restart, howTo, exit };
			menu.MenuButtonsGameOver = new[] { restart, howTo, exit };
			return go;
		}

		/// <summary>The level 1 tip prefab: a panel with the tip text and the tick shown once the move is done.</summary>
		static GameObject TipScreen()
		{
			GameObject go = Engine.MarkPrefab(Make("TipScreen"));
			FTScreen screen = go.AddComponent<FTScreen>();
			screen.selfRegister = FTScreen.SelfRegister.Add;
			go.AddComponent<UIPanel>();
			InGameTip tip = go.AddComponent<InGameTip>();
			tip.TipText = UI<Text>("TipText", go);
			tip.TipImage = UI<Image>("TipImage", go).gameObject;
			tip.TipMaterials = new[] { Blank() };
			tip.TipMaterialsPC1 = new[] { Blank(), Blank(), Blank(), Blank(), Blank(), Blank() };
			tip.TipMaterialsPC2 = tip.TipMaterialsPC1;
			tip.TipMaterialsPC3 = tip.TipMaterialsPC1;
			tip.TickMaterial = Blank();
			return go;
		}

		/// <summary>The level complete prefab: results, medal, collectibles, notices and the Continue and Restart buttons.</summary>
		static GameObject CompleteScreen()
		{
			GameObject go = Engine.MarkPrefab(Make("CompleteScreen"));
			FTScreen screen = go.AddComponent<FTScreen>();
			screen.selfRegister = FTScreen.SelfRegister.Add;
			screen.allowEnable = false;
			go.AddComponent<UIPanel>();
			LevelComplete complete = go.AddComponent<LevelComplete>();
			GameObject canvas = UI<Canvas>("CanvasComplete", go).gameObject;
			UI<Image>("HUD_Tyre", canvas);
			UI<Image>("HUD_Diamond", canvas);
			complete.scoreFieldLabel = UI<Text>("ScoreLabel", canvas);
			complete.scoreField = UI<Text>("Score", canvas);
			complete.collectiblesBg = Make("CollectiblesBg", canvas);
			complete.starsObject = Make("Stars", canvas);
			complete.starsField = UI<Text>("StarsCollected", complete.starsObject);
			complete.hoopsObject = Make("Hoops", canvas);
			complete.hoopsField = UI<Text>("HoopsCollected", complete.hoopsObject);
			complete.medalSprite = UI<Image>("Medal", canvas);
			complete.bronzeMedal = Sprite();
			complete.silverMedal = Sprite();
			complete.goldMedal = Sprite();
			complete.highScoreBackground = Make("HighScore", canvas);
			complete.highScoreMsgField = UI<Text>("HighScoreText", complete.highScoreBackground);
			complete.zoneUnlockBackground = Make("ZoneUnlock", canvas);
			complete.zoneUnlockMsgField = UI<Text>("ZoneUnlockText", complete.zoneUnlockBackground);
			complete.zoneUnlockPadlock = Make("Padlock", canvas);
			complete.perfectStarsBackground = Make("PerfectStars", canvas);
			complete.perfectStarsMsgField = UI<Text>("PerfectStarsText", complete.perfectStarsBackground);
			complete.perfectHoopsBackground = Make("PerfectHoops", canvas);
			complete.perfectHoopsMsgField = UI<Text>("PerfectHoopsText", complete.perfectHoopsBackground);
			complete.globalPostIt = Make("GlobalRank", canvas);
			complete.globalFieldLabel = UI<Text>("GlobalRankLabel", complete.globalPostIt);
			complete.globalField = UI<Text>("GlobalRankText", complete.globalPostIt);
			complete.LogoSound = Clip("Logo");
			complete.HighScoreSounds = new[] { Clip("HighScore1"), Clip("HighScore2"), Clip("HighScore3"), Clip("HighScore4") };
			complete.ZoneUnlockSounds = new[] { Clip("ZoneUnlock1"), Clip("ZoneUnlock2"), Clip("ZoneUnlock3"), Clip("ZoneUnlock4") };
			complete.MenuButtons = new[]
			{
				Button("ContinueButton", canvas, Locale.L.BTN_CONTINUE, "ContinueTap"),
				Button("RetryButton", canvas, Locale.L.BTN_RESTART, "RestartTap")
			};
			return go;
		}

		// ---- The level's start: traffic lights ----

		/// <summary>Three lights that puff 3-2-1 during the intro; each light's parent is the actor that flies in on its path.</summary>
		static void TrafficLights()
		{
			GameObject holder = Make("TrafficLights");
			for (int i = 1; i <= 3; i++)
			{
				Vector3 at = new Vector3(2f + i * 2f, 4f, 0f);
				CRPath path = Path("TrafficLightPath" + i, holder, at + new Vector3(-4f, 4f, 0f), at);

				GameObject actor = Make("TrafficLight" + i + "_Prefab", holder);
				actor.transform.position = at;
				AISimple ai = actor.AddComponent<AISimple>();
				ai.subType = Actor.SubTypes.TrafficLightFish;
				ai.path = path;
				ai.acceleration = 20f;
				actor.AddComponent<Target>();
				SoundEffectMessage sound = actor.AddComponent<SoundEffectMessage>();
				sound.idle = new[] { Clip("Puff" + i) };
				sound.attack = new AudioClip[0];
				sound.hit = new AudioClip[0];
				sound.destroy = new AudioClip[0];

				GameObject light = Make("TrafficLight" + i, actor);
				light.AddComponent<Animation>();
			}
		}

		// ---- Creatures ----

		/// <summary>Where a level that hands on SkyDive, ZagZag or ViolenceVortex holds its creature, on the route.</summary>
		static readonly Vector3 SpecialMoveCreatureAt = new Vector3(70f, 0f, 0f);

		/// <summary>
		/// A few creatures to eat, among them the pufferfish that hands on DashDeath; levels 1.2, 1.6 and 1.7 also hold
		/// one that hands on SkyDive, ZagZag or ViolenceVortex.
		/// </summary>
		static void Shoals(Level level)
		{
			GameObject shoals = Make("Shoals");
			Creature("Cod", shoals, new Vector3(12f, 0f, 0f), 50, ActorPlayer.SpecialMoves.None);
			Creature("Cod", shoals, new Vector3(30f, 3f, 0f), 50, ActorPlayer.SpecialMoves.None);
			Creature("Tuna", shoals, new Vector3(45f, -3f, 0f), 80, ActorPlayer.SpecialMoves.None);
			Creature("Pufferfish", shoals, new Vector3(160f, 0f, 0f), 100, ActorPlayer.SpecialMoves.DashDeath);
			switch (level.Name)
			{
				case "1.2":
					Creature("Dolphin", shoals, SpecialMoveCreatureAt, 100, ActorPlayer.SpecialMoves.SkyDive);
					break;
				case "1.6":
					Creature("Piranha", shoals, SpecialMoveCreatureAt, 100, ActorPlayer.SpecialMoves.ZagZag);
					break;
				case "1.7":
					Creature("LionFish", shoals, SpecialMoveCreatureAt, 100, ActorPlayer.SpecialMoves.ViolenceVortex);
					break;
			}
		}

		static AISimple Creature(string name, GameObject parent, Vector3 at, int points, ActorPlayer.SpecialMoves move)
		{
			GameObject go = Make(name, parent);
			go.transform.position = at;
			go.layer = LayerMask.NameToLayer("Minor Entities");
			go.AddComponent<SphereCollider>().radius = 0.6f;
			go.AddComponent<Target>();
			StatsMessage stats = go.AddComponent<StatsMessage>();
			stats.points = points;
			if (move != ActorPlayer.SpecialMoves.None)
			{
				stats.pickup = StatsMessage.PickupType.SpecialMove;
				stats.SpecialMove = move;
			}
			AISimple ai = go.AddComponent<AISimple>();
			ai.subType = (Actor.SubTypes)System.Enum.Parse(typeof(Actor.SubTypes), name, true);
			ai.spawnFacing = AISimple.SpawnFacingOptions.FaceLeft;
			return ai;
		}

		/// <summary>A sleeping crocodile below the route that the camera's spawner trigger wakes.</summary>
		static void StaticCrocodiles()
		{
			GameObject root = Make("StaticCrocodiles");
			GameObject spawner = Make("CrocSpawner", root);
			spawner.transform.position = new Vector3(150f, -15f, 0f);
			spawner.layer = LayerMask.NameToLayer("Spawner");
			BoxCollider box = spawner.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(20f, 14f, 2f);
			spawner.AddComponent<AISpawner>();

			GameObject croc = Make("Crocodile", spawner);
			croc.transform.position = new Vector3(150f, -18f, 0f);
			croc.layer = LayerMask.NameToLayer("Major Entities");
			croc.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 1f);
			Target target = croc.AddComponent<Target>();
			target.susceptibleTo = Attack.AttackTypes.Nothing;
			target.stunsPlayer = true;
			croc.AddComponent<Animation>();
			GameObject bite = Make("CrocBite", croc);
			// In front of the jaws: the crocodile faces along its local z, as the fish does.
			bite.transform.localPosition = new Vector3(0f, 0f, 2f);
			bite.layer = LayerMask.NameToLayer("PlayerTrigger");
			bite.AddComponent<BoxCollider>().isTrigger = true;
			bite.AddComponent<AttackEnemy>().damage = 100f;
			ActorCrocodile actor = croc.AddComponent<ActorCrocodile>();
			actor.subType = Actor.SubTypes.Crocodile;
			actor.biteCollider = bite;
			actor.biteSound = Clip("CrocBite");
		}

		// ---- Stars and hoops ----

		/// <summary>The level's stars along one path and its hoops after it, as many as LevelCollectibles counts for it.</summary>
		static void Collectibles(Level level)
		{
			GameObject root = Make("Collectibles");
			if (level.Stars > 0)
			{
				GameObject stars = Make("StarPath", root);
				Path(stars, new Vector3(50f, 0f, 0f), new Vector3(60f, 0f, 0f), new Vector3(100f, 0f, 0f), new Vector3(110f, 0f, 0f));
				CollectiblePath path = stars.AddComponent<CollectiblePath>();
				path.Type = Collectible.CollectType.Star;
				path.NumberOfCollectibles = level.Stars;
				path.CollectibleObj = CollectiblePrefab("Star", Collectible.CollectType.Star, Actor.SubTypes.StarFish);
				path.CollectibleObjCollected = CollectiblePrefab("StarCollected", Collectible.CollectType.Star, Actor.SubTypes.StarFish);
			}

			GameObject hoopPrefab = CollectiblePrefab("Hoop", Collectible.CollectType.Hoop, Actor.SubTypes.Hoop);
			GameObject hoopCollected = CollectiblePrefab("HoopCollected", Collectible.CollectType.Hoop, Actor.SubTypes.Hoop);
			for (int i = 0; i < level.Hoops; i++)
			{
				GameObject single = Make("Hoop" + (i + 1), root);
				single.transform.position = new Vector3(110f + i * 40f / level.Hoops, 0f, 0f);
				CollectibleSingle hoop = single.AddComponent<CollectibleSingle>();
				hoop.Type = Collectible.CollectType.Hoop;
				hoop.CollectibleId = i + 1;
				hoop.CollectibleObj = hoopPrefab;
				hoop.CollectibleObjCollected = hoopCollected;
			}
		}

		static GameObject CollectiblePrefab(string name, Collectible.CollectType type, Actor.SubTypes subType)
		{
			GameObject go = Engine.MarkPrefab(Make(name));
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<Actor>().subType = subType;
			Collectible collectible = go.AddComponent<Collectible>();
			collectible.CollectibleType = type;
			collectible.ShouldRotate = true;
			return go;
		}

		// ---- Special moves ----

		/// <summary>The paths the special moves follow, by their names; only their shape counts.</summary>
		static void SpecialMovePaths()
		{
			GameObject root = Make("SpecialMoves");
			Path(Make("DashDeath", root), new Vector3(-10f, 0f, 0f), Vector3.zero, new Vector3(25f, 0f, 0f), new Vector3(35f, 0f, 0f));
			Path(Make("SkyDive", root), new Vector3(-5f, -5f, 0f), Vector3.zero, new Vector3(8f, 10f, 0f), new Vector3(16f, 0f, 0f), new Vector3(20f, -15f, 0f), new Vector3(22f, -25f, 0f));
			Path(Make("ZagZag", root), new Vector3(-5f, 0f, 0f), Vector3.zero, new Vector3(6f, 5f, 0f), new Vector3(12f, -5f, 0f), new Vector3(18f, 5f, 0f), new Vector3(24f, 0f, 0f), new Vector3(30f, 0f, 0f));
			Path(Make("ViolenceVortex", root), new Vector3(-5f, 0f, 0f), Vector3.zero, new Vector3(8f, 6f, 0f), new Vector3(4f, 12f, 0f), new Vector3(-2f, 6f, 0f), new Vector3(6f, 0f, 0f), new Vector3(16f, 0f, 0f), new Vector3(22f, 0f, 0f));
		}

		// ---- The end of the level ----

		static void EndHints()
		{
			GameObject pre = Hint("PreLevelComplete", PlayerHint.HintTypes.PreLevelComplete, PreLevelCompleteX);
			PlayerHint preHint = pre.GetComponent<PlayerHint>();
			preHint.endExplosions = Make("EndExplosions", pre);
			preHint.endExplosions.SetActive(false);
			preHint.endExplosionAudio = Clip("EndExplosion");
			GameObject end = Hint("LevelComplete", PlayerHint.HintTypes.LevelComplete, LevelCompleteX);
			end.GetComponent<PlayerHint>().endWhooshAudio = Clip("EndWhoosh");
		}

		static GameObject Hint(string name, PlayerHint.HintTypes type, float x)
		{
			GameObject go = Make(name);
			go.transform.position = new Vector3(x, 0f, 0f);
			go.layer = LayerMask.NameToLayer("PlayerTrigger");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(4f, 80f, 10f);
			go.AddComponent<PlayerHint>().hintType = type;
			return go;
		}

		/// <summary>Something that keeps level with the fish along the surface, switched off when the level is complete.</summary>
		static void PlayerTracker(ActorPlayer player)
		{
			GameObject go = Make("SurfaceTracker");
			go.tag = "PlayerTracker";
			go.transform.position = new Vector3(0f, WaterSurfaceY, 0f);
			go.AddComponent<TrackRelativeTo>().target = player.gameObject;
		}

		/// <summary>The touch point and drag direction markers the input manager moves.</summary>
		static void TouchIndicators()
		{
			GameObject canvas = UI<Canvas>("TouchCanvas", null).gameObject;
			UI<Image>("TouchPoint", canvas);
			UI<Image>("TouchDirPoint", canvas);
		}

		/// <summary>Level 1's tip triggers along the route; the first tip (swim) comes by time.</summary>
		static void TipHints(GameManager manager)
		{
			List<GameObject> hints = new List<GameObject>();
			InGameTip.TipType[] tips = { InGameTip.TipType.SwimFast, InGameTip.TipType.Attack, InGameTip.TipType.Pause };
			for (int i = 0; i < tips.Length; i++)
			{
				GameObject go = Make("TipHint" + tips[i]);
				go.transform.position = new Vector3(20f + i * 40f, 0f, 0f);
				go.layer = LayerMask.NameToLayer("PlayerTrigger");
				BoxCollider box = go.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(4f, 80f, 10f);
				go.AddComponent<GameTipHint>().TipToShow = tips[i];
				hints.Add(go);
			}
			manager.activateOnRestart = hints.ToArray();

			// Inside the attack tip's trigger a cod swims to and fro on the route, just beyond the reach of a fish
			// entering it: near a moving fish the game bites for the player, which the tip waits for.
			GameObject shoal = Make("TipShoal", manager.gameObject);
			Vector3 attack = hints[1].transform.position;
			AISimple cod = Creature("Cod", shoal, attack + new Vector3(1f, 0f, 0f), 50, ActorPlayer.SpecialMoves.None);
			cod.path = Path("TipCodPath", shoal, attack + new Vector3(1f, 0f, 0f), attack + new Vector3(4f, 0f, 0f));
			cod.behaviourMode = AISimple.States.Path;
			cod.acceleration = 5f;
		}

		// ---- Disaster levels ----

		// Where the set pieces lie. The fish starts at x 0, y 0 (by the container ship at the mine fish's height); the
		// scripts judge the mine fish by fixed windows: the oil rig's drill over x 26-32, the nuclear domes over x 35-42,
		// 49-59, 67-81, the container ship's hold over x 35-65, y 16-36; the spray can's nozzle presses below y 1.9.
		public static readonly Vector3 OilRigMineAt = new Vector3(14f, 0f, 0f);
		public static readonly Vector3 OilRigButtonAt = new Vector3(40f, -5f, 0f);
		public const float DrillX = 29f;
		public static readonly Vector3 NuclearMineAt = new Vector3(12f, 0f, 0f);
		public static readonly float[] NuclearStationX = { 38.5f, 54f, 74f };
		public static readonly Vector3 ContainerMineAt = new Vector3(12f, 17f, 0f);
		public const float ContainerShipX = 50f;
		public static readonly Vector3 NozzleAt = new Vector3(15f, 2.6f, 0f);

		/// <summary>Seconds a mine fish counts down once the fish comes near it.</summary>
		public const float MineFishTimer = 10f;

		/// <summary>
		/// The fifth level of each zone is its set piece (1: OilRig, which the player looks up by name on level 5 for
		/// its ambience; 2: NuclearComplex, 3: ContainerDisaster, 4: SprayCanNozzle, as the cut-scenes after them
		/// tell). A disaster level starts playing when its intro camera spline ends.
		/// </summary>
		static void DisasterSetPiece(Level level, ActorPlayer player)
		{
			switch (level.Zone)
			{
				case 1:
					OilRig();
					IntroCamera(new Vector3(DrillX, WaterSurfaceY, 0f), player.transform.position);
					break;
				case 2:
					NuclearComplex();
					IntroCamera(new Vector3(NuclearStationX[1], -10f, 0f), player.transform.position);
					break;
				case 3:
					// The fish starts level with the mine fish, just below the surface.
					player.transform.position = new Vector3(0f, ContainerMineAt.y, 0f);
					ContainerDisaster();
					IntroCamera(new Vector3(ContainerShipX, WaterSurfaceY, 0f), player.transform.position);
					break;
				default:
					SprayCan();
					IntroCamera(NozzleAt, player.transform.position);
					break;
			}
		}

		/// <summary>The intro shot: a spline from the set piece back to the fish, whose end starts the level.</summary>
		static void IntroCamera(Vector3 setPiece, Vector3 start)
		{
			CameraHint intro = SplineHint("CameraHintIntro", "DisasterIntro", setPiece + new Vector3(0f, 4f, -30f), (setPiece + start) * 0.5f + new Vector3(0f, 2f, -20f), start + new Vector3(0f, 0f, -12f));
			intro.transform.position = start;
			intro.gameObject.SetActive(true);
			intro.ignoreTrigger = false;
			intro.IsIntroSpline = true;
			intro.motionTime = 3f;
			intro.pauseTime = 0.5f;
			// The fish starts inside it.
			intro.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 10f);
		}

		/// <summary>
		/// The oil rig at the surface over x 26-32: a drill that spins and lowers, its parts on kinematic bodies that
		/// the blast lets fall; a mine on the fish's line to push under the drill, and beyond and below it the button.
		/// OilRig has no respawn, so its mine is a body with no countdown of its own: the drill sets off its blast.
		/// </summary>
		static void OilRig()
		{
			GameObject go = Make("OilRig");
			go.transform.position = new Vector3(DrillX + 1f, WaterSurfaceY, 0f);
			OilRig rig = go.AddComponent<OilRig>();
			foreach (string part in new[] { "Deck", "Leg1", "Leg2" })
			{
				GameObject piece = Make(part, go);
				piece.AddComponent<Rigidbody>().isKinematic = true;
			}
			rig.Drill = Make("Drill", go);
			rig.Drill.transform.position = new Vector3(DrillX, 6f, 0f);
			rig.Drill.AddComponent<Rigidbody>().isKinematic = true;
			GameObject bit = Make("DrillBit", rig.Drill);
			rig.DrillBitCollider = bit.AddComponent<MeshCollider>();
			rig.DrillBitCollider.isTrigger = true;

			// The mine drifts where the fish pushes it; the drill blows it up when the button is pressed over it.
			rig.MineFish = Make("MineFish");
			rig.MineFish.transform.position = OilRigMineAt;
			Rigidbody mine = rig.MineFish.AddComponent<Rigidbody>();
			mine.useGravity = false;
			mine.drag = 2f;
			mine.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			rig.MineFish.AddComponent<SphereCollider>().radius = 0.6f;
			rig.MineFishExplosion = Explosion("MineFishExplosion", go);
			rig.MineFishExplosion.transform.position = new Vector3(DrillX, 0f, 0f);
			rig.MineFishExplosion.SetActive(false);
			rig.MinefishCourse = Make("MinefishCourse");
			Make("Rail", rig.MinefishCourse).AddComponent<Rigidbody>().isKinematic = true;
			rig.MinefishCourse.transform.position = new Vector3(20f, -1.5f, 0f);

			rig.DrillCamera = SplineHint("DrillCamera", "DrillShot", new Vector3(DrillX - 6f, 2f, -14f), new Vector3(DrillX, 3f, -12f)).gameObject;
			rig.DrillExplosionCamera = SplineHint("DrillExplosionCamera", "DrillExplosionShot", new Vector3(DrillX - 6f, 2f, -16f), new Vector3(DrillX, 2f, -14f)).gameObject;
			rig.ExplosionCamera = SplineHint("ExplosionCamera", "RigExplosionShot", new Vector3(DrillX, 10f, -20f), new Vector3(DrillX + 4f, WaterSurfaceY, -30f)).gameObject;
			rig.OilRigExplosions = Make("OilRigExplosions", go);
			rig.OilRigExplosions.SetActive(false);
			rig.OilPollutions = Make("OilPollutions", go);
			rig.OilPollutions.SetActive(false);

			// Seconds after the blow-up starts: the drill lowers, the mine goes, the boards, the rig, its fall, the spill, the exit.
			rig.ExplosionCamDelay = 1f;
			rig.MineDelay = 2f;
			rig.ExplosionBoardDelay = 2.5f;
			rig.ExplosionDelay = 3f;
			rig.CollapsingDelay = 4f;
			rig.SpillDelay = 5f;
			rig.AnimationDelay = 7f;
			rig.DrillLoop = Clip("DrillLoop", 2f);
			rig.ExplosionSounds = Clip("RigExplosion", 2f);

			GameObject button = Make("OilRigButton");
			button.transform.position = OilRigButtonAt;
			Rigidbody body = button.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.drag = 10f;
			body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			button.AddComponent<BoxCollider>().size = new Vector3(1f, 6f, 2f);
			OilRigButton press = button.AddComponent<OilRigButton>();
			press.OilRig = go;
			press.buttonPress = Clip("ButtonPress");
			press.buttonRelease = Clip("ButtonRelease");
		}

		/// <summary>
		/// Three stations on the seabed under the dome windows, the last the reactor; a mine fish to push over the
		/// next standing dome before it blows, and its respawn prefab.
		/// </summary>
		static void NuclearComplex()
		{
			GameObject go = Make("NuclearComplex");
			go.transform.position = new Vector3(NuclearStationX[1], -14f, 0f);
			NuclearComplex complex = go.AddComponent<NuclearComplex>();
			MineFishParts(go, out complex.mfCounterObject, out complex.mfCounterText, out complex.mfMinefishFollower, out complex.mfFollowHint);
			complex.Pollutions = Make("Pollutions", go);
			complex.Pollutions.SetActive(false);
			complex.ExplosionSounds = Clip("ReactorExplosion", 2f);

			SoundBoardEnemy boards = Make<SoundBoardEnemy>("StationExplosions", go);
			// The board stays till the camera has reached it and held (the camera holds on a target that is gone).
			boards.timeDisplay = 3f;
			GameObject kaboom = Engine.MarkPrefab(Make("KaboomBoard"));
			kaboom.tag = "EnemyDeathBoards";
			kaboom.AddComponent<MeshRenderer>().material = Blank();
			kaboom.AddComponent<SpriteText>().Text = "KABOOM!";
			GameObject spark = Engine.MarkPrefab(Make("Spark"));
			GameObject plume = Engine.MarkPrefab(Make("Plume"));
			NuclearStation[] stations = new NuclearStation[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject station = Make("NuclearStation" + (i + 1), go);
				station.transform.position = new Vector3(NuclearStationX[i], -14f, 0f);
				NuclearStation nuke = station.AddComponent<NuclearStation>();
				nuke.StationId = i + 1;
				nuke.nukeComplex = complex;
				nuke.isReactor = i == 2;
				nuke.hitsToDestroy = 1;
				nuke.HitEffect = spark;
				nuke.EmitterObject = plume;
				nuke.HitSound = Clip("DomeHit");
				nuke.ExplodeSound = Clip("StationExplode");
				nuke.Dome = Make("Dome", station);
				nuke.Dome.AddComponent<NuclearDome>().ParentStation = nuke;
				SoundBoardMessageEnemy message = station.AddComponent<SoundBoardMessageEnemy>();
				message.enemyExplosions = boards;
				message.explosionObject = kaboom;
				CameraHint look = Hint("StationCamera" + (i + 1), station, GameCamera.Modes.Target);
				look.motionTime = 0.3f;
				look.pauseTime = 0.5f;
				message.enemyDeathCam = look.gameObject.AddComponent<CameraHintEnemyDeath>();
				stations[i] = nuke;
			}
			complex.DomeOne = stations[0];
			complex.DomeTwo = stations[1];
			complex.DomeThree = stations[2];

			ActorMineFish mine = MineFish("MineFish", null, complex.mfCounterObject, complex.mfCounterText, complex.mfMinefishFollower, complex.mfFollowHint);
			mine.transform.position = NuclearMineAt;
			mine.nuclearComplex = complex;
			complex.OriginalMineFish = mine.gameObject;
			complex.MinefishRespawn = Engine.MarkPrefab(MineFish("MinefishRespawn", mine.explosion, null, null, null, null).gameObject);
		}

		/// <summary>
		/// The container ship at the surface whose hold (x 35-65, y 16-36) the mine fish must be in when it blows, a
		/// boat held until the pollution spreads, the end shot; the mine fish just below the surface and its respawn.
		/// </summary>
		static void ContainerDisaster()
		{
			GameObject go = Make("ContainerDisaster");
			go.transform.position = new Vector3(ContainerShipX, WaterSurfaceY, 0f);
			ContainerDisaster disaster = go.AddComponent<ContainerDisaster>();
			MineFishParts(go, out disaster.mfCounterObject, out disaster.mfCounterText, out disaster.mfMinefishFollower, out disaster.mfFollowHint);
			disaster.PollutionBoards = Make("PollutionBoards", go);
			disaster.PollutionBoards.SetActive(false);
			disaster.ExplosionSounds = Clip("ContainerExplosion", 2f);
			GameObject boat = Make("Boat", go);
			boat.transform.position = new Vector3(ContainerShipX + 20f, WaterSurfaceY, 0f);
			disaster.BoatRB = boat.AddComponent<Rigidbody>();
			disaster.BoatRB.constraints = RigidbodyConstraints.FreezeAll;
			// Started as it is, while the oil rig's and the spray can's shots are switched on first.
			disaster.EndCameraHint = SplineHint("EndCamera", "ContainerEndShot", new Vector3(ContainerShipX - 10f, WaterSurfaceY, -20f), new Vector3(ContainerShipX, WaterSurfaceY + 5f, -35f));
			disaster.EndCameraHint.gameObject.SetActive(true);
			disaster.EndCameraHint.splineEndPointIsTarget = false;

			ActorMineFish mine = MineFish("MineFish", null, disaster.mfCounterObject, disaster.mfCounterText, disaster.mfMinefishFollower, disaster.mfFollowHint);
			mine.transform.position = ContainerMineAt;
			mine.containerDisaster = disaster;
			disaster.OriginalMineFish = mine.gameObject;
			disaster.MinefishRespawn = Engine.MarkPrefab(MineFish("MinefishRespawn", mine.explosion, null, null, null, null).gameObject);
		}

		/// <summary>What a mine fish shows while it counts, and the camera hint that follows it.</summary>
		static void MineFishParts(GameObject parent, out GameObject counter, out SpriteText text, out GameObject follower, out GameObject followHint)
		{
			text = Make<SpriteText>("MineFishCounter", parent);
			counter = text.gameObject;
			follower = Make("MinefishFollower", parent);
			CameraHint follow = Hint("MineFishFollowHint", parent, GameCamera.Modes.Target);
			follow.motionTime = 0.3f;
			follow.pauseTime = 1f;
			followHint = follow.gameObject;
		}

		/// <summary>
		/// A mine fish: a body the fish pushes, that starts its countdown when the fish comes within range and blows
		/// up in an ActorExplosion; a bite does not hurt it.
		/// </summary>
		static ActorMineFish MineFish(string name, ActorExplosion explosion, GameObject counter, SpriteText text, GameObject follower, GameObject followHint)
		{
			GameObject go = Make(name);
			go.layer = LayerMask.NameToLayer("Minor Entities");
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.drag = 2f;
			body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			go.AddComponent<SphereCollider>().radius = 0.6f;
			go.AddComponent<Target>().susceptibleTo = Attack.AttackTypes.Nothing;
			go.AddComponent<StatsMessage>();
			ActorMineFish mine = go.AddComponent<ActorMineFish>();
			mine.subType = Actor.SubTypes.Minefish;
			mine.timer = MineFishTimer;
			mine.tickAudio = Clip("Tick", 0.2f);
			mine.explosion = explosion ?? Engine.MarkPrefab(Explosion("MineExplosion", null)).GetComponent<ActorExplosion>();
			mine.counterObject = counter;
			mine.counterText = text;
			mine.minefishFollower = follower;
			mine.followHint = followHint;
			if (followHint != null)
			{
				followHint.GetComponent<CameraHint>().target = go.transform;
			}
			return mine;
		}

		/// <summary>A blast: its sphere's radius is the reach within which it throws bodies.</summary>
		static GameObject Explosion(string name, GameObject parent)
		{
			GameObject go = Make(name, parent);
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 4f;
			go.AddComponent<ActorExplosion>().subType = Actor.SubTypes.Explosion;
			return go;
		}

		/// <summary>
		/// The spray can: its nozzle, pressed down by the fish, sprays and warms the sun; enough spraying turns the
		/// sun and ends the level with the warming shot.
		/// </summary>
		static void SprayCan()
		{
			GameObject can = Make("SprayCan");
			can.transform.position = NozzleAt;
			GameObject go = Make("Nozzle", can);
			go.transform.position = NozzleAt;
			// A wide light cap that moves only up and down: the fish diving onto it presses it, below it passes by.
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.mass = 0.02f;
			body.drag = 10f;
			body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			go.AddComponent<BoxCollider>().size = new Vector3(12f, 1f, 2f);
			// Its stem runs in the can's guide behind the fish's plane, between stops that hold the cap from 1.2 below
			// its rest (pressed) to its rest.
			BoxCollider stem = Make("Stem", go).AddComponent<BoxCollider>();
			stem.center = new Vector3(0f, 0f, 4f);
			foreach (float stop in new[] { 1f, -2.2f })
			{
				GameObject guide = Make(stop > 0f ? "GuideTop" : "GuideBottom", can);
				guide.transform.localPosition = new Vector3(0f, stop, 4f);
				guide.AddComponent<Rigidbody>().isKinematic = true;
				guide.AddComponent<BoxCollider>();
			}
			SprayCanNozzle nozzle = go.AddComponent<SprayCanNozzle>();
			nozzle.Sun = Make("WarmingSun");
			nozzle.Sun.transform.position = new Vector3(NozzleAt.x, WaterSurfaceY + 12f, 30f);
			nozzle.Sun.AddComponent<MeshRenderer>().material = Blank();
			nozzle.SunStates = new[] { Blank(), Blank() };
			nozzle.SprayEffect = Make("Spray", go);
			nozzle.SprayEffect.AddComponent<ParticleEmitter>().emit = false;
			nozzle.WarmingCam = SplineHint("WarmingCam", "WarmingShot", NozzleAt + new Vector3(0f, 2f, -12f), nozzle.Sun.transform.position + new Vector3(0f, 0f, -40f)).gameObject;
			nozzle.WarmingCam.GetComponent<CameraHint>().splineEndPointIsTarget = false;
			nozzle.NozzlePress = Clip("NozzlePress");
			nozzle.NozzleSpray = Clip("NozzleSpray", 2f);
			nozzle.NozzleRelease = Clip("NozzleRelease");
			nozzle.OffScreenExplosion = Clip("OffScreenExplosion", 2f);
		}

		/// <summary>A camera hint that only code starts (its trigger ignored), left in place when it has run.</summary>
		static CameraHint Hint(string name, GameObject parent, GameCamera.Modes mode)
		{
			GameObject go = Make(name, parent);
			go.layer = LayerMask.NameToLayer("PlayerTrigger");
			go.AddComponent<BoxCollider>().isTrigger = true;
			CameraHint hint = go.AddComponent<CameraHint>();
			hint.mode = mode;
			hint.ignoreTrigger = true;
			hint.deactivateNoDestroy = true;
			hint.chainHintsDone = new GameObject[0];
			hint.hintsToDestroy = new GameObject[0];
			hint.hintsToDeactivate = new GameObject[0];
			return hint;
		}

		/// <summary>An inactive spline camera hint along the given nodes; its script switches it on and starts it.</summary>
		static CameraHint SplineHint(string name, string path, params Vector3[] nodes)
		{
			CameraHint hint = Hint(name, null, GameCamera.Modes.Spline);
			iTweenPath spline = hint.gameObject.AddComponent<iTweenPath>();
			spline.pathName = path;
			spline.nodes = new List<Vector3>(nodes);
			hint.motionTime = 1.5f;
			hint.pauseTime = 1f;
			hint.orientationEaseTime = 0.5f;
			hint.gameObject.SetActive(false);
			return hint;
		}

		// ---- The cut-scenes: a disaster's movie, or the ending ----

		/// <summary>
		/// A scene that plays one movie splash with its subtitles, then goes back to the menu: to the globe at
		/// the level it links to, or to the credits.
		/// </summary>
		static void CutScene(string movie, Locale.L[] subtitles, float seconds, string menuDeepLink)
		{
			GameObject camera = Make("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			AudioManager();

			GameObject screen = SplashScreen("CutSceneScreen", out GameObject darkBg, out MovieFade fade);

			GameObject splash = Make("Movie", screen);
			GalmeviaAni ani = splash.AddComponent<GalmeviaAni>();
			ani.MoviePath = movie;
			ani.DarkBg = darkBg;
			SubtitleManager subs = splash.AddComponent<SubtitleManager>();
			subs.SubTitles = subtitles;
			subs.SubText = Make<SpriteText>("SubText", splash);
			if (subtitles.Length == 1)
			{
				subs.TimingsIn = new[] { 1f };
				subs.TimingsOut = new[] { seconds - 1f };
			}

			SplashScreens splashes = Make<SplashScreens>("SplashScreens", screen);
			splashes.splashes = new[] { splash };
			splashes.splashTimes = new[] { seconds };
			splashes.nextScene = "MainMenu";
			splashes.menuDeepLink = menuDeepLink;
			splashes.SkipPrompt = IntroScene.SkipPrompt(screen);
			splashes.movieFade = fade;
			splashes.DarkBg = darkBg;
		}

		// ---- Helpers ----

		/// <summary>A CRPath on a new object through the given knots (the first and last only shape the ends).</summary>
		internal static CRPath Path(string name, GameObject parent, Vector3 from, Vector3 to)
		{
			Vector3 step = to - from;
			return Path(Make(name, parent), from - step, from, to, to + step);
		}

		static CRPath Path(GameObject go, params Vector3[] knots)
		{
			CRPath path = go.AddComponent<CRPath>();
			path.knots = knots;
			path.knotMetadata = new string[knots.Length];
			return path;
		}

		/// <summary>A particle effect prefab: one emitter and animator that the controller scales, recolours and keeps emitting.</summary>
		static PFXController Particles(string name, bool followPlayer = false)
		{
			GameObject go = Engine.MarkPrefab(Make(name));
			GameObject fx = Make("Particles", go);
			PFXController pfx = go.AddComponent<PFXController>();
			pfx._fxToScale = new[] { fx.transform };
			pfx._constantEmitters = new[] { fx.AddComponent<ParticleEmitter>() };
			pfx._fxToRecolour = new[] { fx.AddComponent<ParticleAnimator>() };
			pfx.followPlayer = followPlayer;
			return pfx;
		}

		/// <summary>A menu button that calls a method of its screen when clicked, as the inspector wires it.</summary>
		static StandardButton Button(string name, GameObject parent, Locale.L label, string method)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>();
			UI<Text>("ButtonText", go);
			StandardButton button = go.AddComponent<StandardButton>();
			button.ButtonVal = label;
			button.AudioHighlight = Clip("Highlight");
			button.AudioSelect = Clip("Select");
			if (method != null)
			{
				ClickCall call = go.AddComponent<ClickCall>();
				call.target = parent.transform.root.gameObject;
				call.method = method;
			}
			return button;
		}

		static T UI<T>(string name, GameObject parent) where T : Component
		{
			GameObject go = Make(name, parent);
			go.AddComponent<RectTransform>();
			return go.AddComponent<T>();
		}

		static AudioClip Clip(string name, float seconds = 0.5f)
		{
			return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
		}

		static Sprite Sprite()
		{
			return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
		}
	}

	/// <summary>
	/// The inspector's On Click entry of a button: a click sends the method to the target object.
	/// </summary>
	public class ClickCall : MonoBehaviour
	{
		public GameObject target;
		public string method;

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() => target.SendMessage(method));
		}
	}
}
