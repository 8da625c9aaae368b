/*
 * Drives a menu globe that spins idly and then, using iTween, turns to face one of four zones and
 * one of eight level dots within the chosen zone. Renderer materials are swapped to mark which
 * zone or dot is selected and which are locked. Zone changes run highlightZone, then rotateToZone
 * (sometimes after a short extra rotation), then showZoneInfo as an iTween completion callback, so
 * _zoneIndex changes only inside rotateToZone. enterLevelMode must come after a zone is chosen:
 * setZoneVars points the shared _curr* fields at that zone's dots, holder, angles and level kinds,
 * and setLevelStates computes the highest selectable level, which bounds cycling in
 * highlightLevel. Breadcrumbs and the collectible panels are refreshed from StatsManager with each
 * move.
 */
using UnityEngine;
using System.Collections;

public class GlobeManager : MonoBehaviour
{
	/// <summary>
	/// Each zone's dot array is indexed by local level 0 to 7, in the same order as that zone's
	/// angle table and its LevelTypes array.
	/// </summary>
	public GameObject[] dotsZone1;
	public GameObject[] dotsZone2;
	public GameObject[] dotsZone3;
	public GameObject[] dotsZone4;
	/// <summary>
	/// Each dot material array uses index 0 for a deselected dot, 1 for the highlighted dot and 2
	/// for a locked dot.
	/// </summary>
	public Material[] dotMaterialsNormal;
	public Material[] dotMaterialsSpeed;
	public Material[] dotMaterialsDisaster;
	public GameObject dotHolderZone1;
	public GameObject dotHolderZone2;
	public GameObject dotHolderZone3;
	public GameObject dotHolderZone4;
	/// <summary>
	/// Indexed by zone; the selected variants are applied once enterLevelMode runs.
	/// </summary>
	public Material[] zoneMaterials;
	public Material[] zoneSelectedMaterials;
	public GameObject lockedZonePadlock;
	public AudioClip lockedZoneAudio;
	public Material defaultMaterial;
	public GameObject[] DisasterPatches;

	public GameObject levelUnlockedEffect;
	public AudioClip levelUnlockedAudio;
	public GameObject zoneUnlockedEffect;
	public AudioClip zoneUnlockedAudio;
	public AudioSource AudioEffectSource;

	public GameObject CollectiblesLevel;
	public GameObject CollectiblesZone;

	public SpriteText ZoneHoopsNeeded;
	public SpriteText ZoneStarsNeeded;

	// medals
	public Material[] MedalMaterials;

	// level data
	public GameObject LevelMedal;
	public GameObject LevelHoopsObject;
	public GameObject LevelStarsObject;
	public SpriteText LevelScore;
	public SpriteText LevelHoopsGot;
	public SpriteText LevelHoopsTotal;
	public SpriteText LevelStarsGot;
	public SpriteText LevelStarsTotal;

	/// <summary>
	/// Used for globe rotations, and halved for dot scale tweens (0.2 gives 0.1 seconds).
	/// </summary>
	public float zoneRotateTime = 0.2f;
	public iTween.EaseType easeTypeZoneRotate = iTween.EaseType.easeInOutQuad;

	private MainMenuManager _mainMenu;

	private Vector3[] _zoneRotations;
	private Vector3[] _zone1DotRots;
	private Vector3[] _zone2DotRots;
	private Vector3[] _zone3DotRots;
	private Vector3[] _zone4DotRots;
	private GameObject[] _currDotsZone;
	private GameObject _currDotHolder;
	private Vector3[] _currZoneDotRots;
	private LevelTypes.LevelKinds[] _currLevelTypes;

	private SpriteText _subCrumb;
	private SpriteText _subSubCrumb;
	private SpriteText _subCrumbHeader;
	private SpriteText _subSubCrumbHeader;

	const int ZONE_LEVELS = 8;

	/// <summary>
	/// Highest selectable local level in the current zone, clamped to at most 7; it goes negative
	/// when the player has not reached the zone.
	/// </summary>
	private int _adjustedLevelIndex;
	private int _zoneStartIndex;

	private GameObject _levelDot;

