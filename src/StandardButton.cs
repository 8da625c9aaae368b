/*
 * A UI Button that shows a localized label, sizes its background to the text, and highlights
 * itself with an iTween scale, a colour change and a sound. Awake finds the background (this
 * object if it has an Image, else the child "ButtonBg") and the "ButtonText" child. LateUpdate
 * reapplies the text, size and tilt whenever the locale string changes. Start wires onClick to
 * Select.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.SceneManagement;

public class StandardButton : Button {
	private GameObject _buttonBg;
	private GameObject _buttonTextHolder;
	private Text _buttonText;


	public Locale.L ButtonVal;

	public float RotationRange = 0f;

	public AudioClip AudioHighlight;
	public AudioClip AudioSelect;

	public Color SelectedColor = new Color(0.0F, 0.6F,  0.7F);
	public Color DeSelectedColor = new Color(0.25F, 0.9F,  0.95F);
	public float HighLightTime = 0.2f;
	public iTween.EaseType HighLightEase = iTween.EaseType.easeInOutQuad;
	public float HighScale = 1.4f;

	public bool IsSelected = false;

	private FTAudioManager _audioManager;

	void Awake() {
		_buttonBg = transform.gameObject;
		if(_buttonBg.GetComponent<Image>() == null){
			_buttonBg = transform.Find("ButtonBg").gameObject;
		}
		_buttonTextHolder = transform.Find("ButtonText").gameObject;
		_buttonText = _buttonTextHolder.GetComponent<Text> ();
	}

	// Use this for initialization
	void Start () {
		GameObject tempAudio = GameObject.FindGameObjectWithTag("AudioManager");
		if (tempAudio != null) 
		{
			_audioManager = tempAudio.GetComponent<FTAudioManager>();
		} 
		onClick.AddListener(Select);
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		// Work is done only when the text differs, so resizing and rotation happen once per change
		// rather than every frame.
		if (_buttonText.text != Locale.Text(ButtonVal))
		{
			if(Locale.Text(ButtonVal) == "PUNTUACIONES"){
				_buttonText.gameObject.transform.localScale = new Vector3(0.8F, 0.8F, 0.8F);
			}
			_buttonText.text = Locale.Text(ButtonVal);

			ScaleBg();
			Rotate();
			
			//if it's selected we have to make sure it stays that way
			if(IsSelected){
				Select();
			}
		}
	}

	private void ScaleBg ()
	{
		Vector3 tempPosition = _buttonBg.transform.position;
		tempPosition.x = _buttonTextHolder.transform.position.x;
		_buttonBg.transform.position = tempPosition;

		Vector3 tempScale = _buttonBg.transform.localScale;
		// For example, a preferredWidth of 120 gives 120 / 30 / 2 = 2.
		tempScale.x = _buttonText.preferredWidth / 30f;
		tempScale.x /= 2f; 
		_buttonBg.transform.localScale = tempScale;
	}
	
	private void Rotate ()
	{
		transform.Rotate(0, 0, UnityEngine.Random.Range(-RotationRange, RotationRange));		
	}

	public void Select(){
		Hashtable args = new Hashtable();
		// Only x and y grow to HighScale; z stays at 1.
		args.Add("scale", new Vector3(HighScale,HighScale,1));
		args.Add("easetype",HighLightEase);
		args.Add("time",HighLightTime);
		iTween.ScaleTo(gameObject, args);
		_buttonBg.GetComponent<Image>().color = new Color(0.0F, 0.6F, 0.7F);

		var sfxLevel = StatsManager.Instance.SfxLevel;
		
		if (_audioManager != null) 
		{
			// The highlight sound plays only when the active scene's name contains no dot.
			if(SceneManager.GetActiveScene().name.IndexOf(".") == -1){
				_audioManager.Play(AudioHighlight, Camera.main.transform.position, sfxLevel, 1f,false);
			}
		}
	}
	
	/// <summary>
	/// DeSelect tweens back to unit scale over the same time and ease that Select uses.
	/// </summary>
	public void DeSelect(){
		Hashtable args = new Hashtable();
		args.Add("scale", new Vector3(1,1,1));
		args.Add("easetype",HighLightEase);
		args.Add("time",HighLightTime);
		iTween.ScaleTo(gameObject, args);
		_buttonBg.GetComponent<Image>().color = new Color(0.25F, 0.9F, 0.95F);
	}
	
	public void Pressed(){
		
		
		var sfxLevel = StatsManager.Instance.SfxLevel;
		if (_audioManager != null) 
		{
			_audioManager.Play(AudioSelect, Camera.main.transform.position, sfxLevel, 1f,false);
		}
	}
}
