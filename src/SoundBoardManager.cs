/*
 * Receives iTween callbacks: FadeOut fades the graphic named in the hashtable, Remove destroys it.
 */
using UnityEngine;
using System.Collections;

public class SoundBoardManager: MonoBehaviour{

	public void FadeOut(Hashtable ht){
		iTween.FadeTo((ht["oncompleteparams"] as GameObject),ht);
	}
	
	public void Remove (GameObject go_soundboard_graphic) {
		Destroy(go_soundboard_graphic);
	}
}