	private int _zoneIndex;
	public int ZoneIndex {
		get { return _zoneIndex; }
		set { _zoneIndex = value; }
	}

	private int _levelIndex;
	public int LevelIndex {
		get { return _levelIndex; }
		set { _levelIndex = value; }
	}
	/// <summary>
	/// Indexes the current zone's dots by the local level index, so it follows whichever zone
	/// setZoneVars last selected.
	/// </summary>
	public GameObject LevelDot {
		get { return _currDotsZone[_levelIndex]; }
	}

	// Use this for initialization
	void Start ()
	{
		_mainMenu = MainMenuManager.Instance;

		_subCrumb = GameObject.Find ("SubCrumb").GetComponent<SpriteText> ();
		_subSubCrumb = GameObject.Find ("SubSubCrumb").GetComponent<SpriteText> ();
		_subCrumbHeader = GameObject.Find ("SubCrumbHeader").GetComponent<SpriteText> ();
		_subSubCrumbHeader = GameObject.Find ("SubSubCrumbHeader").GetComponent<SpriteText> ();

		_zoneIndex = 0;
		setZoneVars ();
		_levelIndex = 0;
	
		// Target Euler angles for the whole globe, one per zone, read by rotateToZone with
		// _zoneIndex.
		_zoneRotations = new Vector3[4];
		_zoneRotations [0] = new Vector3 (342, 236, 8);
		_zoneRotations [1] = new Vector3 (57, 161, 63);
		_zoneRotations [2] = new Vector3 (49, 334, 40);
		_zoneRotations [3] = new Vector3 (4, 271, 89);

		// Per-zone tables of globe angles that bring each level dot into view; highlightLevel
		// reads the current table with _levelIndex.
		_zone1DotRots = new Vector3[ZONE_LEVELS];
		_zone1DotRots [0] = new Vector3 (350, 228, 17);
		_zone1DotRots [1] = new Vector3 (346, 227, 12);
		_zone1DotRots [2] = new Vector3 (344, 248, 12);
		_zone1DotRots [3] = new Vector3 (339, 258, -9);
		_zone1DotRots [4] = new Vector3 (333, 247, -13);
		_zone1DotRots [5] = new Vector3 (327, 227, -4);
		_zone1DotRots [6] = new Vector3 (330, 198, 18);
		_zone1DotRots [7] = new Vector3 (339, 210, 31);

		_zone2DotRots = new Vector3[ZONE_LEVELS];
		_zone2DotRots [0] = new Vector3 (32, 197, 78);
		_zone2DotRots [1] = new Vector3 (60, 120, 50);
		_zone2DotRots [2] = new Vector3 (55, 116, 64);
		_zone2DotRots [3] = new Vector3 (48, 148, 71);
		_zone2DotRots [4] = new Vector3 (52, 222, 81);
		_zone2DotRots [5] = new Vector3 (29, 211, 60);
		_zone2DotRots [6] = new Vector3 (28, 191, 86);
		_zone2DotRots [7] = new Vector3 (58, -210, -263);

		_zone3DotRots = new Vector3[ZONE_LEVELS];
		_zone3DotRots [0] = new Vector3 (352, 349, 47);
		_zone3DotRots [1] = new Vector3 (22, 2, 44);
		_zone3DotRots [2] = new Vector3 (34, 10, 34);
		_zone3DotRots [3] = new Vector3 (59, 340, 11);
		_zone3DotRots [4] = new Vector3 (80, 249, 302);
		_zone3DotRots [5] = new Vector3 (49, 317, 18);
		_zone3DotRots [6] = new Vector3 (31, 319, 23);
		_zone3DotRots [7] = new Vector3 (10, 323, 20);

		_zone4DotRots = new Vector3[ZONE_LEVELS];
		_zone4DotRots [0] = new Vector3 (353, 294, 91);
		_zone4DotRots [1] = new Vector3 (13, 296, 76);
		_zone4DotRots [2] = new Vector3 (25, 268, 66);
		_zone4DotRots [3] = new Vector3 (43, 250, 59);
		_zone4DotRots [4] = new Vector3 (46, 257, 93);
		_zone4DotRots [5] = new Vector3 (53, 227, 73);
		_zone4DotRots [6] = new Vector3 (55, 242, 99);
		_zone4DotRots [7] = new Vector3 (36, 273, 117);
	}

