/*
 * Tracks the player's saved game statistics and in-level tallies as a scene singleton, and stores
 * three XML blobs (progression, per-level records and settings) in PlayerPrefs. SetupStats only
 * flags a load. The next LateUpdate reads each blob or creates it, and once all three exist it
 * sets HaveLoadedStats; until then Zone, Level and the settings getters return defaults. During
 * play, StartLevel resets the tallies, the property setters broadcast changes through Messenger
 * and move the medal up by score on normal levels or down by time on speed levels, and
 * LevelCompleteSave merges the result into the saved level list and unlocks the next level. Zone
 * queries sum saved hoops and stars over blocks of eight levels.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class StatsManager : MonoBehaviour 
{

	
    private const float DEFAULT_MUSIC_LEVEL = 0.7f;
    private const float DEFAULT_SFX_LEVEL = 0.7f;
    private const bool DEFAULT_PCMOUSECONTROL = false;
	/// <summary>
	/// Equals ZONES * ZONE_LEVELS. Level ids run from 1 to 32 and index _savedLevels as id - 1.
	/// </summary>
	private const int TOTAL_LEVELS = 32;
	private const int ZONE_LEVELS = 8;
	private const int ZONES = 4;
	private const int TOTAL_NORMAL_LEVELS = 20;
	
	public enum ReleaseBuild          			
	{								    		
		EU,									
		US										
	}											
	
	#region static object
	
	/// <summary>
	/// The declared order matters: checkMedals steps up one member at a time from None, and
	/// checkSpeedMedals steps down one member at a time from Gold.
	/// </summary>
	public enum MedalType
	{
		None = 0,
		Bronze,
		Silver,
		Gold
	}
	
	public GameObject FloppyFish;
	
	public bool ExitGameRequested
	{
		get { return _exitGameRequested; }
		set { _exitGameRequested = value; }
	}
	
	public int ZoneHoopsCollected(int zId)
	{
		// Zone zId covers saved indices zId*8 to zId*8+7. For example, zone 2 sums indices 16 to
		// 23, which are levels 17 to 24. This needs _savedLevels loaded with at least that many
		// entries.
		int startLevel = zId * ZONE_LEVELS;
		int endLevel = startLevel + ZONE_LEVELS ;
		int hoopCol = 0;
		
		for (int i = startLevel; i < endLevel; i++) 
		{
			hoopCol += _savedLevels[i].Hoops;
		}
		return hoopCol;
	}
	
	public int ZoneStarsCollected(int zId)
	{
		int startLevel = zId * ZONE_LEVELS;
		int endLevel = startLevel + ZONE_LEVELS ;
		int starCol = 0;
		
		for (int i = startLevel; i < endLevel; i++) 
		{
			starCol += _savedLevels[i].Stars;
		}
		return starCol;
	}
	
	public int ZoneHoopsToProgress(int zId)
	{
		// Zone 1 uses the zone 3 requirement and zone 2 uses the zone 4 one; zone 0 and any other
		// id keep the zone 2 requirement. The result is clamped to zero, so needing 10 with 13
		// collected gives 0 rather than -3.
		int hoopsNeeded = LevelCollectibles.Zone2UnlockHoops;
		switch (zId) 
		{
			case 1:
				hoopsNeeded = LevelCollectibles.Zone3UnlockHoops;
				break;
			case 2: 
				hoopsNeeded = LevelCollectibles.Zone4UnlockHoops;
				break;
		}
		int hCollected = ZoneHoopsCollected(zId);
		int hoopsLeft = hoopsNeeded - hCollected;
		
		if (hoopsLeft < 0)
		{
			hoopsLeft = 0;
		}
			
		return hoopsLeft;	
	}
	
	public int ZoneStarsToProgress(int zId)
	{
		// Uses the same zone selection and clamping as ZoneHoopsToProgress, but with the star
		// requirements.
		int starsNeeded = LevelCollectibles.Zone2UnlockStars;
		switch (zId) 
		{
			case 1:
				starsNeeded = LevelCollectibles.Zone3UnlockStars;
				break;
			case 2: 
				starsNeeded = LevelCollectibles.Zone4UnlockStars;
				break;
		}
		int sCollected = ZoneStarsCollected(zId);
		int starsLeft = starsNeeded - sCollected;
		
		if (starsLeft < 0)
		{
			starsLeft = 0;
		}
			
		return starsLeft;	
	}
	
	public bool CanProgressToNextZone(int zId)
	{
		int hNeeded = ZoneHoopsToProgress(zId);
		int sNeeded = ZoneStarsToProgress(zId);
		
		Debug.Log("CanProgressToNextZone : hNeeded = " + hNeeded + ", sNeeded = " + sNeeded);
		
		// Both counts are already clamped at zero, so this is true exactly when the zone's hoop
		// and star totals each reach their requirement.
		if (hNeeded <= 0 && sNeeded <= 0 )
		{
			return true;
		}
		return false;
	}
	
	private bool IsOnLastLevel(int zId)
	{
		bool retVal = false;
		
		// True only when the unlocked level is the last of the zone (8, 16 or 24) and that level's
		// saved score is non-zero. Zone 3 and any other id fall through to false.
		switch (zId) 
		{
			case 0:
				if (Level == ZONE_LEVELS)
				{
					if (_savedLevels[ZONE_LEVELS - 1].Score != 0)
					{
						retVal = true;
					}
				}
				break;
			case 1:
				if (Level == (ZONE_LEVELS * 2))
				{
					if (_savedLevels[(ZONE_LEVELS * 2) - 1].Score != 0)
					{
						retVal = true;
					}
				}
				break;
			case 2: 
				if (Level == (ZONE_LEVELS * 3))
				{
					if (_savedLevels[(ZONE_LEVELS * 3) - 1].Score != 0)
					{
						retVal = true;
					}
				}
				break;
		}
		
		
		return retVal;
	}
	public bool ShowProgCollectibles(int zId)
	{
		bool lastLevel = IsOnLastLevel(zId);
		bool canProg = CanProgressToNextZone(zId);
		
		// True when the player stands on a finished last level of the zone but still lacks hoops
		// or stars to progress.
		if (lastLevel && !canProg)
		{
			return true;
		}
		return false;
	}

	public bool HasUnlockedNextZone(int zId)
	{
		bool canProg = CanProgressToNextZone(zId);
		
		if (canProg)
		{
			return true;
		}
		return false;
	}
	
	private bool _exitGameRequested = false;
	
	private bool _hasWatchedEndMovie = false;			// does the player have to watch end movie if he goes home first time after game end.
	
	public bool HasWatchedEndMovie
	{
		get { return _hasWatchedEndMovie; }
		set { _hasWatchedEndMovie = value; }
	}
	
	private int _userScoreTotal = 0;
	private int _userPercentageTotal = 0;
	
	public enum FirstLoadState
	{
		UnKnown,
		FirstLoad,
		RepeatLoad,
		Bind,
		NoSaveFound
	}
	
	private int _score = 0;
	public int Score
	{
		get { return _score; }
		set 
		{ 
			// Outside normal levels the assignment is dropped entirely, with no message and no
			// medal check.
			if (!GameManager.Instance.IsNormalLevel) {return;}
			
			_score = value; 
			Messenger<int>.Invoke("StatsPointsGiven", value);
			// Runs on every assignment, so the medal can rise while the score grows during the
			// level.
			checkMedals();
		}
	}

	private int _stars = 0;
	private int _hoops = 0;
	private int _kills = 0;
	
	private int _activeStars = 0;
	
	public int ActiveStars
	{
		get { return _activeStars; }
		set { _activeStars = value; }
	}
		
	public int Stars
	{
		get { return _stars; }
		set 
		{ 
			if (!GameManager.Instance.IsNormalLevel) {return;}
			
			_stars = value; 
			Messenger<int>.Invoke("StarsPointsGiven", value);
		}
	}
	public int Hoops
	{
		get { 
			Debug.Log("StatsManager get hoops = " + _hoops);
			return _hoops; 
		}
		set 
		{ 
			Debug.Log("StatsManager set hoops = " + _hoops);
			if (!GameManager.Instance.IsNormalLevel) {return;}
			
			_hoops = value; 
			Messenger<int>.Invoke("HoopsPointsGiven", value);
		}
	}
	
	private List<int> _hoopsCollectedIds;
	public void HoopCollectedId(int hId)
	{
		// Requires StartLevel to have created the list on a normal level; until then the list is
		// null.
		_hoopsCollectedIds.Add(hId);
	}

	private List<int> _starsCollectedIds;
	public void StarCollectedId(int sId)
	{
		_starsCollectedIds.Add(sId);
	}

	private int _starsInLevel = 0;
	public int StarsInLevel
	{
		get { return _starsInLevel; }
		set { _starsInLevel = value; }
	}
	
	private int _hoopsInLevel = 0;
	public int HoopsInLevel
	{
		get { return _hoopsInLevel; }
		set { _hoopsInLevel = value; }
	}
		
	// the number of remaining hoops allow the number previously collected on this level
	public int HoopsCollected
	{
		get 
		{ 
			// Adds the hoops taken this run to the count of ids recorded in the save. With 10
			// hoops in the level, _hoops at 4 and 3 saved ids, the result is (10 - 4) + 3 = 9. It
			// reads the save for the current level id, so the level list must be loaded.
			int levIndex = GameManager.Instance.LevelSettings.levelId - 1;
			SaveLevel svLev = GetSavedLevel(levIndex);
			int prevCol = svLev.HoopsCollectedIds.Count; 
			return ((_hoopsInLevel - _hoops) + prevCol);
		}
	}
	
	// similar lins as abvoe
	public int StarsCollected
	{
		get 
		{ 
			// Same shape as HoopsCollected, but it adds the saved star count rather than a count
			// of ids. With 5 stars in the level, _stars at 1 and 2 saved, the result is (5 - 1) +
			// 2 = 6.
			int levIndex = GameManager.Instance.LevelSettings.levelId - 1;
			SaveLevel svLev = GetSavedLevel(levIndex);
			int prevCol = svLev.Stars; 
			return ((_starsInLevel - _stars) + prevCol);
		}
	}
	
	public int Kills
	{
		get { return _kills; }
		set 
		{ 
			_kills = value;
			// This tests equality, so the trophy fires only on the assignment that lands exactly
			// on 100; an assignment that skips past 100 does not trigger it.
			if ( _kills == 100)
			{
				TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.HundredCreatures);	
			}
		}
	}
	
	private MedalType _medal = MedalType.None;
	public MedalType Medal
	{
		get { return _medal; }
		set { _medal = value; }
	}

	private bool _isBind = false;
	private int _saveSlot = 0;
	
	
	#endregion
	
	
	public int Zone
	{
		get { 
				// Before stats are loaded this reports zone 0, which matches the initial
				// progression save.
				if (!_haveLoadedStats) {
					return 0;
				}
			
				return _savedProgression.Zone; 
			}
	}
	

	private int _zoneBeingPlayed = 0;

	public int ZoneBeingPlayed {
		get
		{
			return _zoneBeingPlayed;
		}
		set
		{
			_zoneBeingPlayed = value;
		}
	}

	public int Level
	{
		get { 
				// Defaults to level 1 until stats are loaded, the same value a fresh progression
				// save holds.
				if (!_haveLoadedStats) {
					return 1;
				}
			
				return _savedProgression.Level; 
			}
	}
	
	public int TotalScore
	{
		get 
		{ 
			int totalScore = 0;
			
			// With no level data yet, this schedules a load through SetupStats and reports 0.
			// TotalTime and the medal totals follow the same pattern.
			if (_savedLevels == null)
			{
				SetupStats();
				return totalScore;
			}
			
			for (int i = 0; i < _savedLevels.Count; i++) 
			{
				totalScore += _savedLevels[i].Score;
			}
			return totalScore;
		}
	}
	
	public float TotalTime
	{
		get 
		{ 
			float totalTime = 0.0f;
			
			if (_savedLevels == null)
			{
				SetupStats();
				return totalTime;
			}
			
			for (int i = 0; i < _savedLevels.Count; i++) 
			{
				// Only speed levels contribute, so this is the sum of best times; unfinished speed
				// levels add their stored 0.
				if (_savedLevels[i].Type == LevelTypes.LevelKinds.Speed)
				{
					totalTime += _savedLevels[i].LevelTime;
				}
			}
			return totalTime;
		}
	}
	
	public int TotalBronzeMedals
	{
		get 
		{ 
			int totalMedals = 0;
			
			if (_savedLevels == null)
			{
				SetupStats();
				return totalMedals;
			}
			
			for (int i = 0; i < _savedLevels.Count; i++) 
			{
				if (_savedLevels[i].Medal == MedalType.Bronze) 
				{
					totalMedals++;
				}
			}
			return totalMedals;
		}
	}
	
	public int TotalSilverMedals
	{
		get 
		{ 
			int totalMedals = 0;

			if (_savedLevels == null)
			{
				SetupStats();
				return totalMedals;
			}
			
			for (int i = 0; i < _savedLevels.Count; i++) 
			{
				if (_savedLevels[i].Medal == MedalType.Silver) 
				{
					totalMedals++;
				}
			}
			return totalMedals;
		}
	}
	
	public int TotalGoldMedals
	{
		get 
		{ 
			int totalMedals = 0;
		
			if (_savedLevels == null)
			{
				SetupStats();
				return totalMedals;
			}
		
			for (int i = 0; i < _savedLevels.Count; i++) 
			{
				if (_savedLevels[i].Medal == MedalType.Gold)
				{
					totalMedals++;
				}
			}
			return totalMedals;
		}
	}
	
	
	#region Singleton

    /// <summary>
    /// The instance is assigned in Awake, so Instance is null until this component has awoken.
    /// </summary>
    private static StatsManager _instance;
    public static StatsManager Instance
    {
        get  {  return _instance ; }                
    }

	
	private List<SaveLevel> _savedLevels;
	public List<SaveLevel> SavedLevels
	{
		get { return _savedLevels; }
	}
	
	/// <summary>
	/// Takes a zero-based index, not a level id; callers pass levelId - 1. An index outside the
	/// list throws ArgumentOutOfRangeException.
	/// </summary>
	public SaveLevel GetSavedLevel(int levId)
	{
		return _savedLevels[levId];
	}
	
	private SaveProgression _savedProgression;
    private SaveSettings    _savedSettings;
	
	public float MusicLevel
	{
		get 
		{ 
			// Until LateUpdate marks the stats loaded, the default values are returned even if
			// _savedSettings is already set.
			if (!_haveLoadedStats) 
			{
                Debug.Log("NO LOADED STATS MUSIC LEVEL");
				return DEFAULT_MUSIC_LEVEL;
			}
			
			return _savedSettings.MusicVolume; 
		}
	}

	public float SfxLevel
	{
		get 
		{ 
			if (!_haveLoadedStats) 
			{
				return DEFAULT_SFX_LEVEL;
			}
			
			return _savedSettings.SfxVolume; 
		}
	}

    public bool PcMouseControl
    {
        get
        {
            if (!_haveLoadedStats)
            {
                return DEFAULT_PCMOUSECONTROL;
            }

            return _savedSettings.PcMouseControl;
        }
    }

	private bool _haveLoadedStats = false;
	
	public bool HaveLoadedStats
	{
		get { return _haveLoadedStats; }
	}

    public enum SetupState
    {
        None = 0,
        ReadyToSetup,
        SettingUp
    }

    public void SetSettings(float musicVol, float sfxVol, bool pcMouseControl)
    {
        // Needs _savedSettings to exist, which holds only after a load or the initial settings
        // save. Each call rewrites the whole settings blob.
        _savedSettings.MusicVolume = musicVol;
        _savedSettings.SfxVolume = sfxVol;
        _savedSettings.PcMouseControl = pcMouseControl;
        SerializeSettingsToXML(_savedSettings);
    }

	void Awake()
	{
		// Clearing the load flag and setup state here means stats load only after something calls
		// SetupStats.
		_instance = this;
		_haveLoadedStats = false;
		_setUpState = SetupState.None;
	}
	
	void Start() 
	{
		ShowFloppyFish(false);
	}
	
	#endregion
	
    SetupState _setUpState = SetupState.None;
    FirstLoadState _firstLoadState;
	
	public FirstLoadState CheckFirstLoadState
	{
		get { return _firstLoadState; }
		set { _firstLoadState = value; }
	}
	
	/// <summary>
	/// Only sets a flag; the reading happens in the next LateUpdate, so no data is available when
	/// this returns.
	/// </summary>
	public void SetupStats()
    {
		_firstLoadState = FirstLoadState.UnKnown;
		_setUpState = SetupState.ReadyToSetup;
    }

	public void LateUpdate()
	{
		// This block runs once per SetupStats call, because the state moves on to SettingUp at its
		// end.
		if (_setUpState == SetupState.ReadyToSetup) {
			
			bool progLoad = false;
			bool levLoad = false;
			bool settingsLoad = false;
			
			progLoad = PlayerPrefsProgLoad();
			levLoad = PlayerPrefsLevelLoad();
			settingsLoad = PlayerPrefsSettingsLoad();
			
			// A missing blob, or DebugResetAll, replaces that part with defaults and writes it
			// back, so later loads find it.
			if (!progLoad || DebugResetAll) {
				Debug.Log("no progression data");
				SetUpInitialProgressionSave();
			}
			if (!levLoad || DebugResetAll)  {
				Debug.Log("no level data");
				SetUpInitialLevelsSave();
			}
			if (!settingsLoad || DebugResetAll)  {
				Debug.Log("no settings data");
				SetUpInitialSettingsSave();
			}

			// By operator precedence this reads as "all three were missing, or a reset is forced".
			// If any blob existed, the load counts as a repeat.
			if (!progLoad && !levLoad && !settingsLoad  || DebugResetAll) {
				_firstLoadState = FirstLoadState.FirstLoad;
			}
			else {
				_firstLoadState = FirstLoadState.RepeatLoad;
			}
			
			// Runs after the level list and progression exist, whether they were loaded or freshly
			// created.
			LevelCollectibles.CalcUnlocks();
			
			_setUpState = SetupState.SettingUp;

		}
		
		// Checked every frame during a speed level, so the medal drops as soon as the clock passes
		// a threshold.
		if (GameManager.Instance != null && GameManager.Instance.Playing && GameManager.Instance.IsSpeedLevel)
		{
			checkSpeedMedals();
		}
		
		// Becomes true at most once, when all three saves are in memory. DebugUnlockAll then
		// overwrites the progression with everything unlocked.
		if (_haveLoadedStats == false && _savedSettings != null &&  _savedProgression != null && _savedLevels != null)
		{
			Debug.Log("HAVE LOADED STATS");
			_haveLoadedStats = true;
			
			if (DebugUnlockAll)
			{
				SetUpUnlockedProgressionSave();
			}
		} 
		
	}

	public bool HasCompletedGame()
	{
		bool retVal = false;
		
		// The game counts as complete once the last level is unlocked and its saved score is
		// non-zero.
		if (Level == TOTAL_LEVELS)
		{
			if (_savedLevels[TOTAL_LEVELS - 1].Score != 0)
			{
				retVal = true;
			}
		}
	
		return retVal;
	}
	
	public bool DebugUnlockAll;
	public bool DebugResetAll;
	
	public void CheckTrickyTrophies()
	{
		bool hasAllGolds = true;
		int hasAllItems = 0;
		
		int[] zoneHoops =  LevelCollectibles.Zone1Hoops;
		int[] zoneStars = LevelCollectibles.Zone1Stars;
		
		int numOfCompletedLevels = 0;
		
		// Relies on _savedLevels being in level order, as SetUpInitialLevelsSave builds it. Zone 0
		// has no case below and uses the arrays set before the loop.
		for (int i = 0; i < _savedLevels.Count; i++) 
		{
			if (_savedLevels[i].Type != LevelTypes.LevelKinds.Disaster && _savedLevels[i].Medal != MedalType.Gold)
			{
				hasAllGolds = false;
			}
		
			// For LevelId 19, zoneId = 18 / 8 = 2 and levelInZone = 18 - 16 = 2, which is the
			// third entry of the zone 3 arrays.
			int zoneId = (_savedLevels[i].LevelId - 1) / ZONE_LEVELS;
			int levelInZone = ((_savedLevels[i].LevelId - 1) - (zoneId * ZONE_LEVELS));
			
			switch (zoneId)
			{
				case 1:
					zoneHoops =  LevelCollectibles.Zone2Hoops;
					zoneStars = LevelCollectibles.Zone2Stars;
					break;
				case 2:
					zoneHoops =  LevelCollectibles.Zone3Hoops;
					zoneStars = LevelCollectibles.Zone3Stars;
					break;
				case 3:
					zoneHoops =  LevelCollectibles.Zone4Hoops;
					zoneStars = LevelCollectibles.Zone4Stars;
					break;
			}
			// Only normal levels count toward the all-items trophy, and only when both hoops and
			// stars equal the zone's listed amounts.
			if (_savedLevels[i].Type == LevelTypes.LevelKinds.Normal)
			{
				if (_savedLevels[i].Hoops == zoneHoops[levelInZone] && _savedLevels[i].Stars == zoneStars[levelInZone])
				{
					hasAllItems++;
				}
			}
			
			// A speed level counts as done once it has a recorded time, and a normal level once it
			// has any score or stars. Other kinds are not counted here.
			switch (_savedLevels[i].Type)
			{
				case LevelTypes.LevelKinds.Speed:
					if (_savedLevels[i].LevelTime != 0.0f)
					{
						numOfCompletedLevels ++;
					}
					break;
				
				case LevelTypes.LevelKinds.Normal:
					if (_savedLevels[i].Score != 0  || _savedLevels[i].Stars != 0 )
					{
						numOfCompletedLevels ++;
					}
					break;
				default:
					break;
			}
		}
		
		numOfCompletedLevels += ZONES;		// don't save disaster level to dbase so add in by hand
		
		if (numOfCompletedLevels == _savedLevels.Count)
		{
			TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.LevelsComplete);
		}
		
		if (hasAllGolds)
		{
			TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.AllGolds);
		}
		
		// The target is (4 - 1) * (8 - 1) = 21 fully collected normal levels.
		if (hasAllItems == (ZONES - 1) * (ZONE_LEVELS - 1))
		{
			TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.AllItemsInGame);
		}
	}
	
	#region level processing
	
	
	public void StartLevel()
	{
		// Only score and kills are cleared here; the hoop and star counters keep whatever was last
		// assigned.
		_score = 0;
		_kills = 0;
		
		if (GameManager.Instance.IsNormalLevel)
		{
			_hoopsCollectedIds = new List<int>();
			_starsCollectedIds = new List<int>();
		}
		
		// Speed levels start at Gold and lose tiers as time passes. Other levels start with no
		// medal and earn tiers by score.
		if (GameManager.Instance.IsSpeedLevel)
		{
			_medal = MedalType.Gold;
		}
		else
		{
			_medal = MedalType.None;
		}
	}
	
	// for normal levels
	private void checkMedals()
	{
		// Moves up at most one tier per call and uses strict greater-than. A score that leaps past
		// the gold threshold from None yields Bronze now, Silver on the next Score assignment and
		// Gold on the one after. Each change is broadcast as StatsMedalGiven.
		switch (_medal)
		{
			case MedalType.None:
				if (_score > GameManager.Instance.bronzeThreshold)
				{
					_medal = MedalType.Bronze;
					Messenger<MedalType>.Invoke("StatsMedalGiven", _medal);
				}
				break;
			
			case MedalType.Bronze:
				if (_score > GameManager.Instance.silverThreshold)
				{
					_medal = MedalType.Silver;
					Messenger<MedalType>.Invoke("StatsMedalGiven", _medal);
				}
				break;
			
			case MedalType.Silver:
				if (_score > GameManager.Instance.goldThreshold)
				{
					_medal = MedalType.Gold;
					Messenger<MedalType>.Invoke("StatsMedalGiven", _medal);
				}
				break;
			default:
				break;
		}
		
	}
	
	// for speed levels
	private void checkSpeedMedals()
	{
		// Drops at most one tier per frame once GameTime exceeds the current tier's threshold.
		// With a gold threshold of 30, a time of 30.5 turns Gold into Silver, and later frames can
		// lower it further. None is final.
		float gameTime = GameManager.Instance.GameTime;
		
		switch (_medal)
		{
			
			case MedalType.Gold:
				if (gameTime > GameManager.Instance.goldThreshold)
				{
					_medal = MedalType.Silver;
					Messenger<MedalType>.Invoke("StatsMedalGiven", _medal);
				}
				break;
			
			case MedalType.Silver:
				if (gameTime > GameManager.Instance.silverThreshold)
				{
					_medal = MedalType.Bronze;
					Messenger<MedalType>.Invoke("StatsMedalGiven", _medal);
				}
				break;
			
			case MedalType.Bronze:
				if (gameTime > GameManager.Instance.bronzeThreshold)
				{
					_medal = MedalType.None;
					Messenger<MedalType>.Invoke("StatsMedalGiven", _medal);
				}
				break;
			default:
				break;
		}
		
	}
	
	
	
	#endregion
	
	#region user data
	
	/// <summary>
	/// When run as a coroutine, this rebuilds the level list after a one-second delay.
	/// </summary>
	IEnumerator DelaySetUpInitialLevelsSave()
	{
		yield return new WaitForSeconds(1.0f);
		SetUpInitialLevelsSave();
	}
		
	void SetUpInitialProgressionSave()
	{
		// A fresh save starts in zone 0 with only level 1 unlocked.
		_savedProgression = new SaveProgression();
		_savedProgression.Zone = 0;
		_savedProgression.Level = 1;
		
		SerializeProgressionToXML(_savedProgression);
	}
	
	void SetUpUnlockedProgressionSave()
	{
		_savedProgression = new SaveProgression();
		// Unlocks the final zone and level id 32, which is the furthest the progression can reach.
		_savedProgression.Zone = ZONES - 1;
		_savedProgression.Level = TOTAL_LEVELS;
		
		SerializeProgressionToXML(_savedProgression);
	}
	
	void SetUpInitialSettingsSave()
	{
        Debug.Log("SetUpInitialSettingsSave");

		_savedSettings = new SaveSettings();
		_savedSettings.MusicVolume = DEFAULT_MUSIC_LEVEL;
		_savedSettings.SfxVolume = DEFAULT_SFX_LEVEL;
        _savedSettings.PcMouseControl = DEFAULT_PCMOUSECONTROL;
		
		SerializeSettingsToXML(_savedSettings);
	}
	
	// break down the level objects to save form
	void SetUpInitialLevelsSave()
	{
		// Builds 32 blank records, eight per zone, numbered 1 to 32, with each level's kind taken
		// from that zone's layout array; each layout therefore needs at least eight entries. The
		// list becomes the in-memory copy and is written straight to PlayerPrefs.
		List<SaveLevel> saveLevels = new List<SaveLevel>();

		LevelTypes.LevelKinds[] zoneLayout;
		
		SaveLevel sLevel;
		
		int curLevel = 1;
		
		for (int i = 0; i < ZONES; i++) 
		{
			switch (i)
			{
				case 0:
					zoneLayout = LevelTypes.Zone1;
					break;
				
				case 1:
					zoneLayout = LevelTypes.Zone2;
					break;
				
				case 2:
					zoneLayout = LevelTypes.Zone3;
					break;
					
				case 3:
					zoneLayout = LevelTypes.Zone4;
					break;
				
				default:
					zoneLayout = LevelTypes.Zone4;
					break;
			}
			
			for (int levT = 0; levT < ZONE_LEVELS; levT++) 
			{
				sLevel = new SaveLevel();
				
				sLevel.LevelId = curLevel;
				sLevel.Type = zoneLayout[levT];
				sLevel.Score = 0;
				sLevel.LevelTime = 0.0f;
				sLevel.Percentage = 0;
				sLevel.Hoops = 0;
				sLevel.Stars = 0;
				sLevel.Medal = MedalType.None;
				sLevel.HoopsCollectedIds = new List<int>();
				
				saveLevels.Add(sLevel);
				curLevel++;
			}
			
		}
		
		_savedLevels = saveLevels;
		SerializeLevelsToXML(saveLevels);
	}
	
	public void SaveZoneUnlock(int zoneId)
	{
		// SaveLevelUnlock writes the progression, and it is written again below. Level + 1 is
		// based on the currently unlocked level, so finishing zone one at level 8 opens level 9.
		_savedProgression.Zone = zoneId;
		
		SaveLevelUnlock(Level + 1);
		
		SerializeProgressionToXML(_savedProgression);
	}
	
	public void SaveLevelUnlock(int levelId)
	{
		// Overwrites the stored level without comparing it, so passing a lower id relocks levels.
		_savedProgression.Level = levelId;
		
		SerializeProgressionToXML(_savedProgression);
	}
	
	// will record level statistics and return status if new score is higher than existing
	
	public bool LevelCompleteSave(int levelId)
	{
		// isNew is true for a disaster level, a higher normal score or a faster speed time. Hoop
		// and star gains on a normal level are saved but do not set it.
		bool isNew = false;
		
		int levelIndex = levelId - 1;
		
		GameManager.LevelType levType = GameManager.Instance.LevelSettings.levelType;
		
		if (levType == GameManager.LevelType.Disaster)
		{
			// Disaster completion is recorded unconditionally as 100 percent with no medal.
			_savedLevels[levelIndex].Medal = MedalType.None;
			_savedLevels[levelIndex].Percentage = 100;
			SerializeLevelsToXML(_savedLevels);
			isNew = true;
		}
		else if (levType == GameManager.LevelType.Normal)
		{
			bool levelWasBeatenSomeHow = false;
			if (Score > _savedLevels[levelIndex].Score)
			{
				_savedLevels[levelIndex].Score = Score;
				_savedLevels[levelIndex].Percentage = 100;
				_savedLevels[levelIndex].Medal = Medal;
				isNew = true;
				levelWasBeatenSomeHow = true;
			}
			// When more hoops are collected, the saved ids are appended to this run's list and
			// that list replaces the saved one. The list must therefore have been created by
			// StartLevel.
			if (HoopsCollected > _savedLevels[levelIndex].Hoops)
			{
				_savedLevels[levelIndex].Hoops = HoopsCollected;
				
				SaveLevel sLevel = GetSavedLevel(levelIndex);
				List<int> ids = sLevel.HoopsCollectedIds;
				
				// write out the existig array ids
				foreach (int id in ids) 
				{
					_hoopsCollectedIds.Add(id);
				}
				
				_savedLevels[levelIndex].HoopsCollectedIds = _hoopsCollectedIds;
				levelWasBeatenSomeHow = true;
			}
			if (StarsCollected> _savedLevels[levelIndex].Stars)
			{
				_savedLevels[levelIndex].Stars = StarsCollected;
				levelWasBeatenSomeHow = true;
			}
			
			// The write happens once, after all three comparisons, and only if at least one value
			// improved.
			if (levelWasBeatenSomeHow)
			{
				SerializeLevelsToXML(_savedLevels);
			}
		}
		else if (levType == GameManager.LevelType.Speed)
		{
			// A saved time of 0 means the level was never finished, so any first time is stored.
			// Times are kept to two decimals: 12.3456 becomes round(1234.56) / 100 = 12.35.
			if (GameManager.Instance.GameTime < _savedLevels[levelIndex].LevelTime || _savedLevels[levelIndex].LevelTime == 0.0f)
			{
				_savedLevels[levelIndex].LevelTime = Mathf.Round(GameManager.Instance.GameTime * 100) / 100;
				_savedLevels[levelIndex].Medal = Medal;
				_savedLevels[levelIndex].Percentage = 100;
				isNew = true;
				SerializeLevelsToXML(_savedLevels);
			}	
		}
		
		// Opens the next level only if it is not already unlocked and the finished level is not
		// the last of a zone (8, 16, 24 or 32). Moving into a new zone goes through SaveZoneUnlock
		// instead.
		if (levelId + 1  > _savedProgression.Level)
		{
			switch (levelId)
			{
				case ZONE_LEVELS:				// Do not open a level after the end of a zone
				case ZONE_LEVELS * 2:			
				case ZONE_LEVELS * 3:			
				case ZONE_LEVELS * 4:			
					break;
				default:
						SaveLevelUnlock(levelId + 1);
					break;
			}
		}
		
		return isNew;
	}
	
	public void SerializeLevelsToXML(List<SaveLevel> svLevels)
	{
		// Serializes the whole list to an XML string and hands it to PlayerPrefs; the progression
		// and settings methods below follow the same steps.
		XmlSerializer serializer = new XmlSerializer(typeof(List<SaveLevel>));
	
		StringBuilder sb = new StringBuilder(string.Empty);
		
		StringWriter writer = new StringWriter(sb);
	
		serializer.Serialize(writer, svLevels);
		
		PlayerPrefsLevelSave(writer);
		
		writer.Close();
		
	}
	
	public void SerializeProgressionToXML(SaveProgression svProgression)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SaveProgression));
	
		StringBuilder sb = new StringBuilder(string.Empty);
		
		StringWriter writer = new StringWriter(sb);
	
		serializer.Serialize(writer, svProgression);
		
		PlayerPrefsProgSave(writer);
		
		writer.Close();
		
	}
	
	public void SerializeSettingsToXML(SaveSettings svSettings)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
	
		StringBuilder sb = new StringBuilder(string.Empty);
		
		StringWriter writer = new StringWriter(sb);
	
		serializer.Serialize(writer, svSettings);
		
		PlayerPrefsSettingsSave(writer);
		
		writer.Close();
		
	}
	
	private void PlayerPrefsSettingsSave(StringWriter sWriter)
	{
		PlayerPrefs.SetString(SETTINGS_SAVE, sWriter.ToString());
		// PlayerPrefs.Save writes the preferences to disk immediately instead of waiting for the
		// application to quit.
		PlayerPrefs.Save();
	}

	private void PlayerPrefsLevelSave(StringWriter sWriter)
	{
		PlayerPrefs.SetString(LEVEL_SAVE, sWriter.ToString());
		PlayerPrefs.Save();
	}
	private void PlayerPrefsProgSave(StringWriter sWriter)
	{
		PlayerPrefs.SetString(PROGRESSION_SAVE, sWriter.ToString());
		PlayerPrefs.Save();
	}
	
	private bool PlayerPrefsProgLoad()
	{
		// "empty" is the not-found default, so a missing key returns false and leaves
		// _savedProgression unchanged. Malformed XML makes XmlSerializer throw
		// InvalidOperationException, which propagates out of LateUpdate.
		string cText = PlayerPrefs.GetString(PROGRESSION_SAVE, "empty");

		if (cText == "empty")
		{
			return false;
		}			
		 
		_savedProgression = DeserializeProgressionFromXML(cText);			// this will update the saved progression variable
		
		return true;
	}
	
	private bool PlayerPrefsLevelLoad() 
	{
		string cText = PlayerPrefs.GetString(LEVEL_SAVE, "empty");
		
		if (cText == "empty")
		{
			return false;
		}		
		
		_savedLevels = DeserializeLevelsFromXML(cText);
		
		return true;
	}
	
	private bool PlayerPrefsSettingsLoad() 
	{
		string cText = PlayerPrefs.GetString(SETTINGS_SAVE, "empty");
		
		if (cText == "empty")
		{
			return false;
		}
		
		_savedSettings = DeserializeSettingsFromXML(cText);
		
        Debug.Log("savedsettings musicvol = " + _savedSettings.MusicVolume);
		
		return true;
	}
	
	public List<SaveLevel> DeserializeLevelsFromXML(string levelString)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(List<SaveLevel>));
		StringReader reader = new StringReader(levelString);
		// Unlike the other two deserializers, this also assigns the result to _savedLevels, so
		// calling it replaces the in-memory records.
		_savedLevels = (List<SaveLevel>)serializer.Deserialize(reader);
		reader.Close();
		
		return _savedLevels;
	}
	
	public SaveProgression DeserializeProgressionFromXML(string progString)
	{
		
		XmlSerializer serializer = new XmlSerializer(typeof(SaveProgression));
		StringReader reader = new StringReader(progString);
		SaveProgression progression = (SaveProgression)serializer.Deserialize(reader);
		reader.Close();
		
		return progression;
	}
	
	
	public SaveSettings DeserializeSettingsFromXML(string settingsString)
	{
		
		XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
		StringReader reader = new StringReader(settingsString);
		SaveSettings settings = (SaveSettings)serializer.Deserialize(reader);
		reader.Close();
		
		return settings;
	}
	
	/// <summary>
	/// These are the PlayerPrefs keys for the three blobs; renaming one leaves existing saves
	/// unread.
	/// </summary>
	private const string PROGRESSION_SAVE = "ProgressionSave";
	private const string LEVEL_SAVE = "LevelSave";
	private const string SETTINGS_SAVE = "SettingsSave";

	#endregion
	
	
	// use this function alone to turn on and off the floppy fish.
	
	public void ShowFloppyFish(bool shouldShow)
	{
		// On the scene named "Intro" a request to show is ignored, while hiding always goes
		// through.
		if (Application.loadedLevelName == "Intro" && shouldShow)						// don't show FF on intro screen
		{
			return;
		}
		
		TextureTickerUI tUI = FloppyFish.GetComponent<TextureTickerUI>();
		tUI.enabled = shouldShow;
		
		if (shouldShow)
		{
			// Resetting clears the ticker's last frame, so the current frame is applied again and
			// a stopped animation resumes.
			tUI.ResetTicker();
		}
		// The legacy GameObject active flag shows or hides the whole object.
		FloppyFish.active = shouldShow;	
	}
	
	#region utility functions
	
	public T NumToEnum<T>(int number)
	{
		// Converts without checking that the value is defined: NumToEnum<MedalType>(3) gives Gold,
		// while 7 yields an unnamed MedalType value.
		return (T) Enum.ToObject(typeof (T), number);
	}
	
	#endregion

}
