/*
 * Spawns a copy of a given graphic at a position, turns it by a random angle and scales it by this
 * object's scale. iTween then pops it in from zero scale and, unless permanent, fades and destroys
 * it via FadeOut and Remove callbacks on the SoundBoards object. Last, the optional enemy death
 * camera is started on the new graphic's transform.
 */
using UnityEngine;
using System.Collections;

public class SoundBoardEnemy: MonoBehaviour{

    public int rotationRange=30;
	public float delay;
	public bool easeOff;

	public float timeIn=0.2f;  
	public iTween.EaseType easeTypeBoardIn=iTween.EaseType.spring; 
	public float timeDisplay=0.3f;
	public float timeOut=0.2f;  
	public iTween.EaseType easeTypeBoardOut=iTween.EaseType.linear;

	public bool permanent;
	
	public bool followPlayer;
	private GameObject go_soundboard_graphic;
	
	
	
	// Use this for initialization
	void Start () {
	
		 
	
	}
	
	public void ShowExplosions (Vector3 position, GameObject soundboard_graphic, CameraHintEnemyDeath enemyDeathCam) {

		GameObject parent = GameManager.Instance.SoundBoards;

		go_soundboard_graphic = Instantiate(soundboard_graphic);
		go_soundboard_graphic.transform.position=position;
		go_soundboard_graphic.transform.parent=parent.transform;
		// The int overload excludes the maximum, so the angle runs from -rotationRange to
		// rotationRange minus one.
		go_soundboard_graphic.transform.Rotate(0.0f,0.0f,UnityEngine.Random.Range(-rotationRange,rotationRange));
		
		Vector3 scale = go_soundboard_graphic.transform.localScale;
		scale.Scale(transform.localScale);
		go_soundboard_graphic.transform.localScale=scale;	
			
		if(!easeOff){
				
			// Built before ht2, which carries it as oncompleteparams; FadeOut then reads the
			// graphic back out of its own oncompleteparams entry.
			Hashtable ht = new Hashtable();
            if (!permanent)
            {
                ht.Add("time", timeOut);
                ht.Add("delay", timeDisplay);
                ht.Add("alpha", 0);
                ht.Add("oncompletetarget", parent);
                ht.Add("oncomplete", "Remove");
                ht.Add("oncompleteparams", go_soundboard_graphic);
                ht.Add("easetype", easeTypeBoardOut);
            }

            Hashtable ht2 = new Hashtable();
            ht2.Add("time", timeIn);
            ht2.Add("delay", delay);
            ht2.Add("scale", Vector3.zero);
            if (!permanent)
            {
                ht2.Add("oncompletetarget", parent);
                ht2.Add("oncomplete", "FadeOut");
                ht2.Add("oncompleteparams", ht);
            }
            ht2.Add("easetype", easeTypeBoardIn);
			
            iTween.ScaleFrom(go_soundboard_graphic,ht2);	
		}

		// Passing null skips the camera; the graphic is still spawned and tweened.
		if(enemyDeathCam!=null){
			enemyDeathCam.startCam(go_soundboard_graphic.transform);
		}
		
		
		
		
	}
}