    void Update()
    {
		// The idle spin only runs while no play option is selected and the menu is in its Play
		// state, at 20 degrees per second about both axes, scaled by deltaTime so it is frame-rate
		// independent.
		MainMenuManager.MenuPlayStates state = _mainMenu.MenuPlayState;
		switch (state) {
		case MainMenuManager.MenuPlayStates.Unselected:
			switch (_mainMenu.MenuState) {
			case MainMenuManager.MenuStates.Play:
				transform.Rotate(Vector3.right * 20f * Time.deltaTime);
				transform.Rotate(Vector3.up * 20f * Time.deltaTime);
				break;
			}
			break;
		}
    }

	/// <summary>
	/// Leaves level mode and returns to zone view; the zone material is applied only when
	/// StatsManager.Zone is at least this zone index.
	/// </summary>
	public void enterZoneMode ()
	{
		FTCore.Instance.ShowSelectionInfo(true);
		highlightZone (_zoneIndex);

		int maxZone = StatsManager.Instance.Zone;
		if (maxZone >= _zoneIndex) {
			GetComponent<Renderer> ().sharedMaterial = zoneMaterials [_zoneIndex];
		}
		_currDotHolder.SetActive (false);
		// Must run before _levelIndex is reset so the dot that was highlighted gets its normal
		// material and scale back; swapping the two lines would restore dot 0 instead.
		deSelectCurrLevel ();
		_levelIndex = 0;
	}

	public void nextZone ()
	{
		highlightZone (_zoneIndex + 1);
	}
	
	public void prevZone ()
	{
		highlightZone (_zoneIndex - 1);
	}
	
	/// <summary>
	/// Indexes wrap around: -1 becomes 3 and 4 becomes 0, so prevZone from zone 0 goes to zone 3.
	/// </summary>
	public void highlightZone (int zInd)
	{
		// Any padlock tween is stopped and the padlock hidden here; showZoneInfo shows it again
		// only when the target zone is locked.
		iTween.Stop(lockedZonePadlock);
		lockedZonePadlock.active = false;
		Hashtable paramsObj = new Hashtable();
		if (zInd < 0) {
			zInd = 3;
		} 
		if (zInd > 3) {
			zInd = 0;
		}
		Debug.Log ("rotate to zone : " + zInd);
		// Moving from zone 1 to zone 2 first snaps the y angle to 150 in 0.005 seconds, and the
		// full zoneRotateTime rotation to zone 2 then starts from that angle.
		if (zInd == 2 &&  _zoneIndex == 1)
		{
			Vector3 newRots = new Vector3(gameObject.transform.rotation.eulerAngles.x, 150, gameObject.transform.rotation.eulerAngles.z);
			
			paramsObj.Add("zInd", zInd);
			paramsObj.Add("time", zoneRotateTime);
			
			Hashtable rotParams = new Hashtable();
			rotParams.Add("rotation", newRots);
			rotParams.Add("easetype", iTween.EaseType.linear);
			rotParams.Add("time", 0.005f);
			rotParams.Add("oncompletetarget", gameObject);
			rotParams.Add("oncompleteparams", paramsObj);
			rotParams.Add("oncomplete", "rotateToZone");
			
			iTween.RotateTo(gameObject, rotParams);
		}
		else if ( zInd == 1 && _zoneIndex == 2)
		{
			Vector3 newRots = new Vector3(57, 153, 63);
			
			paramsObj.Add("zInd", zInd);
			paramsObj.Add("time", 0.025f);
			
			Hashtable rotOutParams = new Hashtable();
			rotOutParams.Add("rotation", newRots);
			rotOutParams.Add("easetype", iTween.EaseType.linear);
			rotOutParams.Add("time", zoneRotateTime-0.025f);
			rotOutParams.Add("oncompletetarget", gameObject);
			rotOutParams.Add("oncompleteparams", paramsObj);
			rotOutParams.Add("oncomplete", "rotateToZone");
			
			iTween.RotateTo(gameObject, rotOutParams);
		}
		else
		{
			paramsObj.Add("zInd", zInd);
			paramsObj.Add("time", zoneRotateTime);
			rotateToZone(paramsObj);
		}

		// Crumbs and panels are cleared at once, while showZoneInfo sets the zone crumb again only
		// after the rotation ends.
		addSubCrumb (string.Empty);
		addSubSubCrumb (string.Empty);

		hideLevelStats ();
		hideZoneUnlockStats ();
	}

