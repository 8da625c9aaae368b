/*
 * Spawns a score board when an entity is destroyed in a Normal level and parents it under
 * GameManager's ScoreBoards object.
 */
using UnityEngine;

public class ScoreBoardsListener : MonoBehaviour
{
	void OnEnable()
	{
		Messenger<Attack, Target>.AddListener("EntityDestroyed", OnEntityDestroyed);
	}
	
	void OnDisable()
	{
		Messenger<Attack, Target>.RemoveListener("EntityDestroyed", OnEntityDestroyed);
	}
		
	void OnEntityDestroyed(Attack attack, Target target)
	{		
		if(GameManager.Instance.levelType != GameManager.LevelType.Normal)
			return;
				
		if(target==null)
			return;
		
		ScoreBoardMessage boards = target.GetComponent<ScoreBoardMessage>();
		StatsMessage destroyedEnemyStats = target.GetComponent<StatsMessage>();
	
		// Both a StatsMessage and a ScoreBoardMessage with a destroy prefab are needed. The board
		// is created at this listener's position, and InitialiseScoreBoard is then given the
		// target's position.
		if(destroyedEnemyStats != null && boards != null && boards.destroy != null)
		{
			ScoreBoard sb = Instantiate(boards.destroy, transform.position, Quaternion.identity) as ScoreBoard;
			sb.InitialiseScoreBoard(target.transform.position, boards.overrideDestroyGraphic);
			sb.transform.parent = GameManager.Instance.ScoreBoards.transform;
		}		
	}
}
