/*
 * Fills the path on the same GameObject with evenly spaced collectibles, some live and some
 * pre-collected, after clearing those already under it.
 */
using UnityEngine;

[AddComponentMenu("Galmevia/CollectiblePath")]
[RequireComponent(typeof(CRPath))]

public class CollectiblePath : MonoBehaviour
{

    public GameObject CollectibleObj;
	public GameObject CollectibleObjCollected;

    public Collectible.CollectType Type;

    public int NumberOfCollectibles = 10;

    private CRPath _path;

	/// <summary>
	/// Spreads NumberOfCollectibles evenly along the path by arc length. Only every
	/// activeStride-th item is active, up to ceil(activePcent*N), and only while the global
	/// active count stays under maxStars. The rest are spawned already collected.
	/// </summary>
	public void InitCollectibles(float activePcent, int maxStars)
	{
		StatsManager stats = StatsManager.Instance;
		//Fraction of the items
		float totalActive = activePcent * NumberOfCollectibles;
		// Example: activePcent 0.3 and 10 items give at most 3 active, ratio 3.33 and stride 3, so
		// items 3, 6 and 9 are the candidates.
		int totalCount = Mathf.CeilToInt(totalActive);
		float activeRatio = (float)NumberOfCollectibles / (float)totalCount;
		int activeStride =  Mathf.FloorToInt(activeRatio);


		//Clear collectibles
		deleteCollectibles();


        _path = GetComponent<CRPath>();

        float segmentLength = _path.pathLength / NumberOfCollectibles;
        int activeCounter = 0;
        // Positions step from the path start by pathLength / N, so with 10 items the last sits at
        // 90% of the length and none at the end.
        float pointMarker = 0;
        for (int i = 1; pointMarker < _path.pathLength && i <= NumberOfCollectibles; ++i)
        {
            float placementPercent = Mathf.Min(pointMarker / _path.pathLength, 1);
            GameObject newCollectible;
			if (((i % activeStride) == 0) && (activeCounter < totalCount) && (stats.ActiveStars < maxStars))
			{
				newCollectible = Instantiate(CollectibleObj, _path.GetPointD(placementPercent), Quaternion.identity) as GameObject;
				// ActiveStars lives on StatsManager, so items made active by earlier calls also
				// count toward maxStars.
				stats.ActiveStars++;
				activeCounter++;
			}
			else
			{
            	newCollectible = Instantiate(CollectibleObjCollected, _path.GetPointD(placementPercent), Quaternion.identity) as GameObject;
				newCollectible.GetComponent<Collectible>().IsCollected = true;
			}

            newCollectible.transform.parent = transform;
            newCollectible.name = "Collectible_" + i;
            // CollId is the 1-based position along this path, matching the name suffix.
            newCollectible.GetComponent<Collectible>().CollId = i;
            pointMarker += segmentLength;
        }
    }

	public void deleteCollectibles()
	{
		Collectible[] collectibles = GetComponentsInChildren<Collectible>();
		
		foreach (Collectible collectible in collectibles) {
			// Destroy is deferred to the end of the frame, so old children still exist while new
			// ones are created.
			Destroy(collectible.gameObject);	
		}
	
	}




}