	/// <summary>
	/// Called directly or as an iTween oncomplete handler with paramsObj; the unboxing casts
	/// require "zInd" to hold a boxed int and "time" a boxed float, and any other boxed type throws
	/// InvalidCastException.
	/// </summary>
	private void rotateToZone (Hashtable paramsObj)
	{
		_zoneIndex = (int)paramsObj["zInd"];
		float rotateTime = (float)paramsObj["time"];

		Debug.Log ("_zoneIndex = " + _zoneIndex);
		Debug.Log ("time = " + rotateTime);
		Hashtable pObj = new Hashtable();
		pObj.Add("showZoneMaterial", true);

		Hashtable rotateObj = new Hashtable();
		rotateObj.Add("rotation", _zoneRotations[_zoneIndex]);
		rotateObj.Add("easetype", easeTypeZoneRotate);
		rotateObj.Add("time", rotateTime);
		rotateObj.Add("oncompletetarget", gameObject);
		rotateObj.Add("oncompleteparams", pObj);
		rotateObj.Add("oncomplete", "showZoneInfo");
		iTween.RotateTo(gameObject, rotateObj);
	}

	/// <summary>
	/// A zone counts as unlocked when StatsManager.Zone is at least ZoneIndex; with Zone = 1, zones
	/// 0 and 1 show their material and name and zones 2 and 3 show the padlock.
	/// </summary>
	public void showZoneInfo (Hashtable paramsObj)
	{
		// Assign zone material on complete so we don't see the zone too early on big rotations	
		bool showZoneMaterial = (bool)paramsObj["showZoneMaterial"];

		int maxZone = StatsManager.Instance.Zone;
		if (maxZone >= ZoneIndex) {
			if (showZoneMaterial) {
				GetComponent<Renderer> ().sharedMaterial = zoneMaterials [_zoneIndex];	
			}
			switch (_zoneIndex) {
			case 0:
				addSubCrumb (Locale.Text (Locale.L.ZONE_1));
				break;
			case 1:
				addSubCrumb (Locale.Text (Locale.L.ZONE_2));
				break;
			case 2:
				addSubCrumb (Locale.Text (Locale.L.ZONE_3));
				break;
			case 3:
				addSubCrumb (Locale.Text (Locale.L.ZONE_4));
				break;
			}
		} else {
			// For a locked zone the padlock grows from zero to full size with a spring ease over
			// 0.2 seconds, the lock sound plays, and the crumb reads the locked text.
			GetComponent<Renderer> ().sharedMaterial = defaultMaterial;
			lockedZonePadlock.transform.localScale = Vector3.zero;
			lockedZonePadlock.active = true;
			Hashtable scaleVector = new Hashtable ();
			scaleVector.Add ("time", 0.2f);
			scaleVector.Add ("scale", new Vector3 (1, 1, 1));
			scaleVector.Add ("easetype", iTween.EaseType.spring);
			iTween.ScaleTo (lockedZonePadlock, scaleVector);
			AudioEffectSource.PlayOneShot(lockedZoneAudio);
			addSubCrumb (Locale.Text (Locale.L.LOCKED));
		}
	}

