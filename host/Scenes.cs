// What each scene holds, as Unity's player would load it: only the objects, names, tags, components and
// inspector fields that the scripts look up; blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Scenes
	{
		/// <summary>Registers every scene and loads Intro, as the player starts the game.</summary>
		public static void Start(SystemLanguage language)
		{
			Engine.Reset();
			Engine.Language = language;
			Register();
			Engine.LoadScene("Intro");
		}

		public static SystemLanguage LanguageFrom(string lang)
		{
			switch ((lang ?? "").Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "")
			{
				case "fr":
					return SystemLanguage.French;
				case "de":
					return SystemLanguage.German;
				case "es":
					return SystemLanguage.Spanish;
				case "it":
					return SystemLanguage.Italian;
				default:
					return SystemLanguage.English;
			}
		}

		public static void Register()
		{
			IntroScene.Register();
			MainMenuScene.Register();
			LevelScenes.Register();
		}

		/// <summary>The texts of the active SpriteText and UI Text objects, as "name: text".</summary>
		public static IEnumerable<string> VisibleTexts()
		{
			foreach (SpriteText s in UnityEngine.Object.FindObjectsOfType<SpriteText>())
			{
				if (!string.IsNullOrEmpty(s.Text))
				{
					yield return s.name + ": " + s.Text;
				}
			}
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (t.enabled && !string.IsNullOrEmpty(t.text))
				{
					yield return t.name + ": " + t.text;
				}
			}
		}

		internal static GameObject Make(string name, GameObject parent = null)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
			}
			return go;
		}

		internal static T Make<T>(string name, GameObject parent = null) where T : Component
		{
			return Make(name, parent).AddComponent<T>();
		}

		/// <summary>The audio channel pool, tagged as the scripts find it.</summary>
		internal static FTAudioManager AudioManager()
		{
			FTAudioManager audio = Make<FTAudioManager>("AudioManager");
			audio.gameObject.tag = "AudioManager";
			return audio;
		}

		/// <summary>
		/// The screen SplashScreens runs on: an FTScreen that fades out, with the dark background and the movie fade
		/// its splashes use.
		/// </summary>
		internal static GameObject SplashScreen(string name, out GameObject darkBg, out MovieFade movieFade)
		{
			GameObject screen = Make(name);
			screen.AddComponent<FTScreen>();
			FTTransition transition = screen.AddComponent<FTTransition>();
			transition.transitionIn = FTTransition.TransitionType.None;
			transition.transitionOut = FTTransition.TransitionType.Fade;
			transition.timeOut = 0.5f;
			darkBg = Make("DarkBg", screen);
			darkBg.AddComponent<MeshRenderer>().material = Blank();
			movieFade = Make<MovieFade>("MovieFade", screen);
			movieFade.gameObject.AddComponent<MeshRenderer>().material = Blank();
			return screen;
		}

		/// <summary>A blank placeholder material.</summary>
		internal static Material Blank()
		{
			return new Material(Shader.Find("Unlit/Transparent"));
		}
	}
}
