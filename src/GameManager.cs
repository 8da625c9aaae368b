using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	[System.NonSerialized]
	private static GameManager _instance = null;

	public const float CHANNEL_DEPTH = 2.0f; // Distance between channels in meters
	public const float MAXIMUM_SPEED_EVER = 100.0f;

	[Header("Prefabs")]
	public HudManager prefabNormalHud;
	public HudManager prefabSpeedHud;
	public HudManager prefabDisasterHud;
	public GameObject prefabInGameMenu;
	private FTScreen _menu;
	public GameObject prefabTipScreen = null;
	private FTScreen _tipScreen = null;
	private InGameTip _inGameTip = null;
	public GameObject prefabCompletedScreen;
	private FTScreen _completeScreen;

	[Header("Special Level Spawns")]
	public GameObject[] activateOnRestart;
	public GameObject[] deActivateOnRestart;
	public GameObject[] rePositionOnRestart;
	private Vector3[] _rePositionPositions;

	[Header("Custom Cursor")]
	public Texture2D CustomCursor;

	// Game objects
	public enum LevelType
	{
		Normal,
		Speed,
		Disaster,
		None
	}

	private LevelSettings _levelSettings;
	private ActorPlayer _player;
	private float _channelZ;
	private float _waterRolloff = 0;
	private float _gameTime = 0;
	private GameCamera _gameCamera;
	private Camera _gameCameraCamera;
	public GameObject effects;
	public GameObject particleEffects;
	public GameObject soundBoards;
	public GameObject scoreBoards;
	public GameObject audioManager;
	private FTAudioManager _audioManager;

	// State
	public enum States
	{
		Spawn,
		LevelIntro,
		Playing,
		GameOver,
		LevelComplete,
		RequestRestart,
		RequestExit,
		NextLevel,
		PreLevelComplete
	}

	private States _state = States.Spawn;
	private bool _restarting = false;
	private bool _exiting = false;
	private float _countDownTimer = 0.0f;
	private float _endScreenTimer = 0.0f;
	private bool _endScreenShowing = false;
	private bool _gameOverShowing = false;

	// Traffic Light Paths
	private GameObject _trafficLight1;
	private GameObject _trafficLight2;
	private GameObject _trafficLight3;
	private GameObject _trafficLightHolder;

	// Camera wink control
	private bool _isWinkReturn;

	// Player Track placements on levels with water rolloff
	private GameObject[] _playerTrackers;

	// Speed time props
	private bool _speedTimeUp = false;

	// Spawn control
	private bool _trafficLightsActive = false;
	private bool _forceGalmeviaFaceCam = false;

	// Music
	bool _musicFadedOut = false;

	private Actor[] _singleActors;

	bool _screenShotMode = false;

	bool _isPaused = false;

	// Tips
	private float _firstTipDelay;
	private bool _tipDelayWait = false;
	
	void Awake()
	{
		_instance = this;
		// Get LevelSettings
		_levelSettings = GameObject.FindWithTag("LevelSettings").GetComponent<LevelSettings>();

		// Find Player
		_player = GameObject.FindWithTag("Player").GetComponent<ActorPlayer>();
		// The player's starting Z is kept as the channel depth for the level.
		_channelZ = _player.transform.position.z;

		// Find MainCamera
		_gameCamera = GameObject.FindWithTag("MainCamera").GetComponent<GameCamera>();
		_gameCameraCamera = _gameCamera.GetComponent<Camera>();

		// Create in-game menu
		_menu = FTObject.Create(prefabInGameMenu, null).GetComponent<FTScreen>();

		// Create tip screen
		if (ShowGameTips)
		{
			_tipScreen = FTObject.Create(prefabTipScreen, null).GetComponent<FTScreen>();
			_inGameTip = _tipScreen.gameObject.GetComponent<InGameTip>();
		}

		// Create complete screen
		_completeScreen = FTObject.Create(prefabCompletedScreen, null).GetComponent<FTScreen>();

		// Configure audio settings
		_audioManager = audioManager.GetComponent<FTAudioManager>();

		// Grab traffic light paths
		_trafficLight1 = GameObject.Find("TrafficLight1");
		_trafficLight2 = GameObject.Find("TrafficLight2");
		_trafficLight3 = GameObject.Find("TrafficLight3");
		_trafficLightHolder = GameObject.Find("TrafficLights");

		// Player trackers (for positioning at levels with a water rolloff)
		_playerTrackers = GameObject.FindGameObjectsWithTag("PlayerTracker");

		// Create in-game hud
		GameObject hudInstance;
		switch (levelType)
		{
		case LevelType.Speed:
			hudInstance = Instantiate(prefabSpeedHud.gameObject);
			break;

		case LevelType.Disaster:
			hudInstance = Instantiate(prefabDisasterHud.gameObject);
			break;

		case LevelType.Normal:
			hudInstance = Instantiate(prefabNormalHud.gameObject);
			break;

		// Level types not handled above, including None, get the normal HUD.
		default:
			hudInstance = Instantiate(prefabNormalHud.gameObject);
			break;
		}

		hudInstance.transform.parent = transform;
		// Instantiate appends the seven characters of "(Clone)" to the name; cutting them keeps
		// the HUD named as its prefab.
		hudInstance.name = hudInstance.name.Substring(0, hudInstance.name.Length - 7); // Remove "(Clone)"

		// Init re-position of objects on restart
		_rePositionPositions = new Vector3[rePositionOnRestart.Length];
		
		// Start positions are captured once in Awake so each restart puts these objects back where
		// the scene first placed them.
		for (int i = 0; i < rePositionOnRestart.Length; i++)
		{
			_rePositionPositions[i] = rePositionOnRestart[i].transform.position;
		}
	}

	public LevelSettings LevelSettings
	{
		get { return _levelSettings; }
	}

	public LevelType levelType
	{
		get { return _levelSettings.levelType; }
	}

	public bool IsNormalLevel
	{
		get { return levelType == LevelType.Normal; }
	}

	public bool IsSpeedLevel
	{
		get { return levelType == LevelType.Speed; }
	}

	public bool IsDisasterLevel
	{
		get { return levelType == LevelType.Disaster; }
	}

	public int bronzeThreshold
	{
		get { return _levelSettings.bronzeThreshold; }
	}

	public int silverThreshold
	{
		get { return _levelSettings.silverThreshold; }
	}

	public int goldThreshold
	{
		get { return _levelSettings.goldThreshold; }
	}

	public float speedTimeLimit
	{
		get { return _levelSettings.speedTimeLimit; }
	}

	public ActorPlayer Player
	{
		get { return _player; }
	}

	public float ChannelZ
	{
		get { return _channelZ; }
	}

	public float WaterSurface
	{
		get
		{
			// The value is read lazily because WaterSurfaceTransition is fetched from the camera
			// only when first needed.
			if (_waterSurface == -9999)
			{
				_waterSurface = _gameCamera.GetComponent<WaterSurfaceTransition>().WaterSurface;
			}
			return _waterSurface;
		}
	}

	public float WaterRolloff
	{
		get
		{
			// Zero marks the rolloff as not yet read, so a level whose rolloff really is zero
			// reads it from the camera on every call. PerlinCurrent divides by this value only
			// when it is not zero.
			if (_waterRolloff == 0)
			{
				_waterRolloff = _gameCamera.GetComponent<WaterSurfaceTransition>().waterRolloff;
			}
			return _waterRolloff;
		}
	}

	public float GameTime
	{
		get { return _gameTime; }
	}

	public GameCamera GameCamera
	{
		get { return _gameCamera;}
	}

	public Camera GameCameraCamera
	{
		get { return _gameCameraCamera; }
	}

	public GameObject Effects
	{
		get { return effects; }
	}

	public GameObject ParticleEffects
	{
		get { return particleEffects; }
	}

	public GameObject SoundBoards
	{
		get { return soundBoards; }
	}

	public GameObject ScoreBoards
	{
		get { return scoreBoards; }
	}

	public FTAudioManager AudioManager
	{
		get { return _audioManager; }
	}

	public string nextLevel
	{
		get { return _levelSettings.nextLevel; }
	}

	public States State
	{
		get { return _state; }
		set { _state = value; }
	}

	public bool Playing
	{
		get { return (State == States.Playing); }
	}

	public bool ShowGameTips
	{
		get
		{
			// Tips only show on level 1 and never in screenshot mode.
			if (_levelSettings.levelId == 1 && !_screenShotMode)
			{
				return true;
			}

			return false;
		}
	}

	public bool MusicFadedOut
	{
		get { return _musicFadedOut; }
	}

	// Instance
	public static GameManager Instance
	{
		get { return _instance; }
	}

	// Functions
	void Update()
	{
		switch (State)
		{
		// Spawn runs for a single frame: StartLevelIntro moves the state straight to LevelIntro,
		// so the resets here happen once per start or restart.
		case States.Spawn:
			{
				ResetActorsAndCollectibles();
				StatsManager.Instance.StartLevel (); // Start level timer
				HudManager.Instance.ResetHud();
				StartLevelIntro();
			}
			break;
		
		case States.LevelIntro:
			{
				UpdateLevelIntro();
			}
			break;

		case States.Playing:
			{
				UpdatePlaying();
				CheckPause();
			}
			break;

		case States.GameOver:
			{
				UpdateGameOver();
			}
			break;

		case States.RequestRestart:
			{
				// The flag stops a new restart coroutine from starting each frame while one is
				// still running.
				if (!_restarting)
				{
					StartCoroutine(RestartGame());
				}
			}
			break;

		case States.RequestExit:
			{
				if (!_exiting)
				{
					StartCoroutine(ExitGame());
				}
			}
			break;
		
		case States.LevelComplete:
			{
				UpdateLevelComplete();
			}
			break;

		// LoadNextLevel sets _exiting at once, so the coroutine starts only once.
		case States.NextLevel:
			{
				if (!_exiting)
				{
					StartCoroutine(LoadNextLevel());
				}
			}
			break;
		}
	}
	
	public void OnGUI()
	{
		if (State == States.Playing || State == States.LevelIntro)
		{
			if (!InputManager.Instance.haveController() && StatsManager.Instance.PcMouseControl)
			{
				// The cursor is drawn as a 70 by 70 square centred on the mouse and kept inside
				// the asset resolution.
				float xCursorOffset = 70;
				float yCursorOffset = 70;
				float x = Event.current.mousePosition.x - (xCursorOffset / 2);
				float y = Event.current.mousePosition.y - (yCursorOffset / 2);

				// Origin of xy
				Vector2 pivotPoint = new Vector2(FTCore.halfResolution.x, FTCore.halfResolution.y);
				Vector2 desiredPosition = new Vector2(0, 0);

				// Final translated limits
				Vector2 desiredOrigin = new Vector2(FTCore.assetResolution.x - xCursorOffset, FTCore.assetResolution.y - yCursorOffset);
				
				// Check limits of mouse in Game View
				if (x > desiredOrigin.x) x = desiredOrigin.x;
				if (x < desiredPosition.x) x = desiredPosition.x;
				
				if (y > desiredOrigin.y) y = desiredOrigin.y;
				if (y < desiredPosition.y) y = desiredPosition.y;
				
				// Find relative angle of mouse from centre of screen
				Vector2 relativePosition = new Vector2();
				relativePosition.x = x - pivotPoint.x;
				relativePosition.y = y - pivotPoint.y;

				// The cursor is turned to point away from the screen centre; Atan2 gives the angle
				// of the clamped position in degrees.
				float angleDegrees = Mathf.Atan2(relativePosition.y, relativePosition.x) * Mathf.Rad2Deg;
				float rotateCursorAngle = angleDegrees;
				
				Rect mousePosition = new Rect(x, y, xCursorOffset, yCursorOffset);

				// Record current rotation
				Vector2 savedRotationPosition = new Vector2(mousePosition.x + mousePosition.width * 0.5f, mousePosition.y + mousePosition.height * 0.5f);
				// GUI.matrix is saved and restored so the rotation touches only the cursor and not
				// other GUI drawn later.
				Matrix4x4 savedRotationMatrix = GUI.matrix;

				// Rotate position
				GUIUtility.RotateAroundPivot(rotateCursorAngle, savedRotationPosition);

				// Draw mouse position indicator
				GUI.DrawTexture(new Rect(x, y, xCursorOffset, yCursorOffset), CustomCursor);
				
				// Return to unrotated
				GUI.matrix = savedRotationMatrix;
			}
		}
	}

	void OnDestroy()
	{
		_instance = null;
	}
	
	// Pause Menu
	public bool IsPaused
	{
		get { return _isPaused;}
		set { _isPaused = value;}
	}
	
	private void CheckPause()
	{
		if (InputManager.Instance.GetButtonDown(InputManager.Controls.Pause))
		{
			if (!_isPaused)
			{
				Material transitionCoverMaterial = GetComponent<FTTransition>().transitionCover.GetComponent<Renderer>().material;
	            // The transition cover starts fully clear so the pause menu opens without a dark
	            // flash.
	            transitionCoverMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 0f));  // start our black cover and alfa cover at zero
				
				// Pausing only happens from Playing, since CheckPause is only called in that
				// state.
				StartCoroutine(FTScreenManager.Instance.Push(_menu, true));
				this.GameCamera.StopShake();
				
				_isPaused = true;
			}
		}
	}

	public void ShowTip (InGameTip.TipType tipType, GameTipHint tipHint)
	{
	    _inGameTip.SetTip(tipType); // Which tip do we need to show
		_inGameTip.SetTipHint(tipHint);

		_tipScreen.ActivateRender();
		_tipScreen.ActivateUpdate();
		_inGameTip.TransTipIn();
	}

	public void HideTip()
	{
		// _inGameTip exists only when tips were on at Awake, so this check keeps later levels from
		// touching it.
		if (ShowGameTips && _inGameTip != null && _inGameTip.isDisplaying())
		{
			_inGameTip.TransTipOut();
		}
	}

	// Reset and stop all AI
	void ResetActorsAndCollectibles()
	{
		// Fish
		GameObject shoals = GameObject.Find("Shoals");

        // Pause spawning while setting fish actors to pool state
        this.GameCamera.EnableSpawnTrigger(false);

        if (shoals != null)
		{
			// Reset formation AI
			AIGroup[] aiGroups = shoals.GetComponentsInChildren<AIGroup>();
			foreach (AIGroup aiGroup in aiGroups)
			{
				aiGroup.Reset();

				AudioSource groupSource = aiGroup.GetComponent<AudioSource>();
                if (groupSource)
                {
                    // Group sounds take the current effects volume but stay disabled until
                    // something turns them on again.
                    groupSource.volume = StatsManager.Instance.SfxLevel;
                    groupSource.enabled = false;
                }
			}

			// Reset simple group AI
			AISimpleGroup[] simpleGroups = shoals.GetComponentsInChildren<AISimpleGroup>();
			foreach (AISimpleGroup simpleGroup in simpleGroups)
			{
				simpleGroup.Reset();
				AudioSource groupSource = simpleGroup.GetComponent<AudioSource>();

                if (groupSource)
                {
                    groupSource.volume = StatsManager.Instance.SfxLevel;
                    groupSource.enabled = false;
                }
			}
		
			// Reset any remaining fish
			ActorGroup[] actorGroups = shoals.GetComponentsInChildren<ActorGroup>();
			foreach (ActorGroup actorGroup in actorGroups)
			{
				actorGroup.Reset();
			}
		}

		GameObject crocGroups = GameObject.Find("StaticCrocodiles");
		if (crocGroups)
		{
			// Reset stationary AI
			AISpawner[] aiSpawners = crocGroups.GetComponentsInChildren<AISpawner>();
			foreach (AISpawner aiSpawner in aiSpawners)
			{
				aiSpawner.ForceSleepActors();
			}
		}

		// Collectibles
		GameObject collectibles = GameObject.Find ("Collectibles");

		int stars = 0;
		int hoops = 0;

		if (collectibles != null)
		{
			// How many collectibles has the attached completion data
			int levelId = Instance.LevelSettings.levelId - 1;
			SaveLevel data = StatsManager.Instance.GetSavedLevel(levelId);
			StatsManager.Instance.ActiveStars = 0; // reset active stars

			// find all star paths, distribute collected ones and count totals
			int totalCollectibles = 0;
			CollectiblePath[] collectiblePaths = collectibles.GetComponentsInChildren<CollectiblePath>();

			foreach (CollectiblePath path in collectiblePaths)
			{
				if (path.Type == Collectible.CollectType.Star)
				{
					totalCollectibles += path.NumberOfCollectibles;
				}
			}

			// Stars already stored for this level are taken out of the total. With 20 stars on the
			// paths and 5 stored, 15 remain and each path gets a chance of 0.75.
			float storedStars = data.Stars;

			float remainingStars = totalCollectibles - storedStars;
			// When no star paths exist the total is zero and this divides zero by zero, so chance
			// is not a number; the paths still receive a count of zero.
			float chance = remainingStars / totalCollectibles;

			stars = (int)remainingStars;

			// apply to collectibles
			foreach (CollectiblePath path in collectiblePaths)
			{
				path.InitCollectibles(chance, stars);
			}


			// find individual collectibles, mark flagged ones as already collected, count the rest
			List<int> collectedHoops = data.HoopsCollectedIds;
			CollectibleSingle[] singles = collectibles.GetComponentsInChildren<CollectibleSingle>();
			foreach(CollectibleSingle single in singles)
			{
				if (single.Type == Collectible.CollectType.Hoop)
				{
					bool collected = false;
					// A hoop counts as collected if its id appears anywhere in the saved list;
					// duplicate ids in the list change nothing.
					foreach(int hoop in collectedHoops)
					{
						if (hoop == single.CollectibleId)
						{
							collected = true;
						}
					}

					single.InitCollectible(collected);
					if (!collected)
					{
						hoops++;
					}
				}
			}
		}


		// Both the level totals and the running counts start at the number still to collect, so a
		// level already cleared in an earlier run starts at zero.
		StatsManager.Instance.StarsInLevel = stars;
		StatsManager.Instance.HoopsInLevel = hoops;
		StatsManager.Instance.Stars = stars;
		StatsManager.Instance.Hoops = hoops;

        // Resume spawning
        this.GameCamera.EnableSpawnTrigger(true);
	}

	// Reset level state
	void InitReset()
	{
		// Flying hack
		if (LevelSettings.isFlyingStart)
		{
			Player.locationType = Actor.LocationTypes.Air;
			Player.GetComponent<Rigidbody>().useGravity = false;
		}

		Player.InstantReset();

		_forceGalmeviaFaceCam = false;
		_trafficLightsActive = false;

		// Reset audio sources
		AudioManager.resetAllChannels();

		// Misc
		_musicFadedOut = false;
		_speedTimeUp = false;

		// Start timer!!
		_gameTime = 0;

		// Setup spawns
		foreach (GameObject rest in deActivateOnRestart)
		{
			rest.SetActiveRecursively(false);
			CameraHint cameraHint = rest.GetComponent<CameraHint>();
			if (cameraHint)
			{
				cameraHint.Activated = false;
			}
		}

		foreach (GameObject rest in activateOnRestart)
		{
			rest.SetActiveRecursively(true);
			CameraHint cameraHint = rest.GetComponent<CameraHint>();
			if (cameraHint != null)
			{
				cameraHint.Activated = false;
			}

			// Set tip to not show and reset
			GameTipHint gameTip = rest.GetComponent<GameTipHint>();
			if (gameTip != null)
			{
				gameTip.Activated = false;
			}
		}

		// Positions are restored by index, so rePositionOnRestart must keep the same order and
		// length as when Awake stored them.
		for (int i = 0; i < rePositionOnRestart.Length; i++)
		{
			rePositionOnRestart[i].transform.position = _rePositionPositions[i];

			AISpawner script = rePositionOnRestart[i].GetComponent<AISpawner>();
			if (script)
			{
				// Reset to start spawn position
				script.RepositionActors();

				// Reset fish individually, so they can be spawned again
				script.ForceSleepActors();
			}
		}

	}

	// LevelIntro state
	void StartLevelIntro()
	{
		State = States.LevelIntro;

		InitReset();

		// Active counter
		if (levelType == LevelType.Speed || levelType == LevelType.Normal)
		{
			HudManager.Instance.hudCanvas.SetActive(false);
			// The countdown clock starts here; UpdateLevelIntro measures its timed steps from this
			// moment.
			_countDownTimer = FTCore.Instance.Time;
		}

		// Make the logo fadeOut
		Image logoInstance = GameObject.FindGameObjectWithTag("Logo").GetComponent<Image>();
		Tween logoFade = logoInstance.DOFade(0, 0.2f); // fadeOut the logo
		logoFade.SetDelay(4);
		Messenger.Invoke("PlayerGameStart");  // Tell Stats Manager to reset game started flag
	}

	void UpdateLevelIntro()
	{
		float timer = FTCore.Instance.Time - _countDownTimer;
		
		HudManager hud = HudManager.Instance;
		
		// Setup camera for level intro
		if (Instance.levelType == LevelType.Disaster || Instance.LevelSettings.DebugInfiniteHealth)
		{
			Player.GetComponent<Rigidbody>().isKinematic = false;
			this.GameCamera.ResetPlayerCamera();

			if (Instance.LevelSettings.DebugInfiniteHealth)
			{
				StartPlaying();
			}
		}
		else
		{
			// Force galmevia to cam
			if (!_forceGalmeviaFaceCam)
			{
				_forceGalmeviaFaceCam = true;
				Player.ForceFaceCam();
			}

			// Activate traffic lights
			if (!_trafficLightsActive)
			{
				_trafficLightHolder.SetActiveRecursively(true);
				
				AISimple script1 = (GameObject.Find("TrafficLight1_Prefab")).GetComponent<AISimple>();
				AISimple script2 = (GameObject.Find("TrafficLight2_Prefab")).GetComponent<AISimple>();
				AISimple script3 = (GameObject.Find("TrafficLight3_Prefab")).GetComponent<AISimple>();
				
				script1.TLPathTriggerReset();
				script2.TLPathTriggerReset();
				script3.TLPathTriggerReset();
				
				_trafficLightsActive = true;
			}

			// Zoom in camera, wink, return camera and show traffic lights
			if (timer < 0.9f)
			{
				if (timer > 0.1f)
				{
					this.GameCamera.IsIntroZoom = false;
				}
				if (timer > 0.7f)
				{
					Player.winkEyes();
				}
				if (timer > 0.85f)
				{
					Player.returnEyes();
				}

				this.GameCamera.NearZoom = 4;
				this.GameCamera.Pitch = 10;
				this.GameCamera.Angle = -20;
			}
			else if (timer < 1.2f)
			{
				if(!_isWinkReturn)
				{
					_isWinkReturn = true;
					
					this.GameCamera.NearZoom = this.GameCamera.defaultNearZoom;
					this.GameCamera.Angle = this.GameCamera.defaultAngle;
					this.GameCamera.ResetPlayerCamera();
					Player.returnEyes();
				}

				Player.ReturnFromCam();

			}
			else if (timer < 1.6f)
			{
				Player.ReturnFromCam();
				_isWinkReturn = false;
			}
			else if (timer < 2.6f)
			{
				Player.ReturnFromCam();

				// The count check makes each light puff and play its sound only once, on the first
				// frame of its window.
				if (_trafficLight3 != null && hud.getCountDown() != 0)
				{
					hud.setCountDown(0);
					
					hud.numberCanvas.SetActive(true);
					
					_trafficLight3.GetComponent<Animation>()["Puff"].speed = 2;
					_trafficLight3.GetComponent<Animation>().Play("Puff");
					PlayIdleSound(_trafficLight3);

                    Player.returnEyes();
				}

				Player.ReturnFromCam();
			}
			else if (timer < 3.6f)
			{
				Player.ReturnFromCam();

				if (_trafficLight2 != null && hud.getCountDown() != 1)
				{
					hud.setCountDown(1);
					_trafficLight2.GetComponent<Animation>()["Puff"].speed = 2;
					_trafficLight2.GetComponent<Animation>().Play("Puff");
					PlayIdleSound (_trafficLight2);
				}
			}
			else if (timer < 4.6f)
			{
				Player.ReturnFromCam();

				if (_trafficLight1 != null && hud.getCountDown() != 2)
				{
					hud.setCountDown(2);
					_trafficLight1.GetComponent<Animation>()["Puff"].speed = 2;
					_trafficLight1.GetComponent<Animation>().Play("Puff");
					PlayIdleSound (_trafficLight1);
				}
			}
			else
			{
				// Recover control from intro and remove traffic lights
				Player.ForceFaceRight();
				Player.returnEyes();
				
				// Only the first light is null-checked; the other two lights and the holder are
				// used as if they exist whenever it does.
				if (_trafficLight1 != null)
				{
					Messenger<Attack, Target>.Invoke("EntityDestroyed", null, _trafficLight1.transform.parent.GetComponent<Target>());
					Messenger<Attack, Target>.Invoke("EntityDestroyed", null, _trafficLight2.transform.parent.GetComponent<Target>());
					Messenger<Attack, Target>.Invoke("EntityDestroyed", null, _trafficLight3.transform.parent.GetComponent<Target>());
					_trafficLightHolder.SetActiveRecursively(false);
					
					// Shake camera
					_gameCamera.ShakeCam(0.6f, 0.2f);
				}
				
				// Activate gameplay hud
				if (!_screenShotMode)
				{
					hud.gameObject.SetActiveRecursively(true);
				}
				hud.numberCanvas.SetActive(false);
				
				// Screen Flashing?
				if (levelType == LevelType.Speed)
				{
					hud.barEffects.gameObject.SetActiveRecursively(false);
				}

				// Re-activate rigidbody
				Player.GetComponent<Rigidbody>().isKinematic = false;

				// Flying start hack
				if (LevelSettings.isFlyingStart)
				{
					Player.GetComponent<Rigidbody>().useGravity = true;
					Player.locationType = Actor.LocationTypes.Underwater;
					
					// Release the lobster boat
					GameObject lobsterGo = GameObject.Find("LobsterBoat Sky");
					if (lobsterGo != null)
					{
						lobsterGo.GetComponent<Rigidbody>().isKinematic = false;
					}
				}

				//start playing
				StartPlaying();
			}
		}
	}

	void PlayIdleSound(GameObject soundSource)
	{
		SoundEffectMessage soundSettings = soundSource.transform.parent.GetComponent<SoundEffectMessage>();
		if (soundSettings != null && soundSettings.idle.Length > 0)
		{
			Instance.AudioManager.Play(soundSettings.idle[Random.Range(0, soundSettings.idle.Length)], soundSource.transform.position, StatsManager.Instance.SfxLevel, 1f, false);
		}
	}

	public void StartPlaying()
	{
		// Game tips
		if (ShowGameTips)
		{
			// The first tip waits 1.1 seconds after play starts.
			_firstTipDelay = FTCore.Instance.Time + 1.1f;
			_tipDelayWait = true;
		}

		if (levelType != LevelType.Disaster)
		{
			// start game music
			Player.GetComponent<AudioSource>().clip = LevelSettings.BgMusic;
			if (!_screenShotMode)
			{
				Player.GetComponent<AudioSource>().Play();
			}
		}

		// Music volume is set on every level type, including disaster levels that do not start the
		// clip here.
		Player.GetComponent<AudioSource>().volume = StatsManager.Instance.MusicLevel;

		State = States.Playing;
	}

	public void FadeOutGameMusic()
	{
		float currentLevel = Player.GetComponent<AudioSource>().volume;

		Hashtable args = new Hashtable();
		args.Add("time", 0.8f);
		args.Add("from", currentLevel);
		args.Add("to", 0.0f);
		// iTween calls the step and done methods by name on this object, so renaming them breaks
		// the fade silently.
		args.Add("onupdate", "FadeOutGameMusicStep");
		args.Add("onupdatetarget", this.gameObject);
		args.Add("oncomplete", "FadeOutGameMusicDone");
		args.Add("oncompletetarget", this.gameObject);
		args.Add("easetype", iTween.EaseType.easeOutQuad);

		iTween.ValueTo(this.gameObject, args);
	}

	void FadeOutGameMusicStep(float volLevel)
	{
		Player.GetComponent<AudioSource>().volume = volLevel;
	}

	void FadeOutGameMusicDone()
	{
		Player.GetComponent<AudioSource>().Stop();
		_musicFadedOut = true;
	}

	// Playing state
	void UpdatePlaying()
	{
		// Timer
		_gameTime += Time.deltaTime;

		//check for time limit cap
		if (IsSpeedLevel && _gameTime >= speedTimeLimit && !_speedTimeUp)
		{
			_speedTimeUp = true;
			
			//cap and updat time without time increment next update
			_gameTime = speedTimeLimit;
			StatsManager.Instance.LateUpdate();
			HudManager.Instance.LateUpdate();

			//execute player
			Player.State = ActorPlayer.States.Death;
			
			return;
		}

		//how to play
		if (ShowGameTips)
		{
			if (_tipDelayWait && (FTCore.Instance.Time > _firstTipDelay))
			{
				// The swim tip only shows while the player is still left of x = 126.
				if (Player.transform.position.x < 126)
				{
                    ShowTip(InGameTip.TipType.Swim, null);
				}

				_tipDelayWait = false;
			}
		}
	}

	public void StartPreLevelComplete()
	{
		// Hide gameplay hud
		HudManager.Instance.gameObject.SetActiveRecursively(false);

		State = States.PreLevelComplete;

		Player.ControlState.Set(ActorPlayer.States.PreLevelComplete);
	}

	// LevelComplete state
	public void StartLevelComplete()
	{
		//De-activate water surface trackers
		foreach (GameObject go in _playerTrackers)
		{
			go.GetComponent<TrackRelativeTo>().enabled = false;
		}

		// Return camera control (Just in case it's still locked)
		this.GameCamera.Locked = true;

		State = States.LevelComplete;

		Player.ControlState.Set(ActorPlayer.States.LevelComplete);

		// The completion screen is pushed 1.6 seconds after level complete starts.
		_endScreenTimer = FTCore.Instance.Time + 1.6f;

		// Make the logo fade back in
		Image logoInstance = GameObject.FindGameObjectWithTag("Logo").GetComponent<Image>();
		Tween logoFade = logoInstance.DOFade(1, 0.2f); // fadeIn the logo
		logoFade.SetDelay(2);
	}

	void UpdateLevelComplete()
	{
		if (FTCore.Instance.Time > _endScreenTimer && !_endScreenShowing)
		{
			StartCoroutine(FTScreenManager.Instance.Push(_completeScreen, true));
			_endScreenShowing = true;
		}
	}

	// GameOver state
	public void StartGameOver()
	{
		// Return camera control (Just in case it's still locked)
		this.GameCamera.Locked = true;

		State = States.GameOver;

		StartCoroutine(FTScreenManager.Instance.Push(_menu, true));
		_gameOverShowing = true;
	}

	void UpdateGameOver()
	{
		// The menu is pushed once; the state is not left here.
		if (!_gameOverShowing)
		{
			StartGameOver();
		}
	}

	public void OnScreenTransitionOffEnd()
	{

	}

	// Exit Game
	public void LaunchCoExitGame()
	{
		StartCoroutine(ExitGame());
	}

	IEnumerator ExitGame()
	{

		// Make the logo fade back in
		Image logoInstance = GameObject.FindGameObjectWithTag("Logo").GetComponent<Image>();
		DOTween.Kill(logoInstance);
		Tween logoFade = logoInstance.DOFade(1, 0.2f); // fadeIn the logo
		logoFade.SetDelay(0.5f);

		_exiting = true;

		// Any screen above the game, such as the pause menu, is popped before the level screens
		// are removed.
		if (FTScreenManager.Instance.GetInFocus().gameObject != this.gameObject)
		{
			yield return StartCoroutine(FTScreenManager.Instance.Pop(true, false));
		}
		
		// remove in-game tip	
		if (_tipScreen != null)
		{
			_tipScreen.Destroy();
		}		
		// Remove complete screen
		if (_completeScreen != null)
		{
			_completeScreen.Destroy();
		}

		yield return StartCoroutine(FTScreenManager.Instance.Pop(true, true));

		MoveCamToFishPos();
		FTCore.Instance.LoadScene("MainMenu", null);
	}

	// Restart Game
	public void InstantRestart()
	{
		// Going back to Spawn makes the next Update run the full reset and intro again while the
		// cover fades out.
		State = States.Spawn;
		StartCoroutine(RestartTransOut());
	}

	IEnumerator RestartTransOut()
	{
		FTTransition transition = gameObject.GetComponent<FTTransition>();

		// The cover is made fully opaque and the vignette black before unloading assets, so the
		// reset happens behind it.
		transition.transitionCover.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
		transition.transitionCover.active = true;
		FTCore.Instance.VignetteMaterial.color = Color.black;

		yield return new WaitForSeconds(0.1f);

		yield return Resources.UnloadUnusedAssets();

		yield return new WaitForSeconds(0.1f);

		yield return StartCoroutine(transition.TransitionIn ());

	}

	public void LaunchCoRestartGame()
	{
		if (!_restarting)
		{
			StartCoroutine(RestartGame());
		}
	}
	
	// Return the camera to the fish position
	void MoveCamToFishPos()
	{
		Camera mainCamera = Camera.main;
		iTween.Stop(mainCamera.gameObject);
		GameCamera gameCamera = mainCamera.GetComponent<GameCamera>();
		gameCamera.enabled = false;
		mainCamera.fov = 60;
		
		// Move camera to fish start position
		Transform camTransform = mainCamera.transform;
		// The main menu scene expects the camera at this fixed start position with local offsets
		// cleared.
		camTransform.parent.position = new Vector3(-4605.862f, -206.2354f, -400);
		camTransform.localPosition = Vector3.zero;
		camTransform.localRotation = Quaternion.identity;
	}

	IEnumerator RestartGame()
	{
		// Make the logo fade back in
		Image logoInstance = GameObject.FindGameObjectWithTag("Logo").GetComponent<Image>();
		DOTween.Kill(logoInstance);
		Tween logoFade = logoInstance.DOFade(1, 0.2f); // fadeIn the logo
		logoFade.SetDelay(0.5f);

		_restarting = true;

		if (FTScreenManager.Instance.GetInFocus().gameObject != this.gameObject)
		{
			yield return StartCoroutine(FTScreenManager.Instance.Pop(true, false));
		}

		// Remove in-game tip	
		if (_tipScreen != null)
		{
			_tipScreen.Destroy();
		}		
		// Remove complete screen
		if (_completeScreen != null)
		{
			_completeScreen.Destroy();
		}
		
		yield return StartCoroutine(FTScreenManager.Instance.Pop(true, true));

		FTCore.Instance.LoadScene(Application.loadedLevelName, null);

		MoveCamToFishPos();
	}

	// Load Next Level
	public IEnumerator LoadNextLevel()
	{
		// Stop music
		if (Player.GetComponent<AudioSource>().isPlaying)
		{
			Player.GetComponent<AudioSource>().Stop();
		}

		_exiting = true;

		if (FTScreenManager.Instance.GetInFocus().gameObject != this.gameObject)
		{
			yield return StartCoroutine(FTScreenManager.Instance.Pop(true, false));
		}
		
		// Remove in-game menu
		if (_menu != null)
		{
			_menu.Destroy();
		}		
		// remove in-game tip	
		if (_tipScreen != null)
		{
			_tipScreen.Destroy();
		}		
		// Remove complete screen
		if (_completeScreen != null)
		{
			_completeScreen.Destroy();
		}

		// Reaching End unlocks the trophy before the scene changes.
		switch (nextLevel)
		{
			case "End":
				TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.ArcticDone);
				break;
		}

		// if we are going to the end, or other disaster, transition straight to the level
		if (nextLevel == "End" || nextLevel == "Disaster_America" || nextLevel == "Disaster_Arctic" || nextLevel == "Disaster_Asia" || nextLevel == "Disaster_Africa") 
		{

			// Make the logo fade back in
			Image logoInstance = GameObject.FindGameObjectWithTag("Logo").GetComponent<Image>();
			DOTween.Kill(logoInstance);
			Tween logoFade = logoInstance.DOFade(1, 0.2f); // fadeIn the logo
			logoFade.SetDelay(0.5f);
			
			// go to next level
			FTCore.Instance.LoadScene(nextLevel, null);
		}
		else // else go to the level select
		{
			MenuMessage msg = new MenuMessage();
			msg.NextLevel = nextLevel;
			msg.NextMenuState = MainMenuManager.MenuStates.Play;
			FTCore.Instance.LoadScene("MainMenu", msg);
		}

		// Return camera for main menu
		MoveCamToFishPos();

		yield return StartCoroutine(FTScreenManager.Instance.Pop(true, true));	
	}

	// Performs a directional push in the current level
	// This also needs to consider perlin clamping
	public Vector3 PerlinCurrent(Vector3 position, Vector3 velocity)
	{
		if (velocity.magnitude > perlinMaximumVelocity)
		{
			return Vector3.zero;
		}

		Vector3 noisePos = position * perlinCurrentScale;
		// Dividing the clock by MAXIMUM_SPEED_EVER slows the drift of the noise field; at 100
		// seconds of play the sample point has moved one unit along each axis.
		float perlinTime = FTCore.Instance.Time / MAXIMUM_SPEED_EVER;
		// The noise value is scaled by 24 and used as an angle in radians, so small changes in
		// noise swing the push direction through several full turns.
		float radians = FTCore.Instance.Perlin.Noise(noisePos.x + perlinTime, noisePos.y + perlinTime, noisePos.z + perlinTime) * 24;

		// The push lies in the XY plane only; Z stays zero so actors are never pushed out of their
		// channel.
		Vector3 perlin = new Vector3(Mathf.Cos(radians) * perlinAcceleration, Mathf.Sin(radians) * perlinAcceleration, 0);

		// Counter the acceleration above water
		float surface = WaterSurface - WaterRolloff;
		if (position.y > surface)
		{
			// Strength falls from 1 at the lower edge of the band to 0 at the surface and goes
			// negative above it. With a rolloff of 2 and a body 0.5 below the surface, strength is
			// 0.25 and 75% of perlinAcceleration is taken off the Y push. With no band (a rolloff of
			// 0), a body above the surface has the surface's strength of 0.
			float strength = (WaterRolloff > 0) ? (WaterSurface - position.y) / WaterRolloff : 0f;
			perlin.y -= perlinAcceleration * (1 - strength);
		}

		return perlin;
	}

	/// <summary>
	/// -9999 marks the surface height as not yet read; WaterSurface fetches it from the camera on
	/// first use, so a real surface at exactly -9999 would be read again on every call.
	/// </summary>
	private float _waterSurface = -9999;
	public float perlinCurrentScale = 0.09f;
	public float perlinAcceleration = 0.5f;
	public float perlinMaximumVelocity = 0.5f;
}