	/// <summary>
	/// With StatsManager.Level 11 in zone 1, the start index is 8 and 11 - 8 - 1 = 2, so dots 0 to
	/// 2 stay selectable and dots 3 to 7 get the locked material.
	/// </summary>
	public void setLevelStates ()
	{
		_zoneStartIndex = ZoneIndex * ZONE_LEVELS;

		// adjust the current level to its corresponding zone
		int maxLevel = StatsManager.Instance.Level;
		_adjustedLevelIndex = maxLevel - _zoneStartIndex - 1;

		// If the mission mode has been beaten, the level will be higher than is valid for the zone's levels
		if (_adjustedLevelIndex > 7) {
			_adjustedLevelIndex = 7;
		}

		// loop through the levels of the current zone
		for (int i = 0; i < ZONE_LEVELS; i++) {
			// if the levels are locked, change the dot material to dark
			if (i > _adjustedLevelIndex) {
				// Only dots above the limit are changed here; other dots keep whatever material
				// they already have.
				switch(_currLevelTypes[i]){
				case LevelTypes.LevelKinds.Normal:
					_currDotsZone [i].GetComponent<Renderer> ().sharedMaterial = dotMaterialsNormal [2];
					break;
				case LevelTypes.LevelKinds.Speed:
					_currDotsZone [i].GetComponent<Renderer> ().sharedMaterial = dotMaterialsSpeed [2];
					break;
				case LevelTypes.LevelKinds.Disaster:
					_currDotsZone[i].GetComponent<Renderer>().sharedMaterial = dotMaterialsDisaster[2];
					break;
				default:break;
				}
			}
		}
	}

	/// <summary>
	/// setZoneVars must run before setLevelStates, which reads _currLevelTypes and _currDotsZone,
	/// and setLevelStates must run before highlightLevel, which wraps against _adjustedLevelIndex.
	/// </summary>
	public void enterLevelMode (bool showParticles)
	{
		Debug.Log ("E: GlobeManager:enterLevelMode");
		setZoneVars ();

		setLevelStates ();

		_currDotHolder.SetActive (true);

		GetComponent<Renderer> ().sharedMaterial = zoneSelectedMaterials [ZoneIndex];
		highlightLevel (_levelIndex, showParticles);
		// The zone unlock panel is skipped once StatsManager.Zone equals 3.
		if (StatsManager.Instance.Zone != 3) {
			showZoneUnlockStats ();
		}
	}
	
	/// <summary>
	/// An index outside 0 to 3 matches no case and leaves the previous zone's references in place.
	/// </summary>
	private void setZoneVars ()
	{
		switch (_zoneIndex) {
		case 0: 
			_currDotsZone = dotsZone1;
			_currDotHolder = dotHolderZone1;
			_currZoneDotRots = _zone1DotRots;
			_currLevelTypes = LevelTypes.Zone1;
			break;
		case 1:
			_currDotsZone = dotsZone2;
			_currDotHolder = dotHolderZone2;
			_currZoneDotRots = _zone2DotRots;
			_currLevelTypes = LevelTypes.Zone2;
			break;
		case 2:
			_currDotsZone = dotsZone3;
			_currDotHolder = dotHolderZone3;
			_currZoneDotRots = _zone3DotRots;
			_currLevelTypes = LevelTypes.Zone3;
			break;
		case 3:
			_currDotsZone = dotsZone4;
			_currDotHolder = dotHolderZone4;
			_currZoneDotRots = _zone4DotRots;
			_currLevelTypes = LevelTypes.Zone4;
			break;
		}
	}

	/// <summary>
	/// The thresholds add up, so Level 14 turns on patches 0 and 1; this method only activates
	/// patches and never hides them.
	/// </summary>
	public void checkDisasterPatches ()
	{
		// show the disaster levels we've unlocked
		int maxLevel = StatsManager.Instance.Level;

		if (maxLevel >= 6) {
			DisasterPatches [0].SetActive (true);
		}
		if (maxLevel >= 14) {
			DisasterPatches [1].SetActive (true);
		}
		if (maxLevel >= 22) {
			DisasterPatches [2].SetActive (true);
		}
		if (maxLevel >= 30) {
			DisasterPatches [3].SetActive (true);
		}
	}

	/// <summary>
	/// Wrapping past either end is handled by highlightLevel.
	/// </summary>
	public void nextLevel ()
	{
		highlightLevel (_levelIndex + 1, false);
	}
	
	public void prevLevel ()
	{
		highlightLevel (_levelIndex - 1, false);
	}

