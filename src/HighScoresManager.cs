/*
 * Builds the high-score screen. The first LateUpdate calls PopulateScores, which fills the medal,
 * score and time totals from StatsManager and sets the state to Initialise. Update then advances
 * one state every zoneDelay seconds, first clearing the old rows and then creating each zone's row
 * objects. _scoresPos holds the highlight targets: the two total slots first, then one slot per
 * Normal or Speed row, which the highlight navigation methods step through with wraparound.
 * layoutHighScores and showPlayerRank fill the global leaderboard columns and mark the player's
 * row, but only while the menu is in ScoresInIn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class HighScoresManager : MonoBehaviour 
{
    public SpriteText totalBronze;
    public SpriteText totalSilver;

    public SpriteText totalGold;
    public SpriteText totalScore;
    public SpriteText totalTime;


    public SpriteText totalScoreLabel;
    public SpriteText totalTimeLabel;

    public SpriteText globalYouLabel;
    public SpriteText globalPosLabel;
    public SpriteText levelNameLabel;

    public GameObject scoreNormal;
    public GameObject scoreSpeed;
    public GameObject scoreDisaster;

    public GameObject zoneTitle;
    public GameObject totalsHolder;
    public GameObject highlight;
    public GameObject scoreGlobal;
    public GameObject globalBg;
    public GameObject globalPosition;

    public MainMenuManager menuManager;


	public List<string> globalBoards;
	public List<string> globalBoardNames;
	public List<string> globalSpeedBoards;

    public GameObject PleaseLogin;

    /// <summary>
    /// Each reveal step waits this long after the previous one, so clearing plus four zones takes
    /// about 0.5 s after PopulateScores, depending on frame timing.
    /// </summary>
    private float zoneDelay = .1f;
    
    private const int globalScoresTotal = 50;

    private float displayTime;
    private bool shouldShowScores;
    private bool _isShowing;

    /// <summary>
    /// Index 0 is total score, index 1 is total time, and the entries after those belong to level
    /// rows in creation order.
    /// </summary>
    private List<Vector3> _scoresPos;
    private int _scoreHighlight;
    private GameObject[] _globalScores;


    private bool _gettingSteamData = false;

    /// <summary>
    /// Update advances by adding 1 to the state, so the declaration order here is also the reveal
    /// order.
    /// </summary>
    public enum ScoreStates
    {
        Wait,
        Initialise,
        ShowZone1,
        ShowZone2,
        ShowZone3,
        ShowZone4
    }

    /// <summary>
    /// Starts as Wait, the first enum value, so Update does nothing until PopulateScores sets
    /// Initialise.
    /// </summary>
    private ScoreStates _scoreState;

    private GameObject _zone1Scores;
    private GameObject _zone2Scores;
    private GameObject _zone3Scores;
    private GameObject _zone4Scores;

    public bool GettingSteamData { get { return _gettingSteamData; } }
    private bool _isSpeedBoard = false;
    
    #region monobehaviour overrides 

    private void Awake()
    {
        _scoreHighlight = 0;
        // Stays empty until layoutHighScores replaces it with one entry per leaderboard row.
        _globalScores = new GameObject[0];
        globalPosition.SetActive(false);
        highlight.SetActive(false);
    }

    void Start()
    {
        // The two total slots are added once, each offset by (42, 16) from its text.
        // cleanUpLevelEntries keeps these two and drops the rest.
        if (_scoresPos == null)
        {
            Vector3 pos = new Vector3(42f, 16f, 0f);

            _scoresPos = new List<Vector3>();
            _scoresPos.Add(totalScore.transform.position + pos);
            _scoresPos.Add(totalTime.transform.position + pos);
        }
    }

    public void LateUpdate()
    {
        // _isShowing is never reset, so this refresh runs only once; a later refresh must call
        // PopulateScores directly.
        if (!_isShowing)
        {
            PopulateScores();
            _isShowing = true;
        }     
    }

    void Update()
    {
        // PopulateScores starts the reveal: Initialise clears the rows built before, then one
        // zone's rows are built every zoneDelay seconds, zone 1 first.
        if (_scoreState == ScoreStates.Wait || FTCore.Instance.Time < displayTime + zoneDelay)
        {
            return;
        }
        // The timer restarts from the current time, so after a slow frame the next step is still a
        // full zoneDelay away.
        displayTime = FTCore.Instance.Time;
        ScoreStates state = _scoreState;
        switch (state)
        {
            case ScoreStates.Initialise:
                // cleanUpLevelEntries sets _scoreState to Wait, but the line after the switch
                // overwrites it from the local copy, so the sequence still moves on to ShowZone1.
                cleanUpLevelEntries();
                break;
            case ScoreStates.ShowZone1:
                // The x offsets -330, -110, 110 and 330 place the four zone columns 220 units
                // apart around this object.
                _zone1Scores = createLevelEntriesForZone(0, -330, 0, 0);
                break;
            case ScoreStates.ShowZone2:
                _zone2Scores = createLevelEntriesForZone(1, -110, 0, 0);
                break;
            case ScoreStates.ShowZone3:
                _zone3Scores = createLevelEntriesForZone(2, 110, 0, 0);
                break;
            case ScoreStates.ShowZone4:
                _zone4Scores = createLevelEntriesForZone(3, 330, 0, 0);
                break;
        }
        // After ShowZone4 the machine returns to Wait; every other state moves to the next enum
        // value.
        _scoreState = state == ScoreStates.ShowZone4 ? ScoreStates.Wait : state + 1;
    }
    #endregion

    public void ShowNoUserAuthed(bool shouldShow)
    {
        PleaseLogin.SetActive(shouldShow);
    }

    public void PopulateScores()
    { 
        // get save data
        populateTotalFields();
		
        // run zone display / spin medals sequence

        _scoreState = ScoreStates.Initialise;
        displayTime = FTCore.Instance.Time;
    }

    private void populateTotalFields()
    {
        StatsManager theStatsManager = StatsManager.Instance;

        totalBronze.Text = theStatsManager.TotalBronzeMedals.ToString();
        totalSilver.Text = theStatsManager.TotalSilverMedals.ToString();
        totalGold.Text = theStatsManager.TotalGoldMedals.ToString();

        // "f2" keeps two decimals, so 83.456 is shown as "83.46s".
        totalTime.Text = theStatsManager.TotalTime.ToString("f2") + "s";
        totalScore.Text = theStatsManager.TotalScore.ToString();

        totalScoreLabel.Text = Locale.Text(Locale.L.TOTAL_SCORE);
        totalTimeLabel.Text = Locale.Text(Locale.L.TOTAL_TIME);

    }

    private GameObject createLevelEntriesForZone(int zoneId, int posX, int posY, int posRot)
    {
        // The container is created even for a zone with no rows, so the caller always gets an
        // object it can store and later destroy.
        GameObject zoneContainer = new GameObject("zoneHolder_" + zoneId);
        zoneContainer.transform.parent = this.transform;

        // vary by replacements per type
        List<SaveLevel> savedLevels = StatsManager.Instance.SavedLevels;

        int posXBase = 0;
        int posYBase = 10;
        int levelCounter = 1;

        Vector3 zoneOrigin = base.gameObject.transform.position + new Vector3(posX, posY, 0f);

        // Each zone covers eight level indices; for example, zone 2 covers 16 to 23.
        int zoneBase = zoneId * 8;
        int zoneTotal = zoneBase + 8;

        // StatsManager.Level caps how many levels are listed. With Level 10, zone 0 shows indices
        // 0 to 7, zone 1 shows 8 and 9, and zones 2 and 3 return empty containers.
        if (StatsManager.Instance.Level <= zoneBase)
        {
            return zoneContainer;
        }

        if (StatsManager.Instance.Level < zoneTotal)
        {
            zoneTotal = StatsManager.Instance.Level;
        }

        Vector3 titlePos = new Vector3();

        switch(zoneId)
        {
            case 0:
                titlePos =  zoneOrigin + new Vector3(posXBase, posYBase, 0f);
                addZoneTitle(zoneId, Locale.Text(Locale.L.ZONE_1), titlePos, zoneContainer);
                // The title takes 33 units above the first row, and each row after that moves down
                // a further 25.
                posYBase -= 33;
                break;
            case 1:
                titlePos = zoneOrigin + new Vector3(posXBase, posYBase, 0f);
                addZoneTitle(zoneId, Locale.Text(Locale.L.ZONE_2), titlePos, zoneContainer);
                posYBase -= 33;
                break;
            case 2:
                titlePos = zoneOrigin + new Vector3(posXBase, posYBase, 0f);
                addZoneTitle(zoneId, Locale.Text(Locale.L.ZONE_3), titlePos, zoneContainer);
                posYBase -= 33;
                break;
            case 3:
                titlePos = zoneOrigin + new Vector3(posXBase, posYBase, 0f);
                addZoneTitle(zoneId, Locale.Text(Locale.L.ZONE_4), titlePos, zoneContainer);
                posYBase -= 33;
                break;
        }

        Vector3 scorePos;

		// The offset from a row's position to its highlight target differs per zone column.
		Vector3 scorePosOffset = Vector3.one;
		
		switch(zoneId)
		{
		case 0:
			scorePosOffset = new Vector3(100f, -210f, 0f);
			break;
		case 1:
			scorePosOffset = new Vector3(106f, -185f, 0f);
			break;
		case 2:
			scorePosOffset = new Vector3(124f, -210f, 0f);
			break;
		case 3:
			scorePosOffset = new Vector3(125f, -185f, 0f);
			break;
		}

        for (int levelInd = zoneBase; levelInd < zoneTotal; levelInd++)
        {
            // savedLevels must hold at least zoneTotal entries, or this index throws.
            switch (savedLevels[levelInd].Type)
            {
                case LevelTypes.LevelKinds.Normal:
				GameObject levelNormal = Instantiate(scoreNormal);
                levelNormal.transform.position = zoneOrigin + new Vector3(posXBase, posYBase, -2f);

                levelNormal.transform.parent = zoneContainer.transform;
                levelNormal.name = levelInd + ". Normal";
                LevelScoreNormal normalFields = levelNormal.GetComponent<LevelScoreNormal>();
                normalFields.populateLevelFields(levelCounter, savedLevels[levelInd].Medal, savedLevels[levelInd].Score, savedLevels[levelInd].Percentage);

					// Each row's target is nudged right by 2.5 units per row number, so the third
					// row gets an extra 7.5.
					scorePos = levelNormal.transform.position + scorePosOffset + new Vector3(levelCounter * 2.5f, 0f, 0f);

				_scoresPos.Add(scorePos);
                    break;

                case LevelTypes.LevelKinds.Speed:
					GameObject levelSpeed = Instantiate(scoreSpeed);
                levelSpeed.transform.position = zoneOrigin + new Vector3(posXBase, posYBase, -2f);

                levelSpeed.transform.parent = zoneContainer.transform;
                levelSpeed.name = levelInd + ". Speed";
                LevelScoreSpeed speedFields = levelSpeed.GetComponent<LevelScoreSpeed>();
                speedFields.populateLevelFields(levelCounter, savedLevels[levelInd].Medal, savedLevels[levelInd].LevelTime);

					scorePos = levelSpeed.transform.position + scorePosOffset + new Vector3(levelCounter * 2.5f, 0f, 0f);

				_scoresPos.Add(scorePos);
				break;

                // Disaster rows add no entry to _scoresPos, so the highlight skips them.
                case LevelTypes.LevelKinds.Disaster:
					GameObject levelDisaster = Instantiate(scoreDisaster);
                levelDisaster.transform.position = zoneOrigin + new Vector3(posXBase, posYBase, -2f);

                levelDisaster.transform.parent = zoneContainer.transform;
                levelDisaster.name = levelInd + ". Disaster";
                LevelScoreDisaster disasterFields = levelDisaster.GetComponent<LevelScoreDisaster>();

                // The disaster message depends only on the zone, not on the level.
                string sillyMsg = string.Empty;

                switch (zoneId)
                {
                    case 0:
					sillyMsg = Locale.Text(Locale.L.ZONE_1_DISASTER_MSG);
					break;
					case 1:
					sillyMsg = Locale.Text(Locale.L.ZONE_2_DISASTER_MSG);
					break;case 2:
					sillyMsg = Locale.Text(Locale.L.ZONE_3_DISASTER_MSG);
					break;case 3:
					sillyMsg = Locale.Text(Locale.L.ZONE_4_DISASTER_MSG);
					break;
				}

                disasterFields.populateLevelFields(levelCounter, sillyMsg);                
				
				break;
						}

            // The number shown restarts at 1 in each zone, while the object names use the global
            // level index.
            levelCounter++;
            posYBase -= 25;
        }


        // All the calls shown pass 0 for rotation, so the containers stay upright.
        zoneContainer.transform.eulerAngles = new Vector3(0f, 0f, posRot);
        return zoneContainer;
    }

    private void addZoneTitle(int zoneId, string titleString, Vector3 titlePos, GameObject titleParent)
    {
        GameObject zoneTitleGo = Instantiate(zoneTitle);
        zoneTitleGo.transform.position = titlePos;
        zoneTitleGo.transform.parent = titleParent.transform;
        zoneTitleGo.name = "ZoneTitle";

        HighScoreZoneTitle zoneTitleFields = zoneTitleGo.GetComponent<HighScoreZoneTitle>();
        zoneTitleFields.populateTitleField(titleString);
        zoneTitleFields.setMaterialId(zoneId);
    }


    public void cleanUpLevelEntries()
    {
        // disable scoring on scrolling (incase they scroll while in progress
        _scoreState = ScoreStates.Wait;

        Destroy(_zone1Scores);
        Destroy(_zone2Scores);
        Destroy(_zone3Scores);
        Destroy(_zone4Scores);
        // The rows' highlight slots go with them; the two total slots stay.
        _scoresPos.RemoveRange(2, _scoresPos.Count - 2);
    }

    private void showGlobalBits()
    {
        Debug.Log("show global bits");
        globalPosition.SetActive(true);
    }

    private void hideGlobalBg()
    {

    }
    
    public void showPlayerRank(string playerPos)
    {
        // Leaderboard results that arrive after the menu has left ScoresInIn are ignored, and the
        // flag below stays as it was.
        if (menuManager.MenuState != MainMenuManager.MenuStates.ScoresInIn)
        {
            return;
        }

        globalYouLabel.Text = Locale.Text(Locale.L.GLOBAL_YOU);
        // "-" means the player has no rank, so no row is marked.
        globalPosLabel.Text = "#" + playerPos;

        if (playerPos != "-")
        {
            // playerPos is a 1-based rank; "7" marks _globalScores[6]. That row must already exist
            // from layoutHighScores, and int.Parse throws on any other non-numeric text.
            int playerInd = int.Parse(playerPos) - 1;
            Debug.Log("playerInd = " + playerInd);
            _globalScores[playerInd].GetComponent<LevelScoreGlobal>().isPlayerScore();
        }

        _gettingSteamData = false;
    }

    public void layoutHighScores(Dictionary<string, int> resultsDictionary)
    {
        if (menuManager.MenuState != MainMenuManager.MenuStates.ScoresInIn)
        {
            return;
        }

        // Rows run downward from y -428 in steps of 20, filling the left column at x -2505 and
        // then the right column at x -2180.
        float xposLeft = -2505f;
        float xposRight = -2180f;

        float xPos = xposLeft;
        float yPos = -428f;

        float zRot = .5f;
        float yStep = -20f;

        _globalScores = new GameObject[resultsDictionary.Count];

        Vector3 gPos;
        
        int rowInd = 0;
        int labelCount = 0;
        int maxOnColumnCount = 25;

        // Each row's rank number is its position in the dictionary's enumeration.
        foreach (KeyValuePair<string, int> pair in resultsDictionary)
        {
            if (labelCount == maxOnColumnCount)
            {
                xPos = xposRight;
                labelCount = 0;

                // The 26th entry starts the right column, and the tilt changes from 0.5 to -1.5
                // degrees.
                zRot *= -3f;
            }

            gPos = new Vector3(xPos, yPos + (yStep * labelCount), -1f);

            _globalScores[rowInd] = (GameObject)Instantiate(scoreGlobal, gPos, Quaternion.identity);

            _globalScores[rowInd].transform.localEulerAngles = new Vector3(0f, 0f, zRot);


            LevelScoreGlobal globalFields = _globalScores[rowInd].GetComponent<LevelScoreGlobal>();
            string scoreData = pair.Value.ToString();

            if (_isSpeedBoard)
            {
                // Speed boards hold hundredths of a second, so 1234 is shown as "12.34s".
                scoreData = (pair.Value / 100f) + "s";
            }

            // Names are upper-cased here; LevelScoreGlobal shortens any that are too long.
            globalFields.populateLevelFields(rowInd + 1, pair.Key.ToString().ToUpper(), scoreData);
            labelCount++;
            rowInd++;
				
        }

    }

    public void nextScore()
    {
        _scoreHighlight++;

        // Below level 30 the total-time slot (index 1) is skipped, so moving forward from 0 lands
        // on 2.
        if (StatsManager.Instance.Level < 30 && _scoreHighlight == 1)
        {
            _scoreHighlight++;
        }

        highlightScore();
    }

    public void prevScore()
    {
        _scoreHighlight--;

        if (StatsManager.Instance.Level < 30 && _scoreHighlight == 1)
        {
            _scoreHighlight--;
        }

        highlightScore();
    }

    public void jumpContinents(int moveDir)
    {
        // Each move jumps seven slots; wrapping at the list ends is done in highlightScore.
        _scoreHighlight += moveDir * 7;

        Debug.Log("_scoreHighlight = " + _scoreHighlight);

        // Landing between -5 and -1 clamps to 0, and anything lower jumps to 23. For example,
        // moving back from 0 gives -7, which becomes 23.
        if (_scoreHighlight < 0 && _scoreHighlight >= -5)
        {
            _scoreHighlight = 0;
        }
        if (_scoreHighlight < -5)
        {
            _scoreHighlight = 23;
        }

        // Moving forward from 0 gives 7, which falls between 3 and 8 and becomes 2.
        if (moveDir == 1 && _scoreHighlight > 2 && _scoreHighlight < 9)
        {
            _scoreHighlight = 2;
        }

        highlightScore();
    }

    public void highlightScore()
    {
        if (!highlight.activeSelf)
        {
            highlight.SetActive(true);
        }
        
        // cycle back round
        if (_scoreHighlight >= _scoresPos.Count)
        {
            _scoreHighlight = 0;
        }
        else if (_scoreHighlight < 0)
        {
            _scoreHighlight = _scoresPos.Count - 1;
        }

        highlight.transform.position = _scoresPos[_scoreHighlight];

        // scale for stats/ my score
        if (_scoreHighlight <= 1)
        {
            highlight.transform.localScale = new Vector3(.6f, 1f, 1f);
        }
        else
        {
            highlight.transform.localScale = Vector3.one;
        }

    }

    public void hideHighlight()
    {
        highlight.SetActive(false);
    }
}
