using UnityEngine;

public class NuclearStation : MonoBehaviour
{
	public GameObject Dome;
	
	public GameObject HitEffect;
	public float DomeBottom;
	public float explosionYOffset;
	public GameObject EmitterObject;
	public NuclearComplex nukeComplex;
	
	public bool isReactor;

	public int StationId;
	public AudioClip HitSound;
	public AudioClip ExplodeSound;
	public int hitsToDestroy = 3;
	private int _hits;

	public float DamageMagnitude = 25.0f;

	/// <summary>
	/// Each bomb spawns four sparks 1 unit apart, centred near the hit and shifted up 1.5 and back
	/// 1.8 per StationId. The station is destroyed when the hit count reaches hitsToDestroy.
	/// </summary>
	public void BombDome(GameObject mineFish)
	{
		Vector3 hit = mineFish.transform.position;
		Vector3 fx = hit;
		
		//wanted to still tie the fx into "station 1" position, but it's a bit sloppy
		fx.y += 1.5f * StationId;
		fx.z -= 1.8f * StationId;
		
		//set fx
		for (int i=0; i < 4; i++)
		{
			//wanted to still tie the fx into "station 1" position, but it's a bit sloppy
			fx.x = hit.x - 2f + (i * 1f);
			
			GameObject sparkFx = Instantiate(HitEffect, fx, Quaternion.identity) as GameObject;
			
			//parenting the fx to the station so it will turn off/destroy properly with the tank, else it gets splooky
			sparkFx.transform.parent = gameObject.transform;
		}
		
		GameManager.Instance.AudioManager.Play(HitSound, fx);
		
		_hits++;
		
		//only get front counter of dome
		if(_hits == hitsToDestroy)
		{
			SoundBoardMessageEnemy sbEnemy = GetComponent<SoundBoardMessageEnemy>();
			
			Vector3 explosionOffset = transform.position;
			explosionOffset.z += 3.0f;
			explosionOffset.y += explosionYOffset;
			
			sbEnemy.enemyExplosions.ShowExplosions(explosionOffset, sbEnemy.explosionObject, sbEnemy.enemyDeathCam);
			
			if (EmitterObject)
			{
				GameObject emitter = Object.Instantiate(EmitterObject);
				
				explosionOffset.z -= 3.0f;
				emitter.transform.position = explosionOffset;
				
				// Only a reactor station that also has an EmitterObject starts the end countdown.
				if(isReactor)
				{
					nukeComplex.StartEndCountdown();
				}
			}
			
			// Moves the complex to the next dome; StationId must be 1 to 3 for the state to
			// advance.
			switch(StationId)
			{
			case 1:
				nukeComplex.DomeDestructionState = NuclearComplex.DomeDestruction.Dome1;
				break;
			case 2:
				nukeComplex.DomeDestructionState = NuclearComplex.DomeDestruction.Dome2;
				break;
			case 3:
				nukeComplex.DomeDestructionState = NuclearComplex.DomeDestruction.Dome3;
				break;
			default:
				break;
			}
			
			//shakey shakey
			int shakes = StationId;
			float intensity = StationId * 0.2f;
			GameManager.Instance.GameCamera.ShakeCam(shakes, intensity);
			
			GameManager.Instance.AudioManager.Play(ExplodeSound, GameManager.Instance.GameCamera.transform.position);
			
			// Non-reactor stations schedule a respawn with the longer bomb delay so the explosion
			// can finish playing.
			if(!isReactor)
			{
				nukeComplex.StartTryAgainBombDelay();
			}
			
			Destroy(gameObject);
		}
		else //try again, try again!
		{
			SoundBoardMessageEnemy sbEnemy = GetComponent<SoundBoardMessageEnemy>();
			
			//trying to do shaky shakey
			sbEnemy.enemyDeathCam.startCam(transform);
			
			nukeComplex.StartTryAgainDelay();
		}
	}
}
