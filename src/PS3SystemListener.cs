/*
 * Hides the SystemTip object and all its children as soon as the component wakes.
 */
using UnityEngine;

public class PS3SystemListener : MonoBehaviour
{
	public GameObject SystemTip;
	public SpriteText SystemTipText;

	protected const int MOVIE_HIDE_WARNING_CAM_DEPTH = 21;
	protected const int MOVIE_SHOW_WARNING_CAM_DEPTH = 0;

	void Awake()
	{
		SystemTip.SetActiveRecursively(false);
	}
}
