// The MainMenu scene: the menu carousel, the globe and the menu's sections.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// Builds the MainMenu scene's objects when Engine loads that scene name, placing the six menu
	/// items 2000 units apart on x and wiring the globe, the sections and the buttons into one
	/// MainMenuManager.
	/// </summary>
	public static class MainMenuScene
	{
		/// <summary>Distance between the six menu items along x; the camera flies between them.</summary>
		public const float ItemSpacing = 2000f;

		/// <summary>
		/// Scenes.Register calls this; nothing is built here, only the builder is handed to Engine
		/// for later loads.
		/// </summary>
		public static void Register()
		{
			// The name must match the string passed to Engine.LoadScene, or the builder is never
			// reached.
			Engine.RegisterScene("MainMenu", BuildMainMenu);
		}

		/// <summary>
		/// The objects MainMenuManager and its sections look up. The globe and the sections are
		/// laid out before the manager, so their Start has run when the manager's Start jumps to a
		/// level (as a returning MenuMessage asks).
		/// </summary>
		static void BuildMainMenu()
		{
			// Keep this first in the build order; the TouchUI summary explains why its Update must
			// come before the scripts made below.
			Make<TouchUI>("EventSystem");

			GameObject cameraGo = Make("MenuCamera");
			// The MainCamera tag is what Camera.main finds; the manager also gets this GameObject
			// directly as MenuCamGo at the end of the build.
			cameraGo.tag = "MainCamera";
			cameraGo.AddComponent<Camera>();

			// The manager receives this audio pool's GameObject, not the component, through
			// AudioManager further down.
			FTAudioManager audioManager = AudioManager();
			AudioSource effects = Make<AudioSource>("AudioEffects");
			// The effects source stays silent until a script plays a clip into it; the globe and
			// the manager share this one source.
			effects.playOnAwake = false;
			AudioSource music = Make<AudioSource>("MenuMusic");
			music.clip = Clip("MenuMusic");
			music.loop = true;

			// The order of itemNames fixes which index holds which section: index 0 PlayItem at x
			// 0, index 1 ScoresItem at x 2000, and so on up to index 5 CreditsItem at x 10000.
			GameObject[] items = new GameObject[6];
			string[] itemNames = { "PlayItem", "ScoresItem", "SettingsItem", "SosItem", "BackersItem", "CreditsItem" };
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = Make(itemNames[i]);
				items[i].transform.position = new Vector3(i * ItemSpacing, 0f, 0f);
			}

			// Each section is parented under its item, so it sits at that item's x; the indexes
			// here must follow the same order as itemNames.
			GlobeManager globe = BuildGlobe(items[0], effects);
			HighScoresManager scores = BuildHighScores(items[1]);
			SettingsPage settings = BuildSettings(items[2]);
			BuildSos(items[3]);
			BuildBackers(items[4]);
			CreditsManager credits = BuildCredits(items[5]);

			// The menu's buttons on a screen canvas, in pixels: the six section buttons along the
			// bottom, the back button at the top left (see ButtonPlaces).
			GameObject menuHolder = Make("MenuHolder");
			// The canvas holds the menu buttons; Button reads each button's pixel centre and size
			// from ButtonPlaces by its name.
			menuHolder.AddComponent<Canvas>();
			// Each name passed to Button must be a key of ButtonPlaces, or the dictionary lookup
			// throws KeyNotFoundException.
			Button("PlayBtn", menuHolder, Locale.L.MENU_PLAY);
			Button("ScoresBtn", menuHolder, Locale.L.MENU_SCORES);
			Button("SettingsBtn", menuHolder, Locale.L.MENU_SETTINGS);
			Button("SharkBtn", menuHolder, Locale.L.MENU_SHARK);
			Button("BackersBtn", menuHolder, Locale.L.MENU_BACKERS);
			Button("CreditsBtn", menuHolder, Locale.L.MENU_CREDITS);
			// Only the back button's component is kept, for the manager's backButton field; the
			// six section buttons stay reachable only by their names.
			StandardButton back = Button("BackBtn", menuHolder, Locale.L.PROMPT_BACK);

			GameObject menuGo = Make("MainMenu");
			menuGo.AddComponent<FTScreen>();
			// The manager is added after FTScreen on the same GameObject, and after every section,
			// so its fields can be filled from the objects made above.
			MainMenuManager menu = menuGo.AddComponent<MainMenuManager>();
			menu.MenuItems = items;
			menu.Globe = globe.gameObject;
			menu.MenuCamGo = cameraGo;
			menu.zoomLevelScreen = -100;
			// The level info screen is created inactive and given a material from Blank(); the
			// manager shows it itself.
			menu.levInfoScreen = Make("LevelInfoScreen");
			menu.levInfoScreen.AddComponent<MeshRenderer>().material = Blank();
			menu.levInfoScreen.SetActive(false);
			// Each of these three fields takes an array; each array here holds one clip.
			menu.AudioTransition = new[] { Clip("Transition") };
			menu.AudioWorldScroll = new[] { Clip("WorldScroll") };
			menu.AudioLevelScroll = new[] { Clip("LevelScroll") };
			menu.AudioZoomIn = Clip("ZoomIn");
			menu.AudioZoomOut = Clip("ZoomOut");
			menu.AudioUIBack = Clip("UIBack");
			menu.AudioUISelected = Clip("UISelected");
			menu.AudioUILevelSelected = Clip("UILevelSelected");
			menu.AudioManager = audioManager.gameObject;
			// The same HighScoresManager fills both highScoresManager and scoresPage.
			menu.highScoresManager = scores;
			menu.scoresPage = scores;
			menu.creditsManager = credits;
			menu.settingsPage = settings;
			menu.buttonPrompts = BuildPrompts();
			// CompletedStars hangs under the credits item (index 5), so it takes that item's
			// position, and it starts hidden.
			menu.CompletedStars = Make("CompletedStars", items[5]);
			menu.CompletedStars.SetActive(false);
			menu.AudioEffectSource = effects;
			menu.MusicSource = music;
			menu.menuHolder = menuHolder;
			menu.backButton = back;

			// These back-references need the manager to exist, so they must stay after the
			// AddComponent that creates it.
			scores.menuManager = menu;
			settings._mainMenuManager = menu;

			// Laid out after the manager, so the tap that closes the dialog is not read again by
			// the menu in the same frame.
			ExitGameMenu exit = Make<ExitGameMenu>("ExitGameMenu", menuHolder);
			// The dialog's centre goes to the middle of the 1280x720 canvas. The Yes and No places
			// are offsets from it, so Yes at (-100, -60) ends up at (540, 300) on the canvas.
			exit.transform.localPosition = new Vector3(640f, 360f, 0f);
			exit.ExitGameText = Make<SpriteText>("ExitGameText", exit.gameObject);
			// The Yes and No buttons are children of the dialog, so they show and hide with it.
			exit.YesBtn = Button("YesBtn", exit.gameObject, Locale.L.BTN_YES);
			exit.NoBtn = Button("NoBtn", exit.gameObject, Locale.L.BTN_NO);
			// The dialog starts hidden; the manager gets it through ExitMenu.
			exit.gameObject.SetActive(false);
			menu.ExitMenu = exit;
		}

		/// <summary>Where each button sits on its canvas (1280x720 pixels from the bottom left; Yes and No from the dialog's centre), and its size.</summary>
		public static readonly Dictionary<string, (Vector2 centre, Vector2 size)> ButtonPlaces =
			new Dictionary<string, (Vector2, Vector2)>
		{
			{ "PlayBtn", (new Vector2(140f, 60f), new Vector2(180f, 60f)) },
			{ "ScoresBtn", (new Vector2(340f, 60f), new Vector2(180f, 60f)) },
			{ "SettingsBtn", (new Vector2(540f, 60f), new Vector2(180f, 60f)) },
			{ "SharkBtn", (new Vector2(740f, 60f), new Vector2(180f, 60f)) },
			{ "BackersBtn", (new Vector2(940f, 60f), new Vector2(180f, 60f)) },
			{ "CreditsBtn", (new Vector2(1140f, 60f), new Vector2(180f, 60f)) },
			{ "BackBtn", (new Vector2(100f, 660f), new Vector2(160f, 60f)) },
			{ "YesBtn", (new Vector2(-100f, -60f), new Vector2(160f, 60f)) },
			{ "NoBtn", (new Vector2(100f, -60f), new Vector2(160f, 60f)) },
		};

		/// <summary>The globe: 4 zones of 8 dots, each dot named after the level scene it loads ("1.0" … "4.7").</summary>
		static GlobeManager BuildGlobe(GameObject item, AudioSource effects)
		{
			// The globe sits under the Play item (index 0), so it is at x 0.
			GlobeManager globe = Make<GlobeManager>("Globe", item);
			globe.gameObject.AddComponent<MeshRenderer>().material = Blank();

			// There are 4 zones of 8 dots each. Dot l of zone z is named (z+1) + "." + l, so z 2
			// and l 5 gives "3.5".
			GameObject[][] dots = new GameObject[4][];
			GameObject[] holders = new GameObject[4];
			for (int z = 0; z < 4; z++)
			{
				holders[z] = Make("DotHolderZone" + (z + 1), globe.gameObject);
				dots[z] = new GameObject[8];
				for (int l = 0; l < 8; l++)
				{
					dots[z][l] = Make((z + 1) + "." + l, holders[z]);
					dots[z][l].AddComponent<MeshRenderer>().material = Blank();
				}
				// Every zone's dot holder starts inactive, so no dots show until a holder is
				// turned on.
				holders[z].SetActive(false);
			}
			globe.dotsZone1 = dots[0];
			globe.dotsZone2 = dots[1];
			globe.dotsZone3 = dots[2];
			globe.dotsZone4 = dots[3];
			globe.dotHolderZone1 = holders[0];
			globe.dotHolderZone2 = holders[1];
			globe.dotHolderZone3 = holders[2];
			globe.dotHolderZone4 = holders[3];
			// Each dot kind gets three materials in the order normal, selected, locked.
			globe.dotMaterialsNormal = Materials("DotNormal", "DotNormalSelected", "DotNormalLocked");
			globe.dotMaterialsSpeed = Materials("DotSpeed", "DotSpeedSelected", "DotSpeedLocked");
			globe.dotMaterialsDisaster = Materials("DotDisaster", "DotDisasterSelected", "DotDisasterLocked");
			// The zone materials are indexed by zone: entry 0 belongs to zone 1.
			globe.zoneMaterials = Materials("Zone1", "Zone2", "Zone3", "Zone4");
			globe.zoneSelectedMaterials = Materials("Zone1Selected", "Zone2Selected", "Zone3Selected", "Zone4Selected");
			// Materials with one name returns a one-element array, so [0] is the only entry.
			globe.defaultMaterial = Materials("GlobeDefault")[0];
			globe.lockedZonePadlock = Make("LockedZonePadlock", globe.gameObject);
			globe.lockedZonePadlock.SetActive(false);
			globe.lockedZoneAudio = Clip("LockedZone");
			// There is one disaster patch per zone, indexed like the dot holders, and each starts
			// hidden.
			globe.DisasterPatches = new GameObject[4];
			for (int z = 0; z < 4; z++)
			{
				globe.DisasterPatches[z] = Make("DisasterPatch" + (z + 1), globe.gameObject);
				globe.DisasterPatches[z].SetActive(false);
			}
			// The two unlock effects are made at the scene root rather than under the globe, and
			// pass through Engine.MarkPrefab before being stored.
			globe.levelUnlockedEffect = Engine.MarkPrefab(Make("LevelUnlockedEffect"));
			globe.levelUnlockedAudio = Clip("LevelUnlocked");
			globe.zoneUnlockedEffect = Engine.MarkPrefab(Make("ZoneUnlockedEffect"));
			globe.zoneUnlockedAudio = Clip("ZoneUnlocked");
			globe.AudioEffectSource = effects;

			// The zone panel is a sibling of the globe under the Play item, not the globe's child,
			// so hiding the globe does not hide it.
			globe.CollectiblesZone = Make("CollectiblesZone", item);
			// The zone panel's heading keeps itself in the device language.
			LocaleText unlockMessage = Make<LocaleText>("ZoneUnlockMessage", globe.CollectiblesZone);
			unlockMessage.ItemText = Label("ZoneUnlockMessageText", unlockMessage.gameObject);
			unlockMessage.TextVal = Locale.L.ZONE_COLLECTIBLE_MSG;
			globe.ZoneHoopsNeeded = Make<SpriteText>("ZoneHoopsNeeded", globe.CollectiblesZone);
			globe.ZoneStarsNeeded = Make<SpriteText>("ZoneStarsNeeded", globe.CollectiblesZone);
			globe.CollectiblesZone.SetActive(false);

			globe.CollectiblesLevel = Make("CollectiblesLevel", item);
			// The medal materials are in the order none, bronze, silver, gold.
			globe.MedalMaterials = Materials("MedalNone", "MedalBronze", "MedalSilver", "MedalGold");
			globe.LevelMedal = Make("LevelMedal", globe.CollectiblesLevel);
			// The medal renderer gets no material here.
			globe.LevelMedal.AddComponent<MeshRenderer>();
			globe.LevelScore = Make<SpriteText>("LevelScore", globe.CollectiblesLevel);
			globe.LevelHoopsObject = Make("LevelHoops", globe.CollectiblesLevel);
			// The "got" fields are Labels, which have a MeshRenderer; the "total" fields are bare
			// SpriteTexts.
			globe.LevelHoopsGot = Label("LevelHoopsGot", globe.LevelHoopsObject);
			globe.LevelHoopsTotal = Make<SpriteText>("LevelHoopsTotal", globe.LevelHoopsObject);
			globe.LevelStarsObject = Make("LevelStars", globe.CollectiblesLevel);
			globe.LevelStarsGot = Label("LevelStarsGot", globe.LevelStarsObject);
			globe.LevelStarsTotal = Make<SpriteText>("LevelStarsTotal", globe.LevelStarsObject);
			// Both collectibles panels start hidden.
			globe.CollectiblesLevel.SetActive(false);
			return globe;
		}

		/// <summary>The scores page: totals, the row prefabs it builds zone by zone, the sign-in notice.</summary>
		static HighScoresManager BuildHighScores(GameObject item)
		{
			HighScoresManager scores = Make<HighScoresManager>("HighScores", item);
			GameObject page = scores.gameObject;
			scores.totalsHolder = Make("TotalsHolder", page);
			scores.totalBronze = Make<SpriteText>("TotalBronze", scores.totalsHolder);
			scores.totalSilver = Make<SpriteText>("TotalSilver", scores.totalsHolder);
			scores.totalGold = Make<SpriteText>("TotalGold", scores.totalsHolder);
			scores.totalScore = Make<SpriteText>("TotalScore", scores.totalsHolder);
			scores.totalTime = Make<SpriteText>("TotalTime", scores.totalsHolder);
			scores.totalScoreLabel = Make<SpriteText>("TotalScoreLabel", scores.totalsHolder);
			scores.totalTimeLabel = Make<SpriteText>("TotalTimeLabel", scores.totalsHolder);
			scores.globalYouLabel = Make<SpriteText>("GlobalYouLabel", page);
			scores.globalPosLabel = Make<SpriteText>("GlobalPosLabel", page);
			scores.levelNameLabel = Make<SpriteText>("LevelNameLabel", page);
			scores.highlight = Make("Highlight", page);
			scores.globalBg = Make("GlobalBg", page);
			scores.globalPosition = Make("GlobalPosition", page);
			scores.PleaseLogin = Make("PleaseLogin", page);
			// This text is set directly and is not looked up in the Locale table.
			Make<SpriteText>("PleaseLoginText", scores.PleaseLogin).Text = "PLEASE SIGN IN";
			scores.PleaseLogin.SetActive(false);

			// The row prefabs are made at the scene root, not under the page, and each kind gets
			// only the fields its component reads: the disaster row has no medal or score.
			GameObject normal = Engine.MarkPrefab(Make("LevelScoreNormal"));
			LevelScoreNormal normalRow = normal.AddComponent<LevelScoreNormal>();
			normalRow.medalRenderer = Make<MeshRenderer>("Medal", normal);
			normalRow.numberField = Make<SpriteText>("Number", normal);
			normalRow.pcentField = Make<SpriteText>("Percent", normal);
			normalRow.scoreField = Make<SpriteText>("Score", normal);
			// Each Materials call makes new materials, so the normal and speed rows never share
			// medal material instances.
			normalRow.bronzeMedal = Materials("MedalBronze")[0];
			normalRow.silverMedal = Materials("MedalSilver")[0];
			normalRow.goldMedal = Materials("MedalGold")[0];
			scores.scoreNormal = normal;

			GameObject speed = Engine.MarkPrefab(Make("LevelScoreSpeed"));
			LevelScoreSpeed speedRow = speed.AddComponent<LevelScoreSpeed>();
			speedRow.medalRenderer = Make<MeshRenderer>("Medal", speed);
			speedRow.numberField = Make<SpriteText>("Number", speed);
			speedRow.timeField = Make<SpriteText>("Time", speed);
			speedRow.bronzeMedal = Materials("MedalBronze")[0];
			speedRow.silverMedal = Materials("MedalSilver")[0];
			speedRow.goldMedal = Materials("MedalGold")[0];
			scores.scoreSpeed = speed;

			GameObject disaster = Engine.MarkPrefab(Make("LevelScoreDisaster"));
			LevelScoreDisaster disasterRow = disaster.AddComponent<LevelScoreDisaster>();
			disasterRow.numberField = Make<SpriteText>("Number", disaster);
			disasterRow.sillyField = Make<SpriteText>("Silly", disaster);
			scores.scoreDisaster = disaster;

			GameObject title = Engine.MarkPrefab(Make("HighScoreZoneTitle"));
			HighScoreZoneTitle titleFields = title.AddComponent<HighScoreZoneTitle>();
			titleFields.titleField = Label("Title", title);
			titleFields.bgRenderer = Make<MeshRenderer>("Bg", title);
			// The background and header materials run one per zone, with entry 0 for zone 1.
			titleFields.bgMaterial = Materials("Zone1Bg", "Zone2Bg", "Zone3Bg", "Zone4Bg");
			titleFields.headerMaterial = Materials("Zone1Header", "Zone2Header", "Zone3Header", "Zone4Header");
			scores.zoneTitle = title;

			GameObject global = Engine.MarkPrefab(Make("LevelScoreGlobal"));
			LevelScoreGlobal globalRow = global.AddComponent<LevelScoreGlobal>();
			globalRow.numberField = Label("Number", global);
			globalRow.nameField = Label("Name", global);
			globalRow.scoreField = Make<SpriteText>("Score", global);
			// Only the two Label fields of the global row get a RenderQueue component; the score
			// field does not.
			globalRow.numberField.gameObject.AddComponent<RenderQueue>();
			globalRow.nameField.gameObject.AddComponent<RenderQueue>();
			globalRow.userMaterial = Materials("User")[0];
			globalRow.userMaterialNoShadow = Materials("UserNoShadow")[0];
			scores.scoreGlobal = global;
			return scores;
		}

		/// <summary>
		/// The settings page: music (0) and effects (1) sliders, the mouse/keys toggles (2). The
		/// sliders call the page when their value changes, as their inspector events do.
		/// </summary>
		static SettingsPage BuildSettings(GameObject item)
		{
			SettingsPage settings = Make<SettingsPage>("SettingsPage", item);
			GameObject page = settings.gameObject;
			settings.settingsHolder = Make("SettingsHolder", page);
			settings.musicLabel = Label("MusicLabel", settings.settingsHolder);
			settings.sfxLabel = Label("SfxLabel", settings.settingsHolder);
			settings.musicLabelBg = Make("MusicLabelBg", settings.settingsHolder);
			settings.sfxLabelBg = Make("SfxLabelBg", settings.settingsHolder);
			// The three parallel arrays share one index: 0 for music, 1 for effects, 2 for the
			// controls.
			settings.controlHolders = new GameObject[3];
			settings.Titles = new GameObject[3];
			settings.TitleBgs = new GameObject[3];
			string[] controls = { "Music", "Sfx", "Controls" };
			for (int i = 0; i < 3; i++)
			{
				settings.controlHolders[i] = Make(controls[i] + "Holder", settings.settingsHolder);
				settings.Titles[i] = Make(controls[i] + "Title", settings.controlHolders[i]);
				settings.Titles[i].AddComponent<MeshRenderer>();
				settings.TitleBgs[i] = Make(controls[i] + "TitleBg", settings.controlHolders[i]);
				settings.TitleBgs[i].AddComponent<MeshRenderer>();
			}
			settings.sliderOffMaterials = Materials("SliderOff", "SliderOff");
			settings.sliderOnMaterials = Materials("SliderOn", "SliderOn");
			settings.SelectedFontMaterial = Materials("FontSelected")[0];
			settings.DeSelectedFontMaterial = Materials("FontDeselected")[0];
			settings.SelectedBgMaterial = Materials("BgSelected")[0];
			settings.DeSelectedBgMaterial = Materials("BgDeselected")[0];
			settings.AudioHighlight = Clip("SettingsHighlight");
			settings.AudioChange = Clip("SettingsChange");
			// Both toggles sit in the controls holder (index 2); keys start ON and mouse starts
			// DESELECTED.
			settings.ControlsMouseToggle = Make<UIStateToggleBtn>("ControlsMouseToggle", settings.controlHolders[2]);
			settings.ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTED);
			settings.ControlsKeysToggle = Make<UIStateToggleBtn>("ControlsKeysToggle", settings.controlHolders[2]);
			settings.ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.ON);

			// The sliders on a screen canvas, in pixels: music above effects, 400 wide from x 440.
			settings.SliderUIControls = Make("SliderUIControls");
			settings.SliderUIControls.AddComponent<Canvas>();
			// With the centre at x 640 and width 400, each slider spans x 440 to 840. The music
			// slider is 100 pixels above the effects slider.
			Slider musicSlider = UISlider("Slider_Music", settings.SliderUIControls, SliderPlaces[0]);
			// onValueChanged passes the new float value, so the page's handler takes that float.
			musicSlider.onValueChanged.AddListener(settings.ChangeMusicVolume);
			Slider sfxSlider = UISlider("Slider_Sfx", settings.SliderUIControls, SliderPlaces[1]);
			sfxSlider.onValueChanged.AddListener(settings.ChangeSfxVolume);
			// Both arrays follow the SliderPlaces order: music first, then effects.
			settings.sliderControls = new[] { musicSlider, sfxSlider };
			settings.sliderGameObjects = new[] { musicSlider.gameObject, sfxSlider.gameObject };
			settings.SliderUIControls.SetActive(false);
			return settings;
		}

		/// <summary>The charity page: a tap that hits the collider named Pangea opens the donation page.</summary>
		static void BuildSos(GameObject item)
		{
			GameObject pangea = Make("Pangea", item);
			pangea.AddComponent<MeshRenderer>().material = Blank();
			// The collider is 800 by 400 by 10, which sets the tap area of the Pangea object.
			pangea.AddComponent<BoxCollider>().size = new Vector3(800f, 400f, 10f);
		}

		static void BuildBackers(GameObject item)
		{
			// Only the six text fields are assigned; each is a child of the list's object.
			BackersList backers = Make<BackersList>("BackersList", item);
			backers.BackersTextOne = Make<SpriteText>("BackersTextOne", backers.gameObject);
			backers.BackersTextTwo = Make<SpriteText>("BackersTextTwo", backers.gameObject);
			backers.BackersTextThree = Make<SpriteText>("BackersTextThree", backers.gameObject);
			backers.BackersTextFour = Make<SpriteText>("BackersTextFour", backers.gameObject);
			backers.BackersTextFive = Make<SpriteText>("BackersTextFive", backers.gameObject);
			backers.BackersTextSix = Make<SpriteText>("BackersTextSix", backers.gameObject);
		}

		static CreditsManager BuildCredits(GameObject item)
		{
			CreditsManager credits = Make<CreditsManager>("CreditsManager", item);
			// Every label is made under the credits holder, so hiding the holder hides all of
			// them.
			credits.creditsHolder = Make("CreditsHolder", credits.gameObject);
			GameObject holder = credits.creditsHolder;
			credits.designLabel = Make<SpriteText>("DesignLabel", holder);
			credits.artLabel = Make<SpriteText>("ArtLabel", holder);
			credits.techLabel = Make<SpriteText>("TechLabel", holder);
			credits.threedLabel = Make<SpriteText>("ThreedLabel", holder);
			credits.audioLabel = Make<SpriteText>("AudioLabel", holder);
			credits.artHelpersLabel = Make<SpriteText>("ArtHelpersLabel", holder);
			credits.levelHelpersLabel = Make<SpriteText>("LevelHelpersLabel", holder);
			credits.sponsoredLabel = Make<SpriteText>("SponsoredLabel", holder);
			credits.HenryMessage = Make<SpriteText>("HenryMessage", holder);
			credits.GwenMessage = Make<SpriteText>("GwenMessage", holder);
			credits.AminataMessage = Make<SpriteText>("AminataMessage", holder);
			return credits;
		}

		/// <summary>The select/back/global prompts at the screen's edge.</summary>
		static ButtonPrompts BuildPrompts()
		{
			// The prompts are made at the scene root; only the manager's buttonPrompts field
			// refers to them.
			ButtonPrompts prompts = Make<ButtonPrompts>("ButtonPrompts");
			GameObject root = prompts.gameObject;
			prompts.SelectHolder = Make("SelectHolder", root);
			prompts.SelectText = Label("SelectText", prompts.SelectHolder);
			prompts.SelectBg = Make("SelectBg", prompts.SelectHolder);
			prompts.GoIconBig = Make("GoIconBig", prompts.SelectHolder);
			prompts.BackHolder = Make("BackHolder", root);
			prompts.BackText = Label("BackText", prompts.BackHolder);
			prompts.BackBg = Make("BackBg", prompts.BackHolder);
			prompts.BackIconBig = Make("BackIconBig", prompts.BackHolder);
			prompts.GlobalHolder = Make("GlobalHolder", root);
			prompts.GlobalText = Label("GlobalText", prompts.GlobalHolder);
			prompts.GlobalBg = Make("GlobalBg", prompts.GlobalHolder);
			prompts.GlobalIconBig = Make("GlobalIconBig", prompts.GlobalHolder);
			prompts.QuitHolder = Make("QuitHolder", root);
			// The quit prompt's label keeps itself in the device language and its background fitted to it.
			TextExpandableBg quit = prompts.QuitHolder.AddComponent<TextExpandableBg>();
			quit.ItemText = Label("QuitText", prompts.QuitHolder);
			// The text sits right of where the prompt's icon goes; its background is moved under it.
			quit.ItemText.transform.localPosition = new Vector3(40f, 0f, 0f);
			quit.TextHolder = quit.ItemText.gameObject;
			quit.TextBg = Make("QuitBg", prompts.QuitHolder);
			// The background is fitted to the text the component holds, and that text comes from
			// this Locale entry.
			quit.TextVal = Locale.L.PROMPT_QUIT;
			prompts.topY = 300f;
			prompts.bottomY = -300f;

			// The select and back icons share the prompt materials, which show the pad's or the touch icons.
			PromptMatAssign icons = root.AddComponent<PromptMatAssign>();
			// In each texture pair, index 0 is the pad icon and index 1 is the touch icon.
			icons.GoTextures = new[] { Icon("GoPad"), Icon("GoTouch") };
			icons.BackTextures = new[] { Icon("BackPad"), Icon("BackTouch") };
			icons.ActionMaterial = Materials("PromptAction")[0];
			// Both prompt materials start on the touch icon, index 1 of their pairs.
			icons.ActionMaterial.mainTexture = icons.GoTextures[1];
			icons.BackMaterial = Materials("PromptBack")[0];
			icons.BackMaterial.mainTexture = icons.BackTextures[1];
			// Because sharedMaterial is set, the renderer uses the same material object as
			// icons.ActionMaterial, so changing that material's mainTexture changes the icon on
			// screen.
			prompts.GoIconBig.AddComponent<MeshRenderer>().sharedMaterial = icons.ActionMaterial;
			prompts.BackIconBig.AddComponent<MeshRenderer>().sharedMaterial = icons.BackMaterial;
			return prompts;
		}

		/// <summary>A StandardButton with the ButtonText and ButtonBg children it looks up.</summary>
		static StandardButton Button(string name, GameObject parent, Locale.L text)
		{
			// The button's place and size are looked up by its own name, so the name passed in
			// must be a ButtonPlaces key.
			GameObject go = Make(name, parent);
			RectTransform rect = go.AddComponent<RectTransform>();
			// The Vector2 centre becomes a Vector3 with z 0.
			rect.localPosition = ButtonPlaces[name].centre;
			rect.sizeDelta = ButtonPlaces[name].size;
			// The two children are made before StandardButton is added to the GameObject.
			Make<Text>("ButtonText", go);
			Make<Image>("ButtonBg", go);
			StandardButton button = go.AddComponent<StandardButton>();
			button.ButtonVal = text;
			// The clip names are built from the button name, so "PlayBtn" gets "PlayBtnHighlight"
			// and "PlayBtnSelect".
			button.AudioHighlight = Clip(name + "Highlight");
			button.AudioSelect = Clip(name + "Select");
			return button;
		}

		/// <summary>Centres of the music and effects sliders on their canvas; each is SliderSize big.</summary>
		public static readonly Vector2[] SliderPlaces = { new Vector2(640f, 420f), new Vector2(640f, 320f) };
		public static readonly Vector2 SliderSize = new Vector2(400f, 40f);

		static Slider UISlider(string name, GameObject parent, Vector2 centre)
		{
			GameObject go = Make(name, parent);
			RectTransform rect = go.AddComponent<RectTransform>();
			rect.localPosition = centre;
			// All sliders share SliderSize, so only the centre differs between them.
			rect.sizeDelta = SliderSize;
			return go.AddComponent<Slider>();
		}

		/// <summary>A SpriteText whose renderer bounds the page reads to size its background.</summary>
		static SpriteText Label(string name, GameObject parent)
		{
			SpriteText text = Make<SpriteText>(name, parent);
			// The renderer gets a material from Blank() so the page has bounds to read.
			text.gameObject.AddComponent<MeshRenderer>().material = Blank();
			return text;
		}

		static Material[] Materials(params string[] names)
		{
			// Each name gets its own new material, named after it. An empty call returns an empty
			// array, and no two calls share an instance.
			Material[] materials = new Material[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				materials[i] = Blank();
				materials[i].name = names[i];
			}
			return materials;
		}

		/// <summary>A blank placeholder icon.</summary>
		static Texture2D Icon(string name)
		{
			// The texture is 1 by 1 pixel and identified only by its name.
			Texture2D icon = new Texture2D(1, 1);
			icon.name = name;
			return icon;
		}

		static AudioClip Clip(string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}

	/// <summary>
	/// Does the part of the scene's EventSystem for the touch controls: a finger lifting over an
	/// active button's screen rect clicks it; a finger that touches down on an active slider moves
	/// its value to the finger's x until it lifts. Laid out first, so the scripts' Update sees the
	/// click in the same frame as the tap, which they read as a select too (MainMenuManager expects
	/// both together).
	/// </summary>
	public class TouchUI : MonoBehaviour
	{
		/// <summary>
		/// This buffer is reused by Update and by Under for GetWorldCorners; entry 0 is the
		/// bottom-left corner and entry 2 the top-right, which is all the code reads.
		/// </summary>
		readonly Vector3[] _corners = new Vector3[4];
		/// <summary>
		/// This is the slider being dragged: it is set on touch-down and cleared when the finger
		/// lifts or no touch is left.
		/// </summary>
		Slider _held;

		void Update()
		{
			// With no fingers down, any drag ends, even if the Ended phase was never seen.
			if (Input.touchCount == 0)
			{
				_held = null;
				return;
			}
			// Only the first touch is read; any other fingers are ignored.
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				// A slider is picked only at touch-down; a touch that starts elsewhere never drags
				// a slider it later crosses.
				_held = Under<Slider>(touch.position);
			}
			if (_held != null)
			{
				RectTransform rect = (RectTransform)_held.transform;
				rect.GetWorldCorners(_corners);
				// InverseLerp clamps to 0..1, so a finger past either end pins the slider at min
				// or max. For a slider spanning x 440 to 840, a touch at x 540 gives 0.25.
				float along = Mathf.InverseLerp(_corners[0].x, _corners[2].x, touch.position.x);
				// With a 0..1 range, that 0.25 sets the value to 0.25.
				_held.value = Mathf.Lerp(_held.minValue, _held.maxValue, along);
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				Button button = Under<Button>(touch.position);
				if (button != null)
				{
					button.onClick.Invoke();
				}
			}
			// The hold is cleared after the final value is applied, so the lift position still
			// moves the slider.
			if (touch.phase == TouchPhase.Ended)
			{
				_held = null;
			}
		}

		/// <summary>The first active control of that kind whose screen rect holds the point.</summary>
		T Under<T>(Vector2 at) where T : Selectable
		{
			// If controls overlap, whichever comes first in FindObjectsOfType's order wins.
			foreach (T control in FindObjectsOfType<T>())
			{
				RectTransform rect = control.transform as RectTransform;
				// Controls without a RectTransform, and controls that are inactive or disabled,
				// are skipped.
				if (rect == null || !control.isActiveAndEnabled)
				{
					continue;
				}
				rect.GetWorldCorners(_corners);
				// The edges count as inside, so a point on the border hits.
				if (at.x >= _corners[0].x && at.x <= _corners[2].x && at.y >= _corners[0].y && at.y <= _corners[2].y)
				{
					return control;
				}
			}
			return null;
		}
	}
}
