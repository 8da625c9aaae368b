// The Intro scene: the launcher, the system prefab that becomes the persistent _System, and the splashes.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	public static class IntroScene
	{
		public static void Register()
		{
			Engine.RegisterScene("Intro", BuildIntro);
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
