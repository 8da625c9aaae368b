/*
 * Drives the settings screen: a music slider, an sfx slider and a pair of mouse/keys control
 * toggles, selectable by pad or mouse. DisplaySettings loads saved values from StatsManager and
 * highlights control 0; nextSetting and prevSetting move the highlight, and increaseSetting steps
 * the selected slider or flips the toggles. Volume changes go live through MainMenuManager, with
 * the sfx slider also driving a demo sound, and hideSettings writes the chosen values back to
 * StatsManager and stops the demo.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPage : MonoBehaviour
{
	public SpriteText musicLabel;
    public SpriteText sfxLabel;

    public GameObject musicLabelBg;
    public GameObject sfxLabelBg;
    
	public GameObject settingsHolder;
	
	/// <summary>
	/// Step for each increaseSetting call: 50 steps take a slider from 0 to 1.
	/// </summary>
	private float _sliderChange = 0.02f;
	public float HighScale = 1.0f;
	public float LowScale = 0.6f;
	public float HighLightTime = 0.2f;
	public iTween.EaseType HighLightEase = iTween.EaseType.easeInOutQuad; 
	
	public GameObject[] controlHolders;
	public Slider[] sliderControls;
	
	public Material[] sliderOffMaterials;
	public Material[] sliderOnMaterials;
	
	public GameObject[] sliderGameObjects;
	
	public Material SelectedFontMaterial;
	public Material DeSelectedFontMaterial;
	
	public Material SelectedBgMaterial;
	public Material DeSelectedBgMaterial;

	public GameObject[] Titles;
	public GameObject[] TitleBgs;
	
	public MainMenuManager _mainMenuManager;
	public AudioClip AudioHighlight;
	public AudioClip AudioChange;

    public UIStateToggleBtn ControlsMouseToggle,ControlsKeysToggle;
    public GameObject SliderUIControls;

	/// <summary>
	/// Number of selectable controls, taken from controlHolders; nextSetting and prevSetting wrap
	/// _controlIndex within it, and index 2 is treated as the control toggles.
	/// </summary>
	private int _totalControls;
	private int _controlIndex;
	/// <summary>
	/// Demo sound created on the first activateControl(1) and reused after that; its volume follows
	/// the sfx slider so the level can be heard.
	/// </summary>
	private AudioSource _sfxDemoSource;
	private Slider _activeSlider;
	private FTAudioManager _audioManager;
	private bool _isShowing;
	
	private bool _pcMouseControl;
	private float _musicVol;
	private float _sfxVol;

	public void Start()
	{
		_audioManager = (FTAudioManager)FindObjectOfType(typeof(FTAudioManager));
		
		_totalControls = controlHolders.Length;
		DisplaySettings();
	}
	
	public void DisplaySettings()
	{	
        settingsHolder.SetActiveRecursively(true);
        _totalControls = controlHolders.Length;
		
        populateSettingsFields();
		
        // Saved levels are loaded before activateControl(0), so the music volume it sends to the
        // menu manager is the saved one.
        setSavedSettings();
        iTween.FadeFrom(settingsHolder, iTween.Hash("alpha", 0f, "easetype", iTween.EaseType.easeOutQuad, "time", 0.4f));
		
		controlHolders[0].transform.localScale = new Vector3(LowScale, LowScale, 1.0f);
		controlHolders[1].transform.localScale = new Vector3(LowScale, LowScale, 1.0f);
		_controlIndex = 0;
		activateControl(0);
		deActivateControl(1);

        // On 16:9 screens the two sliders are enlarged to 1.1 and moved: sfx 10 right and 10 down,
        // music 13 up, in anchored units.
        if (FTCore.Instance.AspectRatio == FTCore.Aspect.sixteennine)
        {
            RectTransform sfxTrans = SliderUIControls.transform.Find("Slider_Sfx").GetComponent<RectTransform>();
            RectTransform musicTrans = SliderUIControls.transform.Find("Slider_Music").GetComponent<RectTransform>();

            sfxTrans.localScale = musicTrans.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            Vector2 posSfx = sfxTrans.anchoredPosition;
            Vector2 posMusic = musicTrans.anchoredPosition;

            posSfx.y -= 10.0f;
            posSfx.x += 10.0f;
            sfxTrans.anchoredPosition = posSfx;

            posMusic.y += 13.0f;
            musicTrans.anchoredPosition = posMusic;

        }

	}

    public void ActivateControls()
    {
        SliderUIControls.SetActive(true);
        setSavedSettings();
        // If the sfx control was left selected, the demo sound restarts at the slider's volume;
        // _sfxDemoSource must already exist from activateControl(1).
        if (_controlIndex == 1)
		{
			_sfxDemoSource.Play();
			_sfxDemoSource.volume = sliderControls[_controlIndex].value;
		}
    }
		
	private void setSavedSettings()
	{
		StatsManager statsManager = StatsManager.Instance;
		sliderControls[0].value = statsManager.MusicLevel;
		sliderControls[1].value = statsManager.SfxLevel;
		_pcMouseControl = statsManager.PcMouseControl;
		Debug.Log ("musiclevel = "+statsManager.MusicLevel);
	}
	
	private void populateSettingsFields()
	{
		musicLabel.Text = Locale.Text(Locale.L.MUSIC_VOL);
		sfxLabel.Text = Locale.Text(Locale.L.SFX_VOL);
        ScaleBg(musicLabelBg, musicLabel.gameObject);
        ScaleBg(sfxLabelBg, sfxLabel.gameObject);
	}

    /// <summary>
    /// Centres the background horizontally on the text's rendered bounds and sets its x scale from
    /// the text's extent right of its pivot divided by 58, e.g. an extent of 116 gives a scale of
    /// 2.
    /// </summary>
    void ScaleBg(GameObject textBg, GameObject textHolder)
    {
        Vector3 pos = textBg.transform.position;
        pos.x = textHolder.GetComponent<Renderer>().bounds.center.x;
        textBg.transform.position = pos;
        Vector3 scale = textBg.transform.localScale;
        scale.x = (textHolder.GetComponent<Renderer>().bounds.max.x - textHolder.transform.position.x) / 58;

        textBg.transform.localScale = scale;
    }
	
	public void hideSettings()
	{
		Debug.Log ("save music vol = "+_musicVol);
		// Saves the values last set through ChangeMusicVolume and ChangeSfxVolume, with the
		// current control mode; the menu effects volume is then taken straight from the sfx
		// slider.
		StatsManager.Instance.SetSettings(_musicVol, _sfxVol, _pcMouseControl);
		_mainMenuManager.SetMenuFxVol(sliderControls[1].value);
        
        if (_sfxDemoSource != null)
		{
			_sfxDemoSource.Stop();
		}
        SliderUIControls.SetActive(false);
		
	}
	
	//////////////////////////////
	// Pad Controls
	//////////////////////////////
	
	public void MusicSliderChange()
	{
	}
	
	public void increaseSetting(bool canToggle)
	{
		// Index 2 is the toggle pair; it flips only when the caller passes canToggle.
		if (_controlIndex == 2)
		{
			// toggles
			if (canToggle)
			{
				toggleControlToggles();
			}
		}
		else 
		{
			// A slider rises only while below 1, checked before the step; the sfx slider drives
			// the demo sound and the other drives menu music volume.
			if (_activeSlider.value < 1)
			{
				_activeSlider.value += _sliderChange;
				if (_controlIndex == 1)
				{ 
					_sfxDemoSource.volume = _activeSlider.value;
				}
				else
				{
					_mainMenuManager.SetMenuMusicVol(_activeSlider.value);
				}
			}
		}
	}
	
	//////////////////////////////
	// Mouse Controls
	//////////////////////////////
	
	public void ChangeMusicVolume(float newVal)
	{
		// The music slider becomes the active one if it was not, which also stops the sfx demo
		// sound.
		if (_activeSlider != sliderControls[0])
		{
			activateControl(0);
		}
		_musicVol = newVal;
		_mainMenuManager.SetMenuMusicVol(newVal);
	}
	
	public void ChangeSfxVolume(float newVal)
	{
		// Activating sfx first makes sure _sfxDemoSource exists before its volume is set below.
		if (_activeSlider != sliderControls[1])
		{
			activateControl(1);
		}
		_sfxVol = newVal;
		_sfxDemoSource.volume = newVal;
		_mainMenuManager.SetMenuFxVol(newVal);
	}
	
	public void toggleControlToggles()
	{
        // Each toggle flips between ON and DESELECTED on its own; _pcMouseControl follows the
        // mouse toggle, and a toggle in a disabled state is left unchanged.
        if (ControlsMouseToggle.StateNum == (int)UIStateToggleBtn.btnStates.ON)
        {
            _pcMouseControl = false;
            ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTED);
        }
        else if (ControlsMouseToggle.StateNum == (int)UIStateToggleBtn.btnStates.DESELECTED)
        {
            _pcMouseControl = true;
            ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.ON);
        }

        if (ControlsKeysToggle.StateNum == (int)UIStateToggleBtn.btnStates.ON)
        {
            ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTED);
        }
        else if (ControlsKeysToggle.StateNum == (int)UIStateToggleBtn.btnStates.DESELECTED)
        {
            ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.ON);
        }
	}
	
	public void nextSetting()
	{
		deActivateControl(_controlIndex);
		_controlIndex ++;
		// Wraps past the end, e.g. with three controls index 2 goes back to 0; prevSetting wraps 0
		// to 2 the same way.
		if (_controlIndex == _totalControls)
		{
			_controlIndex = 0;	
		}
		activateControl(_controlIndex);
	}
	
	public void prevSetting()
	{
		deActivateControl(_controlIndex);
		_controlIndex --;
		if (_controlIndex < 0)
		{
			_controlIndex = _totalControls - 1;	
		}
		activateControl(_controlIndex);
	}
	
	public void activateControl(int controlIndex)
	{
		// The sfx control plays the AudioChange clip at the slider's volume through FTAudioManager
		// on first use and replays the kept source after that.
		if (controlIndex == 1)
		{
			if (_sfxDemoSource == null)
			{
				AudioMessage audioMessage = _audioManager.Play(AudioChange, Camera.main.transform.position, sliderControls[controlIndex].value, 1.0f, true);
				_sfxDemoSource = audioMessage.SoundSource;
			}
			else
			{
				_sfxDemoSource.Play();
				_sfxDemoSource.volume = sliderControls[controlIndex].value;
			}
			_mainMenuManager.SetMenuFxVol(sliderControls[controlIndex].value);
        }
		else if (controlIndex == 0)
		{
			if (_sfxDemoSource != null)
			{
				_sfxDemoSource.Stop();
			}
			_mainMenuManager.SetMenuMusicVol(sliderControls[controlIndex].value);
		}
		_activeSlider = sliderControls[controlIndex];
		TitleBgs[controlIndex].GetComponent<Renderer>().sharedMaterial = SelectedBgMaterial;
		Titles[controlIndex].GetComponent<Renderer>().sharedMaterial = SelectedFontMaterial;
	}
	
    public void ActivateControlToggles(bool setActive)
    {
        // Enabling maps DISABLED to ON and DESELECTEDDISABLED to DESELECTED; disabling does the
        // reverse, so each toggle keeps its selection through a disable and re-enable.
        if (setActive)
	    {
            if (ControlsMouseToggle.StateNum == (int)UIStateToggleBtn.btnStates.DISABLED)
            {
                ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.ON);
            }
		    if (ControlsMouseToggle.StateNum == (int)UIStateToggleBtn.btnStates.DESELECTEDDISABLED)
            {
			    ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTED);
		    }

            if (ControlsKeysToggle.StateNum == (int)UIStateToggleBtn.btnStates.DISABLED)
            {
			    ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.ON);
		    }
            if (ControlsKeysToggle.StateNum == (int)UIStateToggleBtn.btnStates.DESELECTEDDISABLED)
            {
			    ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTED);
		    }
	    }
	    else
	    {
            if (ControlsMouseToggle.StateNum == (int)UIStateToggleBtn.btnStates.ON)
            {
                ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DISABLED);
            }
            if (ControlsMouseToggle.StateNum == (int)UIStateToggleBtn.btnStates.DESELECTED)
            {
                ControlsMouseToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTEDDISABLED);
		    }

            if (ControlsKeysToggle.StateNum == (int)UIStateToggleBtn.btnStates.ON)
            {
                ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DISABLED);
		    }
            if (ControlsKeysToggle.StateNum == (int)UIStateToggleBtn.btnStates.DESELECTED)
            {
                ControlsKeysToggle.SetToggleState((int)UIStateToggleBtn.btnStates.DESELECTEDDISABLED);
		    }
	    }
    }

	public void deActivateControl(int controlIndex)
	{
		TitleBgs[controlIndex].GetComponent<Renderer>().sharedMaterial = DeSelectedBgMaterial;
		Titles[controlIndex].GetComponent<Renderer>().sharedMaterial = DeSelectedFontMaterial;
	}  
}
