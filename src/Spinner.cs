/*
 * Turns the object about its z axis by RotationSpeed degrees per second.
 */
using UnityEngine;




public class Spinner : MonoBehaviour {
	
	public float RotationSpeed = 10f;

	
	
	void Start () {
	
	}
	
	
	void Update () {
		transform.Rotate(Vector3.forward * Time.deltaTime * RotationSpeed);
	}
}
