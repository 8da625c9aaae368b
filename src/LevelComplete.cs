/*
 * Drives the level-complete results screen. OnScreenActivated runs once: it highlights the menu
 * buttons, fills the score, collectible and medal fields, saves the result and uploads it to the
 * mobile leaderboard. It then plays a sound, awards trophies and starts the panel's show
 * transition, whose delegate is the only place that turns panel input on. SaveStats also arms
 * timed flags that Update turns into the high-score and zone-unlock banners shortly afterwards.
 * Continue and Restart taps disable input, store the GameManager state to switch to, and pop the
 * screen.
 */
using UnityEngine;
using System;

public class LevelComplete : MonoBehaviour 
{
    //-----------------------------------------------

    public UnityEngine.UI.Text			scoreFieldLabel;
	public UnityEngine.UI.Text			scoreField;
    
    public UnityEngine.UI.Text			starsField;
    public UnityEngine.UI.Text			hoopsField;
    
    public UnityEngine.UI.Text			highScoreMsgField;
    public UnityEngine.UI.Text			zoneUnlockMsgField;
    
	public UnityEngine.UI.Image			medalSprite;
    
    public GameObject		starsObject;
    public GameObject		hoopsObject;
    public GameObject		collectiblesBg;
    
    public GameObject		highScoreBackground;
    public GameObject		zoneUnlockBackground;
    
    public GameObject		zoneUnlockPadlock;
    
    public GameObject		perfectStarsBackground;
    public GameObject		perfectHoopsBackground;
    
    public UnityEngine.UI.Text			perfectStarsMsgField;
    public UnityEngine.UI.Text			perfectHoopsMsgField;
    
    public Sprite			bronzeMedal;
	public Sprite			silverMedal;
	public Sprite			goldMedal;
    
	public StandardButton[]	MenuButtons;
    
    public AudioClip		LogoSound;
    public AudioClip[]		HighScoreSounds;
    public AudioClip[]		ZoneUnlockSounds;
    
    public GameObject		globalPostIt;
    public UnityEngine.UI.Text			globalFieldLabel;
    public UnityEngine.UI.Text			globalField;
    
    //-----------------------------------------------
	private enum MenuItem : int
	{
		Continue = 0,
		Restart,

		Max
	}
    //-----------------------------------------------
    
    private int  SelectedItem
    {
        get { return _selectedItem ; }
        
        // Values outside the MenuButtons range, including -1, are ignored and leave both indices
        // untouched. A valid value moves the old index into _lastSelectedItem and refreshes the
        // cursor; going from 0 to 1 deselects button 0 and selects button 1.
        set
        {
            if(value >= 0 && value < MenuButtons.Length)
            {
                _lastSelectedItem = _selectedItem;
                _selectedItem = value;

                RefreshCursor( );
            }
        }
    }
    
    //-----------------------------------------------
    
    bool		 _hasBeenActivated		= false;
    
    /// <summary>
    /// Absolute FTCore times after which Update shows the pending banner; they only matter while
    /// the matching flag is set.
    /// </summary>
    float		 _showHighScoreDelay	= 0;
    float		 lastAxisV				= 0;
    float		 lastAxisVPad			= 0;
    
    FTAudioManager	 _audioManager;
    
    int          _lastSelectedItem  	= 0;
    int          _selectedItem      	= 0;
    
    bool		 showInstructions	= true;
    
    InputManager _inputManager;
    UIPanel _panel;
    
    /// <summary>
    /// Set by ContinueTap or RestartTap and applied to GameManager.State by ExitScreen.
    /// </summary>
    GameManager.States _exitState;
    
    bool		 _isHighScore		= false;
    
    bool		 _haveUnlockedZone = false;
    float		 _showZoneUnlockDelay = 0f;
    
    private MobileLeaderBoard _mobileLeaderboard = null;
    
    //-----------------------------------------------
    
    void Awake()
    {
        _inputManager = FTCore.Instance.InputManager;
        // Both lookups need objects tagged AudioManager and MobileManager, carrying those
        // components, in the scene; input stays off until the show transition reports back.
        _audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<FTAudioManager>();
        
        _panel = GetComponent<UIPanel>();
        _panel.controlIsEnabled = false;

		_mobileLeaderboard = GameObject.FindGameObjectWithTag("MobileManager").GetComponent<MobileLeaderBoard>();
    }
    
