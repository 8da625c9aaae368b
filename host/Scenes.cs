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
			Engine.RegisterScene("Intro", BuildIntro);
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

		/// <summary>A blank placeholder material.</summary>
		internal static Material Blank()
		{
			return new Material(Shader.Find("Unlit/Transparent"));
		}

		static void BuildIntro()
		{
			GameObject system = Engine.MarkPrefab(SystemObject());
			Make<FTLaunchSettings>("_Launcher").systemObject = system;
		}

		/// <summary>The prefab FTCore.Initialise turns into the persistent _System.</summary>
		static GameObject SystemObject()
		{
			GameObject system = Make("System");
			FTCore core = system.AddComponent<FTCore>();
			system.AddComponent<FTScreenManager>();
			core.inputManager = system.AddComponent<InputManager>();
			StatsManager stats = system.AddComponent<StatsManager>();
			system.AddComponent<TrophyManager>();
			core.CoreCanvas = Make<Canvas>("CoreCanvas", system);
			GameObject canvas = core.CoreCanvas.gameObject;

			stats.FloppyFish = Make("FloppyFish", canvas);
			stats.FloppyFish.AddComponent<MeshRenderer>();
			stats.FloppyFish.AddComponent<TextureTickerUI>().materials = new[] { Blank(), Blank() };

			GameObject loading = Make("LoadingAnimation", canvas);
			loading.AddComponent<FTObject>();
			AnimateLoader loader = loading.AddComponent<AnimateLoader>();
			loader.fishPrefabs = new[] { Make("WiseFish", loading) };
			loader.fishPrefabs[0].SetActive(false);
			loader.fishDescriptions = new[] { "WISE_FISH_0" };
			loader.loadingTitle = Make<Text>("LoadingTitle", loading);
			loader.fishName = Make<Text>("FishNameText", loading);
			loader.Tips = Make("LoaderTips", loading);
			loader.FishName = Make("FishName", loading);
			loader.LoadingTxtHolder = Make("LoadingTxtHolder", loading);
			loader.LoadingBg = Make("LoadingBg", loading);
			loader.LoadingBg.AddComponent<MeshRenderer>().material = Blank();
			loader.SpecialLevelType = Make("SpecialLevelType", loading);
			loader.SpecialLevelTypeRend = loader.SpecialLevelType.AddComponent<MeshRenderer>();
			loader.SpecialMaterials = new[] { Blank(), Blank() };

			LoadingTips tips = Make<LoadingTips>("Tips", canvas);
			tips.TextBg = Make("TextBg", tips.gameObject);
			tips.TextHolder = Make("TextHolder", tips.gameObject);
			tips.ItemText = Make<Text>("TipText", tips.TextHolder);

			Make("SelectionInfo", canvas);
			Make<Image>("Vignette", canvas);
			Make<SpriteText>("SubCrumb", canvas);
			Make<SpriteText>("SubSubCrumb", canvas);
			Make<SpriteText>("SubCrumbHeader", canvas);
			Make<SpriteText>("SubSubCrumbHeader", canvas);
			Make("Logo", canvas);
			return system;
		}
	}
}
