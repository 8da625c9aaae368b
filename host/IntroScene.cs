// The Intro scene: the launcher, the system prefab that becomes the persistent _System, and the splashes.
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	public static class IntroScene
	{
		/// <summary>The splashes in order: logo movie, saving notice, controller notice, intro movie.</summary>
		public static readonly float[] SplashTimes = { 3f, 0f, 3f, 12f };

		public static void Register()
		{
			Engine.RegisterScene("Intro", BuildIntro);
		}

		static void BuildIntro()
		{
			GameObject[] wiseFish = { WiseFish("WiseFish1"), WiseFish("WiseFish2"), WiseFish("WiseFish3") };
			GameObject system = Engine.MarkPrefab(SystemObject(wiseFish));
			Make<FTLaunchSettings>("_Launcher").systemObject = system;

			GameObject camera = Make("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			// After each render it writes an alpha of 1 over the whole screen.
			camera.AddComponent<PostRenderTest>();

			AudioManager();

			GameObject mobile = Make("MobileManager");
			mobile.tag = "MobileManager";
			mobile.AddComponent<MobileLeaderBoard>();

			GameObject screen = SplashScreen("IntroScreen", out GameObject darkBg, out MovieFade movieFade);

			GameObject logoMovie = Make("LogoMovie", screen);
			logoMovie.AddComponent<GalmeviaAni>().MoviePath = "logo.mp4";

			SaveNotification save = Make<SaveNotification>("SaveNotification", screen);
			save.tipsHolder = Make("TipsHolder", save.gameObject);
			save.savingTitle = Label("SavingTitle", save.tipsHolder);
			save.saveTip = Label("SaveTip", save.tipsHolder);
			save.floppyFish = Floppy(save.gameObject);

			ControllerNotification controller = Make<ControllerNotification>("ControllerNotification", screen);
			controller.tipsHolder = Make("TipsHolder", controller.gameObject);
			controller.controllerTitle = Label("ControllerTitle", controller.tipsHolder);
			controller.controllerTip = Label("ControllerTip", controller.tipsHolder);
			controller.controllerTipTwo = Label("ControllerTipTwo", controller.tipsHolder);
			controller.floppyFish = Floppy(controller.gameObject);

			GameObject introMovie = Make("IntroMovie", screen);
			GalmeviaAni introAni = introMovie.AddComponent<GalmeviaAni>();
			introAni.MoviePath = "intro.mp4";
			introAni.DarkBg = darkBg;
			SubtitleManager subtitles = introMovie.AddComponent<SubtitleManager>();
			subtitles.SubTitles = new[] { Locale.L.SUB_INTRO_1, Locale.L.SUB_INTRO_2, Locale.L.SUB_INTRO_3 };
			subtitles.SubText = Label("SubText", introMovie);

			ButtonPrompts prompts = SkipPrompt(screen);

			BindMenu bind = Make<BindMenu>("BindChoice", screen);
			bind.BindText = Label("BindText", bind.gameObject);
			GameObject buttons = Make("MenuButtons", bind.gameObject);
			bind.MenuButtons = new[] { Button("ResumeBtn", buttons, Locale.L.BTN_YES), Button("ExitBtn", buttons, Locale.L.BTN_NO) };
			bind.ReturnAudio = new AudioClip();
			// The prompt sits over the saving notice: Exit writes the halted message in place of its tip
			// and hides its "accessing disk" title.
			bind.TipText = save.saveTip;
			bind.LoadingMsg = save.savingTitle.gameObject;
			bind.FloppyTicker = save.floppyFish.GetComponent<TextureTickerUI>();
			bind.gameObject.SetActive(false);

			SplashScreens splashes = Make<SplashScreens>("SplashScreens", screen);
			splashes.splashes = new[] { logoMovie, save.gameObject, controller.gameObject, introMovie };
			splashes.splashTimes = (float[])SplashTimes.Clone();
			splashes.nextScene = "MainMenu";
			splashes.menuDeepLink = "";
			splashes.SkipPrompt = prompts;
			splashes.movieFade = movieFade;
			splashes.BindChoice = bind.gameObject;
			splashes.DarkBg = darkBg;
		}

		/// <summary>The prefab FTCore.Initialise turns into the persistent _System.</summary>
		static GameObject SystemObject(GameObject[] wiseFish)
		{
			GameObject system = Make("System");
			FTCore core = system.AddComponent<FTCore>();
			system.AddComponent<FTScreenManager>();
			core.inputManager = system.AddComponent<InputManager>();
			StatsManager stats = system.AddComponent<StatsManager>();
			system.AddComponent<TrophyManager>();
			// The settings the game starts with, pushed into InputManager: its one input method, number 0.
			system.AddComponent<SettingsManager>().inputMethod = 0;
			core.CoreCanvas = Make<Canvas>("CoreCanvas", system);
			GameObject canvas = core.CoreCanvas.gameObject;
			// The canvas scales its UI by the screen's shape (1.4 on 16:9).
			canvas.AddComponent<CanvasScaler>();
			canvas.AddComponent<CanvasScaleToScreen>();

			stats.FloppyFish = Floppy(canvas);

			GameObject loading = Make("LoadingAnimation", canvas);
			loading.AddComponent<FTObject>();
			AnimateLoader loader = loading.AddComponent<AnimateLoader>();
			loader.fishPrefabs = wiseFish;
			loader.fishDescriptions = new[] { "WISE FISH 1", "WISE FISH 2", "WISE FISH 3" };
			loader.LoadingBg = Make("LoadingBg", loading);
			loader.LoadingBg.AddComponent<MeshRenderer>().material = Blank();
			loader.LoadingTxtHolder = Make("LoadingTxtHolder", loading);
			loader.loadingTitle = Make<Text>("LoadingTitle", loader.LoadingTxtHolder);
			loader.FishName = Make("FishName", loading);
			loader.fishName = Make<Text>("FishNameText", loader.FishName);
			loader.SpecialLevelType = Make("SpecialLevelType", loading);
			loader.SpecialLevelTypeRend = loader.SpecialLevelType.AddComponent<MeshRenderer>();
			loader.SpecialMaterials = new[] { Blank(), Blank() };
			loader.SpecialMaterials[0].name = "SpeedBadge";
			loader.SpecialMaterials[1].name = "DisasterBadge";

			// FTCore finds the tips by the name "Tips"; the loader shows and hides the same object.
			LoadingTips tips = Make<LoadingTips>("Tips", loading);
			tips.TextBg = Make("TextBg", tips.gameObject);
			tips.TextHolder = Make("TextHolder", tips.gameObject);
			tips.ItemText = Make<Text>("TipText", tips.TextHolder);
			loader.Tips = tips.gameObject;

			Make("SelectionInfo", canvas);
			// The vignette is drawn at 1024x576 and stretched over the whole screen.
			GameObject vignette = Make("Vignette", canvas);
			vignette.AddComponent<RectTransform>().sizeDelta = new Vector2(1024f, 576f);
			vignette.AddComponent<Image>();
			vignette.AddComponent<SizeToScreen>();
			Make<SpriteText>("SubCrumb", canvas);
			Make<SpriteText>("SubSubCrumb", canvas);
			Make<SpriteText>("SubCrumbHeader", canvas);
			Make<SpriteText>("SubSubCrumbHeader", canvas);
			GameObject logo = Make("Logo", canvas);
			logo.tag = "Logo";
			logo.AddComponent<Image>();
			// The logo's flipbook: it turns while a level plays (and all through a disaster level).
			TextureTickerImage flipbook = logo.AddComponent<TextureTickerImage>();
			flipbook.images = new[] { Picture("Logo1"), Picture("Logo2"), Picture("Logo3") };

			// The system tip (a console's notice) starts hidden.
			PS3SystemListener listener = system.AddComponent<PS3SystemListener>();
			listener.SystemTip = Make("SystemTip", canvas);
			listener.SystemTipText = Label("SystemTipText", listener.SystemTip);
			return system;
		}

		static GameObject WiseFish(string name)
		{
			GameObject fish = Engine.MarkPrefab(Make(name));
			fish.AddComponent<MeshRenderer>().material = Blank();
			return fish;
		}

		/// <summary>A blank placeholder picture for a UI image.</summary>
		static Sprite Picture(string name)
		{
			Sprite picture = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			picture.name = name;
			return picture;
		}

		/// <summary>The ticking floppy disk shown while saving.</summary>
		static GameObject Floppy(GameObject parent)
		{
			GameObject floppy = Make("FloppyFish", parent);
			floppy.AddComponent<MeshRenderer>();
			floppy.AddComponent<TextureTickerUI>().materials = new[] { Blank(), Blank() };
			return floppy;
		}

		/// <summary>The Skip prompt a splash screen shows once its splashes may be skipped.</summary>
		internal static ButtonPrompts SkipPrompt(GameObject screen)
		{
			ButtonPrompts prompts = Make<ButtonPrompts>("SkipPrompt", screen);
			prompts.SkipHolder = Make("SkipHolder", prompts.gameObject);
			prompts.SkipText = Label("SkipText", prompts.SkipHolder);
			prompts.SkipBg = Make("SkipBg", prompts.SkipHolder);
			prompts.SkipBg.AddComponent<MeshRenderer>().material = Blank();
			prompts.GoIconBig = Make("GoIconBig", prompts.SkipHolder);
			return prompts;
		}

		/// <summary>A SpriteText label; the kit draws it with a mesh, so it has a renderer.</summary>
		static SpriteText Label(string name, GameObject parent)
		{
			SpriteText text = Make<SpriteText>(name, parent);
			text.gameObject.AddComponent<MeshRenderer>();
			return text;
		}

		static StandardButton Button(string name, GameObject parent, Locale.L label)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<Image>();
			Make<Text>("ButtonText", go);
			StandardButton button = go.AddComponent<StandardButton>();
			button.ButtonVal = label;
			button.AudioHighlight = new AudioClip();
			button.AudioSelect = new AudioClip();
			return button;
		}
	}
}