    public void ContinueTap()
    {
		Debug.Log("continue tap");
        // Panel input is turned off before the pop begins; RestartTap does the same with
        // RequestRestart.
        _exitState = GameManager.States.NextLevel;
        
        _panel.controlIsEnabled = false;
        ExitScreen();
    }
    
    public void RestartTap()
    {
		Debug.Log("restart tap");
        _exitState = GameManager.States.RequestRestart;
        
        _panel.controlIsEnabled = false;
        ExitScreen();
    }
    
    void Update()
    {
        // One-shot timers: once FTCore time passes the threshold set in SaveStats, the banner is
        // shown and its flag is cleared. Activation at time 10 shows the zone unlock after 10.5
        // and the high score after 11.5.
        if(_isHighScore && FTCore.Instance.Time > _showHighScoreDelay)
        {
            ShowHighScoreAward();
            _isHighScore = false;
        }
        
        if(_haveUnlockedZone && FTCore.Instance.Time > _showZoneUnlockDelay)
        {
            ShowZoneUnlockMsg();
            
            _haveUnlockedZone = false;
        }
    }
    
    public void OnScreenActivated()
    {
        // Guard so repeated activation does not save, upload or award trophies twice.
        if(_hasBeenActivated)
            return;
        
        _panel.controlIsEnabled = false;
        _hasBeenActivated = true;
 
 		// Hidden until showPlayerRank supplies a rank.
 		globalPostIt.SetActive(false);
		
        CreateMenu();
        
        PopulateFields();
        
        SaveStats();
        
        
        float sfxLevel = StatsManager.Instance.SfxLevel;
		_audioManager.Play(LogoSound, Camera.main.transform.position, sfxLevel, 1f, false);
        
        
        StatsManager statsMan = StatsManager.Instance;
        
        statsMan.CheckTrickyTrophies();
        
        // Perfect banners appear when StatsManager reports Stars or Hoops as zero, and both at
        // zero also unlock AllItemsInLevel. Non-normal levels skip this whole block, including the
        // zone trophies.
        if(GameManager.Instance.IsNormalLevel)
        {
            if(statsMan.Stars == 0)
            {
                perfectStarsBackground.SetActive(true);
                perfectStarsMsgField.text = Locale.Text(Locale.L.PERFECT_SCORE);
            }
            
            if(statsMan.Hoops == 0)
            {
                perfectHoopsBackground.SetActive(true);
                perfectHoopsMsgField.text = Locale.Text(Locale.L.PERFECT_SCORE);
            }
            
            if(statsMan.Stars == 0 && statsMan.Hoops == 0)
                TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.AllItemsInLevel);
            
            // Zone Done trophies
            switch(GameManager.Instance.LevelSettings.levelId)
            {
                // Level ids 8, 16 and 24 each unlock one zone trophy; any other id unlocks none.
                case 8:
                    TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.AmericaDone);
                    break;
                
                case 16:
                    TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.AsiaDone);
                    break;
                
