/*
 * Connects the game to leaderboards and achievements through Unity's Social API with Google Play
 * Games active. Awake builds the board ids and activates Play Games, and InitSocial starts
 * sign-in, whose callback sets UserAuthed. UploadLevelScore maps a level id to its board, reports
 * the score, and remembers the level type that LeaderboardScoreUploaded uses for a follow-up total
 * upload. Rank results go back to whichever of LevelComplete or HighScoresManager asked last.
 */
using GooglePlayGames;
using ManagedSteam.CallbackStructures;
using ManagedSteam.SteamTypes;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Persists across scene loads and holds the mobile leaderboard ids, one for each non-disaster level,
/// looked up from the level id passed to UploadLevelScore.
/// </summary>
public class MobileLeaderBoard : MonoBehaviour
{
	/// <summary>
	/// Public, but Awake replaces whatever is assigned here with the 28 ids built in
	/// MakeLeaderBoardNames; UploadLevelScore indexes it.
	/// </summary>
	public string[] levelLeaderBoardNames;
	private HighScoresManager _highScoresManager;
	private LevelComplete _levelComplete;
	private int _scoreToUpload;
	private GameManager.LevelType _uploadLevelType;
	
	void MakeLeaderBoardNames()
	{
		// One board for each of the 28 non-disaster levels, in level order.
		levelLeaderBoardNames = new string[28];
		levelLeaderBoardNames[0] = "CgkIsbGK56wGEAIQAA";
		levelLeaderBoardNames[1] = "CgkIsbGK56wGEAIQEA";
		levelLeaderBoardNames[2] = "CgkIsbGK56wGEAIQEQ";
		levelLeaderBoardNames[3] = "CgkIsbGK56wGEAIQEg";
		levelLeaderBoardNames[4] = "CgkIsbGK56wGEAIQEw";
		levelLeaderBoardNames[5] = "CgkIsbGK56wGEAIQFA";
		levelLeaderBoardNames[6] = "CgkIsbGK56wGEAIQFQ";
		levelLeaderBoardNames[7] = "CgkIsbGK56wGEAIQFg";
		levelLeaderBoardNames[8] = "CgkIsbGK56wGEAIQFw";
		levelLeaderBoardNames[9] = "CgkIsbGK56wGEAIQGA";
		levelLeaderBoardNames[10] = "CgkIsbGK56wGEAIQGQ";
		levelLeaderBoardNames[11] = "CgkIsbGK56wGEAIQGg";
		levelLeaderBoardNames[12] = "CgkIsbGK56wGEAIQGw";
		levelLeaderBoardNames[13] = "CgkIsbGK56wGEAIQHA";
		levelLeaderBoardNames[14] = "CgkIsbGK56wGEAIQHQ";
		levelLeaderBoardNames[15] = "CgkIsbGK56wGEAIQHg";
		levelLeaderBoardNames[16] = "CgkIsbGK56wGEAIQHw";
		levelLeaderBoardNames[17] = "CgkIsbGK56wGEAIQIA";
		levelLeaderBoardNames[18] = "CgkIsbGK56wGEAIQIQ";
		levelLeaderBoardNames[19] = "CgkIsbGK56wGEAIQIg";
		levelLeaderBoardNames[20] = "CgkIsbGK56wGEAIQIw";
		levelLeaderBoardNames[21] = "CgkIsbGK56wGEAIQJA";
		levelLeaderBoardNames[22] = "CgkIsbGK56wGEAIQJQ";
		levelLeaderBoardNames[23] = "CgkIsbGK56wGEAIQJg";
		levelLeaderBoardNames[24] = "CgkIsbGK56wGEAIQJw";
		levelLeaderBoardNames[25] = "CgkIsbGK56wGEAIQKA";
		levelLeaderBoardNames[26] = "CgkIsbGK56wGEAIQKQ";
		levelLeaderBoardNames[27] = "CgkIsbGK56wGEAIQKg";
		// Activating Play Games makes it Social.Active, so the Social calls in this class go
		// through it; this runs in Awake, before InitSocial can authenticate.
		PlayGamesPlatform.Activate();
		
	}	
	
    void Awake() 
	{
		Debug.Log("MOBILE LEADERBOARD HELLO");
        DontDestroyOnLoad(gameObject);
		_levelComplete = null;
		_highScoresManager = null;
		MakeLeaderBoardNames();
    }
	
	/// <summary>
	/// False until ProcessAuthentication reports success, and set back to false by a failed
	/// attempt; read through UserAuthed.
	/// </summary>
	bool _userAuthed;
	
	public void InitSocial()
	{
		Debug.Log("MOBILE LEADERBOARD HELLO: InitSocial!");
		TryLogin();
	}
	
	void TryLogin() {
		Debug.Log("MOBILE LEADERBOARD HELLO: auth login try!");
		PlayGamesPlatform.Instance.Authenticate(ProcessAuthentication);
	}

