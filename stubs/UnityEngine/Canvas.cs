// Stand-in for Unity's uGUI Canvas and RenderMode: holds the render mode the scripts set; nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1
	}

	public sealed class Canvas : Behaviour
	{
		private RenderMode _renderMode = RenderMode.ScreenSpaceOverlay;

		public RenderMode renderMode
		{
			get { return _renderMode; }
			set { _renderMode = value; }
		}
	}
}