                case 24:
                    TrophyManager.Instance.TrophyUnlocked(TrophyManager.Trophies.AfricaDone);
                    break;
            }
        }
        
      

        // StartShowMenu is scheduled through Invoke rather than called inline, after every field
        // is filled.
        Invoke("StartShowMenu", 0f);
    }
    public void showPlayerRank(string playerPos)
    {
    	globalFieldLabel.text = Locale.Text(Locale.L.GLOBAL_RANK);
        // A playerPos of "12" displays as "#12".
        globalField.text		= "#" + playerPos;
       
        globalPostIt.SetActive(true);
    }
    
    void SaveStats()
    {
        StatsManager statsMan = StatsManager.Instance;

		GameManager.LevelType myLevelType = GameManager.Instance.LevelSettings.levelType;
        // Disaster levels upload nothing. Normal levels upload the score, and other types upload
        // the game time times 100, so 12.34 seconds becomes 1234. The leaderboard index is levelId
        // minus 1, so level 1 uses slot 0.
        if(myLevelType != GameManager.LevelType.Disaster)
        {
	        if(myLevelType == GameManager.LevelType.Normal)
	        	_mobileLeaderboard.UploadLevelScore(GameManager.Instance.LevelSettings.levelId-1, statsMan.Score, this);
	        else
	        	_mobileLeaderboard.UploadLevelScore(GameManager.Instance.LevelSettings.levelId-1, GameManager.Instance.GameTime * 100f, this);
        }
        
        
        // LevelCompleteSave reports whether this run set a new best; if it did, the award appears
        // 1.5 seconds later.
        _isHighScore = statsMan.LevelCompleteSave(GameManager.Instance.LevelSettings.levelId);
        
        if(_isHighScore)
            _showHighScoreDelay = FTCore.Instance.Time + 1.5f;
        
        
        // The unlock check runs only when the zone being played equals the furthest zone reached
        // and that zone is not 3. For Zone 1 it saves zone 2 and sets nextLevel to "3.0".
        if(statsMan.ZoneBeingPlayed == statsMan.Zone && statsMan.Zone != 3)
        {
            _haveUnlockedZone = StatsManager.Instance.HasUnlockedNextZone(statsMan.Zone);
            
            if(_haveUnlockedZone)
            {
                int nextZone = statsMan.Zone + 1;
                statsMan.SaveZoneUnlock(nextZone);
                
                switch( nextZone )
                {
                    case 1:
                        GameManager.Instance.LevelSettings.nextLevel = "2.0";
                        break;
                    case 2:
                        GameManager.Instance.LevelSettings.nextLevel = "3.0";
                        break;
                    case 3:
                        GameManager.Instance.LevelSettings.nextLevel = "4.0";
                        break;
                    case 4:
                        GameManager.Instance.LevelSettings.nextLevel = "End";
                        break;
                }
                
                _showZoneUnlockDelay = FTCore.Instance.Time + 0.5f;
            }
        }
    }
    
    void StartShowMenu()
    {
        // ShowMenuDelegate runs when this transition reports back, and that is where taps start
        // being accepted.
        _panel.AddTempTransitionDelegate( ShowMenuDelegate );
        _panel.StartTransition( UIPanelManager.SHOW_MODE.BringInForward );
    }
    
    void ShowMenuDelegate(UIPanelBase panel, EZTransition transition)
    {
        _panel.controlIsEnabled = true;

    }
    
    public void OnScreenDeactivated()
    {
    }
    
    void ExitScreen()
    {
        // GameManager state is assigned first, then the screen pop runs as a coroutine on this
        // component.
        GameManager.Instance.State = _exitState;
        StartCoroutine( FTScreenManager.Instance.Pop(false, true) );
    }
    
    bool IsNextZoneUnlocked()
    {
        return false;
    }
    
    void ShowHighScoreAward()
    {
        // Sound arrays are indexed by ZoneBeingPlayed, so HighScoreSounds and ZoneUnlockSounds
        // need an entry for every zone index in use; volume is 70% of the SFX level.
        int zoneIndex = StatsManager.Instance.ZoneBeingPlayed;
        float sfxLevel = 0.7f * StatsManager.Instance.SfxLevel;
        _audioManager.Play(HighScoreSounds[zoneIndex], Camera.main.transform.position, sfxLevel, 1f, false);
        
        highScoreBackground.SetActive(true);
        
        if(GameManager.Instance.IsSpeedLevel)
        {
            highScoreMsgField.text = Locale.Text(Locale.L.FAST_SCORE);
        }
        else
        {
            highScoreMsgField.text = Locale.Text(Locale.L.HIGH_SCORE);
        }
    }
    
    void ShowZoneUnlockMsg()
    {
        int zoneIndex = StatsManager.Instance.ZoneBeingPlayed;
        
        float sfxLevel = 0.7f * StatsManager.Instance.SfxLevel;
        _audioManager.Play(ZoneUnlockSounds[zoneIndex], Camera.main.transform.position, sfxLevel, 1f, false);
        
        zoneUnlockBackground.active = 
        zoneUnlockPadlock.active	= true;
        
        zoneUnlockMsgField.text = Locale.Text(Locale.L.ZONE_UNLOCKED_MSG);
    }
    
    void PopulateFields()
    {
        StatsManager statsMan = StatsManager.Instance;
        
        scoreFieldLabel.text 	= Locale.Text(Locale.L.RESULTS_SCORE);
        // All banners start hidden; Update and OnScreenActivated reveal them later.
        highScoreBackground.active = false;
        
        zoneUnlockBackground.active =
        zoneUnlockPadlock.active	= false;
        
        perfectStarsBackground.active = false;
       perfectHoopsBackground.active = false;
        
        // Speed levels hide the collectibles, move the score label and value down 100 units in
        // world space, and show the time to two decimals: 12.3456 rounds to 12.35 and reads
        // "12.35s". The CanvasComplete child and its two HUD children must exist.
        if(GameManager.Instance.IsSpeedLevel)
        {
            hoopsObject.SetActiveRecursively(false);
            starsObject.active        = false;
            collectiblesBg.active     = false;

            Vector3 pos = scoreFieldLabel.gameObject.transform.position;
            pos.y -= 100f;
            scoreFieldLabel.gameObject.transform.position = pos;

            pos = scoreField.gameObject.transform.position;
            pos.y -= 100f;
            scoreField.gameObject.transform.position = pos;
            
            scoreFieldLabel.text = Locale.Text(Locale.L.RESULTS_TIME);
            float time = Mathf.Round(GameManager.Instance.GameTime * 100f) / 100f;
            scoreField.text = time.ToString() + "s";

            Transform canvasTrans = transform.Find("CanvasComplete");
            canvasTrans.Find("HUD_Tyre").gameObject.SetActive(false);
            canvasTrans.Find("HUD_Diamond").gameObject.SetActive(false);
        }
        else
        {
            scoreField.text    	 	 = statsMan.Score.ToString();
            starsField.text     	 = statsMan.StarsCollected.ToString();
            hoopsField.text     	 = statsMan.HoopsCollected.ToString();
        }

        // Shown by default and hidden again for None or any unlisted medal; a gold medal also
        // unlocks the speed or the normal gold trophy.
        medalSprite.gameObject.SetActive(true);
        
        TrophyManager trophyMan = TrophyManager.Instance;
        
        GameManager gameMan = GameManager.Instance;
        switch(statsMan.Medal)
        {
            case StatsManager.MedalType.Bronze:
                medalSprite.sprite = bronzeMedal;
                break;
            
            case StatsManager.MedalType.Silver:
				medalSprite.sprite = silverMedal;
                break;
            
            case StatsManager.MedalType.Gold:
				medalSprite.sprite = goldMedal;
                
                if(gameMan.IsSpeedLevel)
                    trophyMan.TrophyUnlocked(TrophyManager.Trophies.SpeedGold);
                else
                    trophyMan.TrophyUnlocked(TrophyManager.Trophies.Gold);
                
                break;
            
            case StatsManager.MedalType.None:
            default:            
                medalSprite.gameObject.SetActive(false);
                break;
        }
    }
    
    //-----------------------------------------------
    
    void CreateMenu()
    {
        // -1 tells RefreshCursor there is no previous button. The setter rejects -1, so the next
        // line leaves _selectedItem as it was, and HighlightAllButtons then selects every button
        // at once rather than placing a single cursor.
        _lastSelectedItem = -1;
        
        SelectedItem = -1;
        
        Invoke("HighlightAllButtons", 0.0f);
    }
    
    void ResetItems()
    {
        SelectedItem = 0;
    }
    
    void HighlightAllButtons()
    {
        foreach(StandardButton button in MenuButtons)
        {
            button.Select();
        }
    }
    
    void HideMenu()
    {
        foreach(StandardButton button in MenuButtons)
        {
            button.gameObject.active = false;
        }
    }
    
    void RefreshCursor()
    {
        StandardButton button;
        
        // Deselects the old button only if it differs from the new one and is a real index, so
        // reselecting the same item just calls Select again.
        if(_selectedItem != _lastSelectedItem && _lastSelectedItem != -1)
        {
            button = MenuButtons[_lastSelectedItem];
            
            button.DeSelect();
        }
        if(_selectedItem != -1)
        {
            button = MenuButtons[_selectedItem];
            button.Select();
        }
    }
    
    //-----------------------------------------------
    
    public T NumToEnum<T>(int number) 
    {
        // Enum.ToObject does not check that the number is defined, so NumToEnum<MenuItem>(1)
        // yields Restart while 5 yields an unnamed value.
        return (T)System.Enum.ToObject(typeof(T), number);
    }
}