	/// <summary>
	/// Puts the current dot back to material 0 and scales it back to 1 over half of zoneRotateTime;
	/// a level kind outside the three cases keeps its material but is still scaled.
	/// </summary>
	public void deSelectCurrLevel ()
	{
		switch(_currLevelTypes[_levelIndex]){
		case LevelTypes.LevelKinds.Normal:
			_currDotsZone [_levelIndex].GetComponent<Renderer> ().sharedMaterial = dotMaterialsNormal [0];
			break;
		case LevelTypes.LevelKinds.Speed:
			_currDotsZone [_levelIndex].GetComponent<Renderer> ().sharedMaterial = dotMaterialsSpeed [0];
			break;
		case LevelTypes.LevelKinds.Disaster:
			_currDotsZone[_levelIndex].GetComponent<Renderer>().sharedMaterial = dotMaterialsDisaster[0];
			break;
		default:break;
		}
		Hashtable scaleVector = new Hashtable ();
		scaleVector.Add ("scale", new Vector3 (1f, 1f, 1f));
		scaleVector.Add ("easetype", easeTypeZoneRotate);
		scaleVector.Add ("time", zoneRotateTime / 2);
		iTween.ScaleTo (_currDotsZone [_levelIndex], scaleVector);
	}

	/// <summary>
	/// The old dot is deselected first because _levelIndex is overwritten right after.
	/// </summary>
	public void highlightLevel (int lInd, bool showParticles)
	{
		deSelectCurrLevel ();

		_levelIndex = lInd;

		// With _adjustedLevelIndex 2, going next from 2 reaches 3 and wraps to 0, and going back
		// from 0 reaches -1 and wraps to 2.
		if (_levelIndex < 0) {
			_levelIndex = _adjustedLevelIndex;
		} else if (_levelIndex > _adjustedLevelIndex) {
			_levelIndex = 0;
		}

		// When particles are requested, the dot highlight waits until the rotation finishes and
		// showLevelParticleFx runs.
		if (!showParticles) {
			highlightLevelDot ();
		}

		Vector3 newRots = _currZoneDotRots [_levelIndex];
		
		Hashtable rotateVector = new Hashtable ();
		rotateVector.Add ("rotation", newRots);
		rotateVector.Add ("easetype", easeTypeZoneRotate);
		rotateVector.Add ("time", zoneRotateTime);
		if (showParticles) {
			// play the zone unlocked FX first
			if (_levelIndex == 0) {
				showZoneParticleFx ();
			}
			rotateVector.Add ("oncompletetarget", gameObject);
			rotateVector.Add ("oncomplete", "showLevelParticleFx");
		}
		iTween.RotateTo (gameObject, rotateVector);

		// The crumb shows the level as 1-based, so index 0 reads "1".
		addSubSubCrumb ((_levelIndex + 1).ToString());
		
		showLevelStats ();
	}
	
	/// <summary>
	/// Applies material 1 and enlarges the dot to 1.5 in x and y while z stays at 1.
	/// </summary>
	private void highlightLevelDot ()
	{
		switch(_currLevelTypes[_levelIndex]){
		case LevelTypes.LevelKinds.Normal:
			_currDotsZone [_levelIndex].GetComponent<Renderer> ().sharedMaterial = dotMaterialsNormal [1];
			break;
		case LevelTypes.LevelKinds.Speed:
			_currDotsZone [_levelIndex].GetComponent<Renderer> ().sharedMaterial = dotMaterialsSpeed [1];
			break;
		case LevelTypes.LevelKinds.Disaster:
			_currDotsZone[_levelIndex].GetComponent<Renderer>().sharedMaterial = dotMaterialsDisaster[1];
			break;
		default:break;
		}
		
		Hashtable scaleVector = new Hashtable ();
		scaleVector.Add ("scale", new Vector3 (1.5f, 1.5f, 1f));
		scaleVector.Add ("easetype", easeTypeZoneRotate);
		scaleVector.Add ("time", zoneRotateTime / 2);
		iTween.ScaleTo (_currDotsZone [_levelIndex], scaleVector);
	}

