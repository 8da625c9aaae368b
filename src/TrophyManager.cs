/*
 * Reports achievements through Unity's Social API: TrophyUnlocked turns a Trophies value into an
 * id string, checks the loaded achievements for a completed match, and reports 100% progress when
 * none is found. Awake sets the static Instance and fills the id table, so it must run before any
 * unlock call.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class TrophyManager : MonoBehaviour
{
	private bool _trophiesSetup = false;

	public bool TrophiesSetup {
		get {
			return _trophiesSetup;
		}
	}

	public enum Trophies
	{
		Gold = 0,
		SpeedGold = 1,
		ReverseFinish = 2,
		ReverseFinishInAir = 3,
		BirdShoal = 4,
		HundredCreatures = 5,
		AllItemsInLevel = 6,
		AmericaDone = 7,
		AsiaDone = 8,
		AfricaDone = 9,
		ArcticDone = 10,
		LevelsComplete = 11,
		AllItemsInGame = 12,
		AllGolds = 13,
	}

	private string[] _trophyNames;

	private static TrophyManager _instance = null;

	public static TrophyManager Instance {
		get {
			return _instance;
		}
	}

	void Awake ()
	{		
		_instance = this;
		InitAchievements();
	}
    

    void InitAchievements()
    {
        // Indexed by the Trophies value, so entry order must follow the enum, one entry per value
        // 0 to 13.
        _trophyNames = new string[] { "ACHIEVEMENT_ID_00", "ACHIEVEMENT_ID_01", "VOID", "ACHIEVEMENT_ID_03", "ACHIEVEMENT_ID_04", "ACHIEVEMENT_ID_05", "ACHIEVEMENT_ID_06", "ACHIEVEMENT_ID_07", "ACHIEVEMENT_ID_08", "ACHIEVEMENT_ID_09", "ACHIEVEMENT_ID_10", "ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12", "ACHIEVEMENT_ID_13" };
    
    }

	public void TrophyUnlocked (Trophies trophyName)
	{
		Debug.Log ("TrophyUnlocked called for : " + trophyName);
		int id = (int)trophyName;

		bool alreadyDone = CheckIfAlreadyDoneAchievement(id);

		if (!alreadyDone)
		{
			UnlockMobileAchievement(id);
		}

	}

	private void UnlockMobileAchievement (int trophyId)
	{
		string target = _trophyNames [trophyId];

		// Progress 100 marks the achievement complete; the callback only logs whether the report
		// succeeded.
		Social.ReportProgress(target, 100.0f, TrophyUnlockCallback);
	}



	private void TrophyUnlockCallback(bool success)
	{
		Debug.Log("TrophyUnlocked : " + success);

	}	

	private bool CheckIfAlreadyDoneAchievement(int aId)
	{
		bool haveAchievement = false;

		Social.LoadAchievements(achievements => {
			if (achievements.Length > 0) {
				Debug.Log("Got " + achievements.Length + " achievement instances");

				foreach (IAchievement achievement in achievements)
				{
					// Only an entry with the same id that is also marked completed sets the flag;
					// other entries are ignored.
					if(achievement.id == _trophyNames[aId] && achievement.completed )
                    {
                        haveAchievement = true;
						Debug.Log("already have achievement id : " + aId);
                    }
				}

			}
			else {
				Debug.Log("No achievements returned");
			}
		}

		);
		return haveAchievement;
	}

    

}
