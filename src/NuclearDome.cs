using UnityEngine;

public class NuclearDome : MonoBehaviour
{
	//assigned in editor
	public NuclearStation ParentStation;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
