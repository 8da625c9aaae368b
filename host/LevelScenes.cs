// The level scenes W.L and the scenes they lead to.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	public static class LevelScenes
	{
		public static void Register()
		{
		}
	}
}
