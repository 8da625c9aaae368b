// Stand-in for Unity's uGUI CanvasScaler: holds the scale factor the scripts set.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		private float _scaleFactor = 1f;

		public float scaleFactor
		{
			get { return _scaleFactor; }
			set { _scaleFactor = value; }
		}
	}
}
