/*
 * Spins its object each frame by RotationAmount degrees per second about each axis.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public Vector3 RotationAmount = new Vector3(0,200,0);

	void Start ()
	{
	}

	void Update()
	{
		transform.Rotate(
			RotationAmount.x * Time.deltaTime,
			RotationAmount.y * Time.deltaTime,
			RotationAmount.z * Time.deltaTime);
	}
}