	/// This function gets called when Authenticate completes
	/// Note that if the operation is successful, Social.localUser will contain data from the server. 
	void ProcessAuthentication (bool success) {
		
		Debug.Log("MOBILE LEADERBOARD HELLO : success = "+success);
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
			Debug.Log(Social.Active.ToString() + " :: user = " + Social.localUser);
			// The loaded achievements are only counted in the log by ProcessLoadedAchievements.
			Social.LoadAchievements (ProcessLoadedAchievements);
			_userAuthed = true;
		}
		else {
			Debug.Log ("Failed to authenticate");
			_userAuthed = false;
		}
	}

	/// This function gets called when the LoadAchievement call completes
	void ProcessLoadedAchievements (IAchievement[] achievements) {
		if (achievements.Length == 0)
			Debug.Log ("Error: no achievements found");
		else
			Debug.Log ("Got " + achievements.Length + " achievements");
	}
	
	public bool UserAuthed { get { return _userAuthed; } }

	public void ShowLeaderboard() 
	{
		Social.ShowLeaderboardUI();
		
	}
	
	void LeaderBoardFoundUploadResult(LeaderboardFindResult result, bool isFound)
	{
		Debug.Log("leaderboard for upload found = "+result.LeaderboardFound);
		int[] test = new int[1];
	}
	void LeaderBoardScoresDownloaded(LeaderboardScoresDownloaded scoresDownloaded, bool isFound)
	{
		LeaderboardEntry[] entryArray = new LeaderboardEntry[scoresDownloaded.EntryCount];
		int[] details = new int[scoresDownloaded.EntryCount];
	}
	void LeaderBoardScoreUserDownloaded(LeaderboardScoresDownloaded scoresDownloaded, bool isFound)
	{
		string rank = "-";
		// The rank goes to whichever caller asked most recently: UploadLevelScore sets
		// _levelComplete and clears _highScoresManager, and GetLeaderboardEntries does the
		// reverse.
		if (_levelComplete != null)
		{
			if (rank != "-")
				_levelComplete.showPlayerRank(rank.ToString());
		}
		else if (_highScoresManager != null)
		{
			_highScoresManager.showPlayerRank(rank);
		}
	}

	#region STEAM
	void LeaderboardScoreUploaded(LeaderboardScoreUploaded isUploaded, bool ioFailure)
	{
		Debug.Log("scores uploaded = "+isUploaded.Success+" : "+ioFailure);
		// A speed level at or past level 30 also reports TotalTime scaled by 100, e.g. 123.456
		// becomes 12345.6 and is sent as 12345 after the cast in UploadScore; a normal level
		// reports the running total score.
		if (_uploadLevelType == GameManager.LevelType.Speed && StatsManager.Instance.Level >= 30)
		{
			UploadScore("speeds", StatsManager.Instance.TotalTime * 100);
		}
		else if (_uploadLevelType == GameManager.LevelType.Normal)
		{
			UploadScore("score", StatsManager.Instance.TotalScore);
		}
		
		// Reset so the follow-up total upload happens once per UploadLevelScore.
		_uploadLevelType = GameManager.LevelType.None;
	}
	#endregion
	
	public void GetLeaderboardEntries(string boardName, HighScoresManager scoresManager = null)
	{
     	_highScoresManager = scoresManager;
		// Clearing _levelComplete sends any later rank result to the scores manager, which may be
		// null here.
		_levelComplete = null;
		ILeaderboard leaderboard = Social.CreateLeaderboard();
		leaderboard.id = boardName;
		// LoadScores is asynchronous; this callback runs once the scores arrive and only logs each
		// entry.
		leaderboard.LoadScores((bool result) => {
			Debug.Log("Received " + leaderboard.scores.Length + " scores");
			foreach (IScore entry in leaderboard.scores)
			{
				Debug.Log(entry);
			}
		});
    } 
	
    public void UploadScore(string boardName, float score)
	{
		Debug.Log("Reporting score " + score + " on leaderboard " + boardName);
		// The cast truncates toward zero, so 1234.9 is reported as 1234; the outcome is only
		// logged.
		Social.ReportScore((long)score, boardName, (bool success) => {
			Debug.Log(success ? "Reported score successfully" : "Failed to report score");
		});
		_scoreToUpload = (int)score;
	}
	
	public void UploadLevelScore(int levelId, float score, LevelComplete levelComplete)
	{
		_levelComplete = levelComplete;
		_highScoresManager = null;
		// levelId counts all 32 levels from 0, with a disaster at the fifth place of each zone
		// (4, 12, 20, 28) and no board for it, so each disaster before it shifts the board down one.
		string boardName = levelLeaderBoardNames[levelId - (levelId + 3) / 8];
		UploadScore(boardName, score);
		// LeaderboardScoreUploaded reads this to choose a follow-up total-score upload and then
		// resets it to None.
		_uploadLevelType = GameManager.Instance.LevelSettings.levelType;
	}
}
