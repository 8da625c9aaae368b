/*
 * Spawns a randomly picked, rotated and scaled copy of a graphic, then uses iTween to pop it in
 * from zero scale and, unless permanent, fade and destroy it through FadeOut and Remove callbacks
 * sent to the SoundBoards object, as SoundBoardManager defines them. Start runs this at the
 * object's own position only when autoDisplay is set.
 */
using UnityEngine;
using System.Collections;

public class SoundBoard: MonoBehaviour{

    public int rotationRange=30;
    public GameObject[] soundBoardGraphics;
	public float delay;
	public bool easeOff;
	public bool autoDisplay;

	public float timeIn=0.2f;  
	public iTween.EaseType easeTypeBoardIn=iTween.EaseType.spring; 
	public float timeDisplay=0.3f;
	public float timeOut=0.2f;  
	public iTween.EaseType easeTypeBoardOut=iTween.EaseType.linear;

	public bool permanent;
	
	public bool followPlayer;
	private GameObject go_soundboard_graphic;
	
	
	public bool randomScale;
	public float randomScaleFactor=10;
	public bool randomZ;
	public float randomZFactor=4;

	public float extraScaleFactor=1.0f;
	
	// Use this for initialization
	void Start () {
	
		if(autoDisplay){
			 InitialiseSoundBoard(transform.position);
		}
	
	}
	
	/// <summary>
	/// A passed graphic is used as is; otherwise the int Range upper bound is exclusive, so every
	/// index into soundBoardGraphics is valid, but an empty array fails.
	/// </summary>
	public void InitialiseSoundBoard (Vector3 position, GameObject soundboard_graphic=null) {

		GameObject parent = GameManager.Instance.SoundBoards;
		if(!soundboard_graphic){
			soundboard_graphic = soundBoardGraphics[UnityEngine.Random.Range(0,soundBoardGraphics.Length)];
		}
		if(randomZ){
			float zrand = UnityEngine.Random.Range(0,randomZFactor);
			position.z-=zrand;
		}

		go_soundboard_graphic = Instantiate(soundboard_graphic);
		go_soundboard_graphic.transform.position=position;
		go_soundboard_graphic.transform.parent=parent.transform;
		// The int overload excludes the maximum, so rotationRange 30 gives -30 to 29 degrees.
		go_soundboard_graphic.transform.Rotate(0.0f,0.0f,UnityEngine.Random.Range(-rotationRange,rotationRange));
		
		Vector3 scale = go_soundboard_graphic.transform.localScale;
		// Example: prefab scale (1,1,1), this transform (2,2,2) and extraScaleFactor 1.5 give
		// (3,3,3); a random factor of 4 then gives (12,12,12).
		scale.Scale(transform.localScale*extraScaleFactor);
		if(randomScale){
			float rand = UnityEngine.Random.Range(0,randomScaleFactor);
		 	scale.Scale(new Vector3(rand,rand,rand));
		}
		go_soundboard_graphic.transform.localScale=scale;
		if(!easeOff){
				
			// Built first because the scale-in hands it to FadeOut; when permanent, neither tween
			// has callbacks and the graphic stays.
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
		
	}
}
