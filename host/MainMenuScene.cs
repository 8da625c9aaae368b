// The MainMenu scene: the menu carousel, the globe and the menu's sections.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	public static class MainMenuScene
	{
		public static void Register()
		{
		}
	}
}
