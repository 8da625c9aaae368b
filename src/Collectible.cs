/*
 * Pickup that can spin, with the spin start staggered by CollId. On trigger with a CollectPlayer
 * of the same CollectibleType, it adjusts the game camera for hoops, broadcasts CollectibleHit and
 * kills its owning Actor. The Actor is looked up on this object or the nearest ancestor in Awake.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/Target")]
public class Collectible : MonoBehaviour
{
	public enum CollectType
	{
		Star,
		Hoop,
		Chest,
		Max
	}
	
	public CollectType CollectibleType;
	public int HealthBoost;
	public CameraHint HoopCamHint;
	
	public bool ShouldRotate;
	public float RotationSpeed = 100f;
	public float RandomRotation;
	
    protected Actor _actor;
    public Actor Actor
    {
        get { return _actor; }
    }
	
	private int _collId;
	public int CollId
	{
		get { return _collId; }
		set { _collId = value; }
	}
	
	private int _groupId;
	public int GroupId
	{
		get { return _groupId; }
		set { _groupId = value; }
	}
	
	private float _startTime;
	private bool _isCollected;
	public bool IsCollected
	{
		get { return _isCollected; }
		set { _isCollected = value; }
	}
	
    protected virtual void Awake()
    {
		_actor = GetComponent<Actor>();
		if (!_actor)
		{
			for (Transform parent = transform.parent; (!_actor) && parent; parent = parent.parent)
			{
				_actor = parent.GetComponent<Actor>();
			}
		}
	}
	
	public void Start()
	{
		// Staggers the spin start by 0.1 s per CollId. For example, CollId 5 begins rotating half
		// a second after Start.
		_startTime = FTCore.Instance.Time + (_collId * 0.1f);
		
		if (RandomRotation != 0)
		{
			// Applies one random yaw offset within plus or minus RandomRotation degrees; a value
			// of zero skips it.
			float angle = Random.Range(-RandomRotation, RandomRotation);
			transform.Rotate(0f, angle, 0f);
		}
	}
	
	public void Update()
	{
		if (ShouldRotate)
		{
			if (FTCore.Instance.Time > _startTime)
			{
				transform.Rotate(0.0f, RotationSpeed * Time.deltaTime, 0.0f);
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		CollectPlayer collectPlayer = other.GetComponent<CollectPlayer>();
		
		if (collectPlayer && collectPlayer.CollectibleType == CollectibleType)
		{
			// A hoop with a hint either restores saved camera values or resets the player camera,
			// chosen by the hint's RestoreNotResetCam.
			if (CollectibleType == CollectType.Hoop && HoopCamHint != null)
			{				
				if (HoopCamHint.RestoreNotResetCam)
				{
					GameManager.Instance.GameCamera.RestoreCamValues();
				}
				else
				{
					GameManager.Instance.GameCamera.ResetPlayerCamera();
				}
			}
			
			Messenger<Collectible>.Invoke("CollectibleHit", this);
			// Actor is dereferenced here, so a collectible needs an Actor on itself or on a
			// parent.
			Actor.OnDeath(null);
		}
	}
}
