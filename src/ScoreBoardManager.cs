/*
 * Helpers that fade the graphic carried in a hashtable's oncompleteparams entry, and destroy a
 * given graphic.
 */
using UnityEngine;
using System.Collections;

public class ScoreBoardManager : MonoBehaviour
{
	public void FadeOut(Hashtable ht)
	{
		iTween.FadeTo(ht["oncompleteparams"] as GameObject, ht);
	}
	
	public void Remove(GameObject go_scoreboard_graphic)
	{
		Object.Destroy(go_scoreboard_graphic);
	}
}
