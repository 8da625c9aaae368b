using UnityEngine;

/// <summary>
/// Holds player sound clips assigned in the editor. The array fields hold several variants of one
/// sound, and the level scripts read the ambience clips from the player.
/// </summary>
public class PlayerAudio : MonoBehaviour
{
	public AudioClip Burp;
	
	public AudioClip[] NormalBite;
	public AudioClip[] LongBite;
	
	public AudioClip SplashIn;
	public AudioClip SplashOut;
	
	public AudioClip[] Turn;
	public AudioClip[] TurnInAir;
	
	public AudioClip Swim;
	public AudioClip SwimFast;

	public AudioClip Hit;
	
	public AudioClip AboveWaterAmbience;
	public AudioClip UnderWaterAmbience;
	
	public AudioClip Death;
	public AudioClip Wink;
	public AudioClip Hurt;
	public AudioClip SpecialMove;
}
