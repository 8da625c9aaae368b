/*
 * On wake, tints the first renderer found on this object or its children with color, unless the
 * color is left fully clear.
 */
using UnityEngine;

public class CustomMaterial : MonoBehaviour
{
	public Material material;
    public Color color;

    void Awake()
    {
        if (color != Color.clear)
        {
            var childRenderer = GetComponentInChildren<Renderer>();
            childRenderer.material.SetColor("_Color", color);
        }
    }
}
