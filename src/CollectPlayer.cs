using UnityEngine;

/// <summary>
/// Attack subtype that Collectible matches by CollectibleType when they touch.
/// </summary>
public class CollectPlayer : Attack
{
	public Collectible.CollectType CollectibleType;
}