	public void showLevelParticleFx ()
	{
		// The effect is spawned at the dot's position and rotation and given the dot's parent
		// transform.
		GameObject effect = (GameObject)Instantiate(levelUnlockedEffect, _currDotsZone[_levelIndex].transform.position, _currDotsZone[_levelIndex].transform.rotation);
		effect.transform.parent = _currDotsZone[_levelIndex].transform.parent;
		highlightLevelDot ();

		AudioEffectSource.PlayOneShot (levelUnlockedAudio);
	}

	public void showZoneParticleFx ()
	{
		// The zone effect appears 250 units toward negative z from the globe's position, with no
		// rotation.
		Vector3 pos = transform.position;
		pos.z -= 250;
		Instantiate(zoneUnlockedEffect, pos, Quaternion.identity);

		AudioEffectSource.PlayOneShot(zoneUnlockedAudio);
	}

	/// <summary>
	/// Records the zone being played in StatsManager, then hides the dots and both stat panels.
	/// </summary>
	public void selectLevel ()
	{
		StatsManager.Instance.ZoneBeingPlayed = _zoneIndex;
		_currDotHolder.SetActive (false);
		hideLevelStats ();
		hideZoneUnlockStats ();
	}

	/// <summary>
	/// A non-empty message sets the header to the zone label, and an empty one clears both header
	/// and crumb; each text is written only when it differs from the current text.
	/// </summary>
	private void addSubCrumb (string crumbMsg)
	{
		if (crumbMsg != string.Empty) {
			if (_subCrumbHeader.Text != Locale.Text(Locale.L.MENU_ZONE)) {
				_subCrumbHeader.Text = Locale.Text(Locale.L.MENU_ZONE);
			}
		} else if (_subCrumbHeader.Text != string.Empty) {
			_subCrumbHeader.Text = string.Empty;
		}
		if (_subCrumb.Text != crumbMsg) {
			_subCrumb.Text = crumbMsg;
		}
	}

	/// <summary>
	/// Works like addSubCrumb but for the level header and crumb.
	/// </summary>
	private void addSubSubCrumb (string crumbMsg)
	{
		if (crumbMsg != string.Empty) {
			if (_subSubCrumbHeader.Text != Locale.Text(Locale.L.MENU_LEVEL)) {
				_subSubCrumbHeader.Text = Locale.Text(Locale.L.MENU_LEVEL);
			}
		} else if (_subSubCrumbHeader.Text != string.Empty) {
			_subSubCrumbHeader.Text = string.Empty;
		}
		if (_subSubCrumb.Text != crumbMsg) {
			_subSubCrumb.Text = crumbMsg;
		}
	}

