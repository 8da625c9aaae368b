/*
 * Keeps this object at the target's x plus offsetX each frame, leaving y and z alone, and plays
 * its TextureTicker once whenever the player leaves the water.
 */
using UnityEngine;

public class TrackRelativeTo : MonoBehaviour {
	
	public GameObject target;
	public float offsetX;
	
	private Transform _transform;
	private Transform _targetTransform;
	private TextureTicker _textureTicker;
	private bool _hasWinked;

	void Awake ()
	{
		_transform = transform;
		_hasWinked = false;
	}
	
	
	// Use this for initialization
	void Start ()
	{
		if (!target) {
			target = GameManager.Instance.Player.gameObject;	
		}

		_textureTicker = gameObject.GetComponent<TextureTicker> ();

		_targetTransform = target.transform;
	}
	
	// Function change position
	void Update ()
	{
		Vector3 pos = _transform.position;
		pos.x = _targetTransform.position.x + offsetX;
		
		_transform.position = pos;
		
		if (_textureTicker != null) {
			if (GameManager.Instance.Player.IsUnderwater == false) {
				if (!_hasWinked) {
					_textureTicker.PlayTicker ();
					_hasWinked = true;
				}
			} else {
				// Reset only while underwater, so the ticker plays again on the next surfacing.
				_hasWinked = false;
			}
		}
	}
}
