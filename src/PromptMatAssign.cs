/*
 * Swaps the action and back prompt textures when controller presence changes: index 0 when a
 * controller is present, index 1 when none is.
 */
using UnityEngine;

public class PromptMatAssign : MonoBehaviour
{
	public Material ActionMaterial;
	public Material BackMaterial;

	public Texture2D[] GoTextures;
	public Texture2D[] BackTextures;


	/// <summary>
	/// Starts false, so a controller present on the first Update switches the textures to index 0.
	/// Without one, nothing is assigned until the state changes.
	/// </summary>
	private bool haveController = false;
	
	void Update ()
	{
		if (InputManager.Instance.haveController () != haveController ) 
		{
			if (InputManager.Instance.haveController ()) 
			{
				// These are shared Material assets, so every object using them shows the new
				// textures.
				ActionMaterial.mainTexture = GoTextures [0];
				BackMaterial.mainTexture = BackTextures [0];
			} 
			else 
			{
				ActionMaterial.mainTexture = GoTextures [1];
				BackMaterial.mainTexture = BackTextures [1];
			}
		
			haveController = InputManager.Instance.haveController ();
		}		
	}
}
