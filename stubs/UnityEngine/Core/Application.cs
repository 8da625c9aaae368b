// Stand-in for Unity's Application and UnityEngine.SceneManagement: scenes are the ones the host registered by name.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName
		{
			get { return Engine.LoadedScene; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		/// <summary>The device's language; the host sets it from the environment.</summary>
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

		public static string unityVersion
		{
			get { return "5.6.0f3"; }
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation { isDone = false };
			Engine.RequestScene(levelName, op);
			return op;
		}

		/// <summary>Logs the address: the browser is the host's.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.LoadedScene };
		}
	}
}
