/*
 * Spawns one collectible at this object's position, choosing the collected or uncollected prefab,
 * and replaces any instance it spawned before.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/CollectibleSingle")]

public class CollectibleSingle : MonoBehaviour
{

    public GameObject CollectibleObj;
	public GameObject CollectibleObjCollected;
    public Collectible.CollectType Type;
	public int CollectibleId;
    private GameObject _collectible;

	public void InitCollectible(bool isCollected)
	{
		//Clear collectibles
		DeleteCollectible();

		if(isCollected)
		{
        _collectible = Instantiate(CollectibleObjCollected, transform.position, transform.localRotation) as GameObject;
		}
		else
		{
        _collectible = Instantiate(CollectibleObj, transform.position, transform.localRotation) as GameObject;
		}
        _collectible.transform.parent = transform;
		_collectible.name = "Collectible_" + Type.ToString();
        // The group id comes from CollectibleId, and IsCollected is set to agree with the prefab
        // chosen.
        _collectible.GetComponent<Collectible>().GroupId = CollectibleId;
		_collectible.GetComponent<Collectible>().IsCollected = isCollected;
    }

	public void DeleteCollectible()
	{
		if(_collectible != null)
		{
			Destroy(_collectible);
		}
	
	}

}