	private void showLevelStats()
	{
		// Zone 1 arrays are the default, so a zone index outside 1 to 3 falls back to them.
		int[] levelHoopsNeeded = LevelCollectibles.Zone1Hoops;
		int[] levelStarsNeeded = LevelCollectibles.Zone1Stars;
		switch(_zoneIndex){
		case 1:
			levelHoopsNeeded = LevelCollectibles.Zone2Hoops;
			levelStarsNeeded = LevelCollectibles.Zone2Stars;
			break;
		case 2:
			levelHoopsNeeded = LevelCollectibles.Zone3Hoops;
			levelStarsNeeded = LevelCollectibles.Zone3Stars;
			break;
		case 3:
			levelHoopsNeeded = LevelCollectibles.Zone4Hoops;
			levelStarsNeeded = LevelCollectibles.Zone4Stars;
			break;
		}

		StatsManager sm = StatsManager.Instance;

		// Saved levels use a global index, for example zone 2, level 3 gives 3 + 2 * 8 = 19, while
		// the hoop and star totals below use the local _levelIndex.
		int levelToShow = _levelIndex + _zoneIndex * ZONE_LEVELS;
		SaveLevel level = sm.GetSavedLevel (levelToShow);

		// don't show anything if the level is a disaster level. Or if there is no score yet
		if (level.Type == LevelTypes.LevelKinds.Disaster) {
			CollectiblesLevel.SetActive (false);
			return;
		}

		// MedalMaterials is indexed by the saved medal (None, Bronze, Silver, Gold).
		int medalIndex = (int)level.Medal;
		LevelMedal.GetComponent<Renderer>().material = MedalMaterials[medalIndex];

		// if this is a speed run level, update that score
		if (level.Type == LevelTypes.LevelKinds.Speed) {
			// don't show anything if there's no score yet
			if(level.LevelTime == 0){
				CollectiblesLevel.SetActive (false);
				return;
			}

			CollectiblesLevel.SetActive (true);
			LevelHoopsObject.SetActive(false);
			LevelStarsObject.SetActive(false);

			// > show the time taken for the level
			LevelScore.Text = level.LevelTime.ToString () + "s";

			LevelStarsGot.Text = LevelStarsTotal.Text = LevelHoopsTotal.Text = LevelHoopsGot.Text = string.Empty;
		} else {
			// For other levels a score of 0 hides the panel.
			if(level.Score == 0){
				CollectiblesLevel.SetActive (false);
				return;
			}
			CollectiblesLevel.SetActive (true);
			LevelHoopsObject.SetActive(true);
			LevelStarsObject.SetActive(true);

			// > show the level's score
			LevelScore.Text = level.Score.ToString ();

			// > show how many hoops were got and the total
			LevelHoopsGot.Text = level.Hoops.ToString ();

			// adjust the start position of the total hoops to be continually after the hoops got position
			Vector3 gotTotalHoops = LevelHoopsTotal.gameObject.transform.position;
			// The total is placed right after the count: a count at x = 10 with a bounds width of
			// 3 puts the total at x = 13.
			gotTotalHoops.x = LevelHoopsGot.gameObject.transform.position.x + (LevelHoopsGot.gameObject.GetComponent<Renderer>().bounds.max.x - LevelHoopsGot.gameObject.GetComponent<Renderer>().bounds.min.x);
			LevelHoopsTotal.gameObject.transform.position = gotTotalHoops;
			LevelHoopsTotal.Text = "/" + levelHoopsNeeded [_levelIndex].ToString ();

			// > show how many stars were got and the total
			LevelStarsGot.Text = level.Stars.ToString ();
			
			// adjust the start position of the total stars to be continually after the stars got position
			Vector3 gotTotalStars = LevelStarsTotal.gameObject.transform.position;
			// The star total is laid out the same way as the hoop total.
			gotTotalStars.x = LevelStarsGot.gameObject.transform.position.x + (LevelStarsGot.gameObject.GetComponent<Renderer>().bounds.max.x - LevelStarsGot.gameObject.GetComponent<Renderer>().bounds.min.x);
			LevelStarsTotal.gameObject.transform.position = gotTotalStars;
			LevelStarsTotal.Text = "/" + levelStarsNeeded [_levelIndex].ToString ();
		}
	}
	
	private void showZoneUnlockStats ()
	{
		int hoopsToProgress = StatsManager.Instance.ZoneHoopsToProgress(_zoneIndex);
		int starsToProgress = StatsManager.Instance.ZoneStarsToProgress(_zoneIndex);
		
		Debug.Log ("showZoneUnlockStats : " + hoopsToProgress + " / " + starsToProgress);
		// When nothing is left to collect, the panel is not activated and stays as the hide
		// methods left it.
		if(hoopsToProgress == 0 && starsToProgress == 0){
			return;
		}
		
		CollectiblesZone.SetActive (true);
		ZoneHoopsNeeded.Text = hoopsToProgress.ToString ();
		ZoneStarsNeeded.Text = starsToProgress.ToString ();
	}
	
	private void hideZoneUnlockStats ()
	{
		// Deactivates only when active, using the GameObject active flag.
		if (CollectiblesZone.active) {
			CollectiblesZone.SetActive (false);
		}
	}

	private void hideLevelStats ()
	{
		if (CollectiblesLevel.active) {
			CollectiblesLevel.SetActive (false);
		}
	}

	/// <summary>
	/// Reverses what enterZoneMode set: the plain material is restored and the selection info is
	/// hidden.
	/// </summary>
	public void zoomedOut ()
	{
		GetComponent<Renderer> ().sharedMaterial = defaultMaterial;
		FTCore.Instance.ShowSelectionInfo (false);
	}
}
