// Stand-in for the Standard Assets MotionBlur camera image effect: holds blurAmount, draws nothing.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount;
}
