/*
 * Drives a Unity in-game HUD, exposed as a singleton through Instance: the health or time bar with
 * its gain and lose edge effects, smoothed score and star counters, the hoop counter, combo,
 * multiplier and alert messages, medal and all-collected pop-ups, the screen vignette tint and a
 * looping low-bar alarm. Each LateUpdate polls GameManager: on death it stops the alarm, hides the
 * alert and disables the canvas once; on Normal levels it feeds player health into the bar and
 * eases score and stars toward the targets set by PointsGiven and StarsCollected; on Speed levels
 * the bar and text show remaining time. The shared fraction _targBarValue drives alerts, eye
 * states and alarm pitch. Animations chain through iTween string callbacks and DOTween OnComplete
 * handlers, with the state enums stopping a bounce from restarting mid-animation. ResetHud
 * restores the positions that Awake cached.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using DG.Tweening;
using Debug = UnityEngine.Debug;

public class HudManager : MonoBehaviour {
	public UnityEngine.UI.Image bar;
	public GameObject barEffects; 
	public UnityEngine.UI.Text numeric; 
	public GameObject numericObject;
	public UnityEngine.Sprite[] numberMats;
	public GameObject numberObject;
	public GameObject numberCanvas;
	public GameObject hudCanvas;
	public UnityEngine.UI.Text numericStars; 
	public GameObject numericStarsObject;
	public UnityEngine.UI.Text numericHoops; 
	public GameObject starsObject;
	public GameObject hoopObject;
	public GameObject medalObject;
	public UnityEngine.Sprite[] medalImages;
	public Color[] medalColors; 
	public GameObject[]	speedMedals; 

	// Audio
	public AudioClip AudioHealthLow;
	public AudioClip multiplierAudio;
	public AudioClip starsGotAudio;
	public AudioClip hoopsGotAudio;
	public AudioClip medalGotAudio;
	/// <summary>
	/// Handle of the looping alarm. AudioStop clears the source when it stops this channel id, so a
	/// null source means no alarm is being tracked.
	/// </summary>
	AudioSource _audioAlertSource;
	int _audioAlertId;

	// Positions for moving medal effects
	Vector3 _origMedalPos;
	/// <summary>
	/// Original transforms cached in Awake; every return animation and ResetHud sends the objects
	/// back here.
	/// </summary>
	Vector3 _origStarPos;
	Vector3 _origHoopPos;
	Vector3 _origMedalScale;
	Vector3 _origStarScale;
	Vector3 _origHoopScale;

	// Smoothing
	float _smoothBarTime = 0.3f;
	float _smoothScoreTime = 0.25f;
	/// <summary>
	/// Number of consecutive HealthChanged calls that must see the bar within 0.006 of its target
	/// before the lose effect is hidden.
	/// </summary>
	int _barSettleAmnt = 10;
	float _timeInMsg = 0.4f;
	float _timeAlertFlash = 0.2f;

	// EaseTypes
	iTween.EaseType _easeTypeBoardIn = iTween.EaseType.spring;
	public iTween.EaseType easeTypeBoardOut = iTween.EaseType.linear;
	public iTween.EaseType easeTypeAlertFade = iTween.EaseType.easeInOutQuad;

	// Display times
	float _timeDisplay = 1f;
	/// <summary>
	/// Delay before a bounced hoop counter shrinks back.
	/// </summary>
	float _timeHoopDisplay = 0.2f;
	float _timeBigStarDisplay = 0.2f;
	/// <summary>
	/// Delay before the medal, star or hoop pop-up starts its return move.
	/// </summary>
	float _timeMedalDisplay = 0.2f;
	float _timeOut = 0.2f;

	// Colors
	public Color lowColor;
	public Color criticalColor;
	public Color hoopColor;
	public Color starColor;

	/// <summary>
	/// True while a star or hoop all-collected pop-up is on screen. If the other prize is collected
	/// meanwhile, the one already shown is sent back first.
	/// </summary>
	bool _allCollectedPrizeUp = false;
	/// <summary>
	/// Deadline for hiding the hurt message, compared against FTCore time in LateUpdate.
	/// </summary>
	bool _hurtMsgHideDelay = false;
	float _hurtMsgHideTime;
	bool _audioMuted = false;

	// Private
	UnityEngine.UI.Image _numberImage;
	GameObject _numberCanvas;
	UnityEngine.UI.Image _barGainGO;
	UnityEngine.UI.Image _barLoseGO;
	float _warningOffTime;
	float _smoothBarVelocity;
	/// <summary>
	/// Bar fractions from 0 to 1: _targBarValue is health over MaxHealth on Normal levels and the
	/// remaining-time fraction on Speed levels, and _barValue is its smoothed, displayed version.
	/// </summary>
	float _barValue, _targBarValue;
	float _scoreValue, _targScoreValue;
	float _starsValue;
	int _hoopsValue;
	float _targStarsValue; 
	int _barSettleCount;
	/// <summary>
	/// Index into numberMats for the countdown sprite.
	/// </summary>
	int _countMatInd = 5;
	/// <summary>
	/// Starting at -1 makes sure the first LateUpdate writes the score and star text.
	/// </summary>
	int _lastScoreVal = -1;
	int _lastStarsVal = -1;
	bool _comboShowing;
	bool _alertShowing;
	bool _multiplierShowing;
	bool _screenShotMode = false;
	public GameObject hudComboMsg;
	public GameObject hudAlertMsg;
	public GameObject hudScore;
	public UnityEngine.UI.Text comboMessage;
	public UnityEngine.UI.Text alertMessage;
	public UnityEngine.UI.Text multiplierMessage;
	public GameObject multiplierObject; 
	string _lowMsg;
	string _criticalMsg;
	
	// States
	public enum AlertState { None, Low, Critical, Hurt, Max };
	public enum ScoreState { Normal, Large, Easing, Max };
	public enum StarState { Normal, Large, Easing, AllGot, Max };
	public enum HoopState { Normal, Large, Easing, AllGot, Max };
	AlertState _alertState;
	AlertState _lastAlertState;
	ScoreState _scoreState;
	StarState _starState;
	HoopState _hoopState;
	bool _playerDead = false;

	/// <summary>
	/// True below 0.15 of the target bar, the same threshold at which alertMessageRoutine raises
	/// the critical alert.
	/// </summary>
	public bool HealthCritical {
		get { 
			bool returnVal = false;
			if ( _targBarValue < 0.15 ) returnVal = true;
			return returnVal;
		}
	}

	/// <summary>
	/// Last time string written, so the Text is only assigned when the shown value changes.
	/// </summary>
	string _lastTimeStr = "";
	static HudManager _instance;

	public static HudManager Instance {
		get { 
			return _instance;
		}
	}
	
	/// <summary>
	/// Publishes this component as Instance. The medal's return point keeps the scene z but uses x
	/// at half the screen width and y = -100, so MoveMedal always ends there rather than at the
	/// medal's placed position.
	/// </summary>
	void Awake() {
		_instance = this;
		if (medalObject != null) {
			Vector3 pos = medalObject.transform.position;
			pos.x = Screen.width/2f;
			pos.y = -100f;
			_origMedalPos = pos;
			_origMedalScale = medalObject.transform.localScale;
		}
		
		if (starsObject != null) {
			_origStarPos = starsObject.transform.position;
			_origStarScale = starsObject.transform.localScale;
		}
		
		if (hoopObject != null) {
			_origHoopPos = hoopObject.transform.position;
			_origHoopScale = hoopObject.transform.localScale;
		}
	}

	/// <summary>
	/// Normal levels look up both the gain and the lose effect by scene object name; Speed levels
	/// look up only the lose effect; other level types look up neither, so the effects and
	/// _numberImage stay null there. The alert texts read health on Normal levels and time
	/// otherwise.
	/// </summary>
	void Start() {
		if (GameManager.Instance.levelType == GameManager.LevelType.Normal) {
			_barGainGO = GameObject.Find ("GainHealthAnim").GetComponent<UnityEngine.UI.Image>();
			_barLoseGO = GameObject.Find ("LoseHealthAnim").GetComponent<UnityEngine.UI.Image>();
			_barGainGO.gameObject.SetActive(false);
			_barLoseGO.gameObject.SetActive(false);
			_numberImage = numberObject.GetComponent<UnityEngine.UI.Image>();
		}else if (GameManager.Instance.levelType == GameManager.LevelType.Speed) {
			_barLoseGO = GameObject.Find ("LoseHealthAnim").GetComponent<UnityEngine.UI.Image>();
			_barLoseGO.gameObject.SetActive(false);
			_numberImage = numberObject.GetComponent<UnityEngine.UI.Image>();
		}

		if (GameManager.Instance.levelType == GameManager.LevelType.Normal) {
			_lowMsg = Locale.Text(Locale.L.HEALTH_LOW);
			_criticalMsg = Locale.Text(Locale.L.HEALTH_CRITICAL);
		}else{
			_lowMsg = Locale.Text(Locale.L.TIME_LOW);
			_criticalMsg = Locale.Text(Locale.L.TIME_CRITICAL);
		}

		Vector3 offset = GameManager.Instance.LevelSettings.countDownOffset;
		if (offset != Vector3.zero) {
			// An optional per-level offset shifts the countdown number; a zero vector leaves it in
			// place.
			numberObject.transform.position += offset;
		}
	}
	
	/// <summary>
	/// cInd must be a valid index into numberMats, and Start must already have set _numberImage,
	/// which only happens on Normal and Speed levels.
	/// </summary>
	public void setCountDown(int cInd) { 
		_countMatInd = cInd;
		_numberImage.sprite = numberMats[_countMatInd]; 
	}

	public int getCountDown() { 
		return _countMatInd;
	}

	public void hideEffects() {
		// Only Normal levels have both effects, so elsewhere this does nothing.
		if (_barGainGO != null && _barLoseGO != null) {
			_barGainGO.gameObject.SetActive(false);
			_barLoseGO.gameObject.SetActive(false);
		}
	}

	public void LateUpdate()
	{
		// _playerDead latches until ResetHud, so this teardown runs once per death, and every
		// later frame returns at the check after the level branches.
		if (GameManager.Instance.Player.State == ActorPlayer.States.Death && !_playerDead) {
			_playerDead = true;
			if (_audioAlertSource != null && _audioAlertSource.isPlaying) {
				AudioStop (_audioAlertId);
			}
			HideAlertMessage ();
			hudCanvas.SetActive (false);
			return;
		}

		if (GameManager.Instance.levelType == GameManager.LevelType.Normal && !_playerDead) {
			HealthChanged(GameManager.Instance.Player.Health);
			// The bar uses SmoothDamp with a velocity. Score and stars call SmoothStep with a
			// fixed t of 0.25, which moves them 0.15625 of the remaining gap each frame: from 0
			// toward 100 the value reads about 15.6, then 28.8, and so on.
			_barValue = Mathf.SmoothDamp(_barValue, _targBarValue, ref _smoothBarVelocity, _smoothBarTime);
			_scoreValue = Mathf.SmoothStep(_scoreValue, _targScoreValue, _smoothScoreTime);
			_starsValue = Mathf.SmoothStep(_starsValue, _targStarsValue, _smoothScoreTime);
			// Ceil lets the shown score reach the target, because the approach from below never
			// gets there exactly: 99.3 displays as 100.
			int displayScore = (int)Mathf.Ceil(_scoreValue);
			if (displayScore != _lastScoreVal) {
				numeric.text = displayScore.ToString();
				_lastScoreVal = displayScore;
			}else if (_scoreState == ScoreState.Large) {
				BounceScoreDown();
			}
			int displayStars = (int)Mathf.Round(_starsValue);
			if (displayStars != _lastStarsVal) {
				numericStars.text = displayStars.ToString();
				_lastStarsVal = displayStars;
			} else if (_starState == StarState.Large) {
				BounceStarDown();
			}
			AffectPlayerHealth();
		}else if (GameManager.Instance.levelType == GameManager.LevelType.Speed) {
			if (!_playerDead) {
				if (!_barLoseGO.gameObject.activeSelf) {
					_barLoseGO.gameObject.SetActive(true);
				}
				// Remaining fraction, floored at zero: with a 60 s limit and 45 s played this
				// gives 15/60 = 0.25.
				bar.fillAmount = Mathf.Max(GameManager.Instance.speedTimeLimit - GameManager.Instance.GameTime, 0) / GameManager.Instance.speedTimeLimit;
				_targBarValue = bar.fillAmount;
				// The lose effect marks the fill edge: x is the bar position plus the fraction
				// times the bar width, padded by a fifth of the effect's own width.
				float barWidth = bar.GetComponent<RectTransform>().rect.width + _barLoseGO.GetComponent<RectTransform>().rect.width / 5;
				float barYPos = bar.transform.position.y - 136f;
				RectTransform rt = _barLoseGO.GetComponent<RectTransform>();
				rt.anchorMin = new Vector2(rt.anchorMin.x, _targBarValue);
				rt.anchorMax = new Vector2(rt.anchorMax.x, _targBarValue);
				rt.anchoredPosition = new Vector2(0f, 0f);

				float barXPos = bar.transform.position.x + _targBarValue * barWidth;
				Vector3 loseBarPos = new Vector3(barXPos, barYPos, bar.transform.position.z - 1);
				_barLoseGO.transform.position = loseBarPos;

				float newVal = GameManager.Instance.speedTimeLimit - GameManager.Instance.GameTime;
				// Zero means not yet seeded. Seeding 0.04 above the current value makes the first
				// check pass (-0.04 <= -0.02), so the time shows at once.
				if (lastSpeedVal == 0f) {
					lastSpeedVal = newVal + 0.04f;
				}
				// The time text refreshes only after at least 0.02 s has run down, formatted with
				// two decimals and a colon, for example 12.34 becomes "12:34".
				if (newVal - lastSpeedVal <= -0.02f) {
					string timeString = newVal.ToString("f2");
					timeString = timeString.Replace(".", ":");
					if (timeString != _lastTimeStr) {
						numeric.text = timeString;
						_lastTimeStr = timeString;
					}
					lastSpeedVal = newVal;
				}

				AffectPlayerSpeed();
			}
		}

		if (_playerDead)
			return;
		if (_audioAlertSource != null && _audioAlertSource.isPlaying && !_audioMuted) {
			// The alarm grows higher and louder as the bar drops. At 0.1 priorVol is 0.06, so
			// pitch is 0.6 + 0.66 = 1.26 and volume is 0.4 times SfxLevel; at 0.3 the pitch is 0.6
			// and the volume 0.1.
			float priorVol = (0.3f - _targBarValue) * 0.3f;
			float newPitch = priorVol * 11f;
			_audioAlertSource.pitch = 0.6f + newPitch;
			
			float newVol = priorVol * 5f;
			_audioAlertSource.volume = (0.1f + newVol) * StatsManager.Instance.SfxLevel;
		}

		// Finishes a hide requested by HideHurtMessageWithDelay once FTCore time passes the
		// deadline.
		if (_hurtMsgHideDelay && FTCore.Instance.Time > _hurtMsgHideTime) {
			HideHurtMessage ();
			_hurtMsgHideDelay = false;
		}

	}
	
	public void ResetHud() {
		// Disaster levels return at once, and nothing is reset for them.
		if (GameManager.Instance.levelType == GameManager.LevelType.Disaster) return;
		FTCore.Instance.VignetteMaterial.color = Color.black;
		if (GameManager.Instance.IsNormalLevel) {
			numeric.text = "0";
		}
		// Score and bar restart from zero, so the bar visibly refills to the current health after
		// a reset.
		_targScoreValue = _scoreValue = 0f;
		_targBarValue = _barValue = 0f;
		_playerDead = false;

		if (medalObject != null) {
			medalObject.transform.position = _origMedalPos;
			medalObject.transform.localScale = _origMedalScale;
			medalObject.GetComponent < UnityEngine.UI.Image > ().sprite = medalImages[0];
		}
		
		if (hoopObject != null) {
			hoopObject.transform.position = _origHoopPos;
			hoopObject.transform.localScale = _origHoopScale;
		}
		
		if (starsObject != null) {
			starsObject.transform.position = _origStarPos;
			starsObject.transform.localScale = _origStarScale;
		}
		
		_scoreState = ScoreState.Normal;
		_starState = StarState.Normal;
		_hoopState = HoopState.Normal;
		_alertState = AlertState.None;
		// Clearing this makes the next Speed-level update reseed the time text.
		lastSpeedVal = 0f;
		_allCollectedPrizeUp = false;
		alertMessage.text = string.Empty;
		
		if (GameManager.Instance.IsSpeedLevel) {
			PositionSpeedMedals();
			_barLoseGO.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Places the markers at speedMedals indices 1 to 3 for the bronze, silver and gold thresholds,
	/// then stops tweens and restores full scale and white colour on every marker, undoing
	/// ShowMedal's grow and fade.
	/// </summary>
	void PositionSpeedMedals() {
		PositionMedal(GameManager.Instance.LevelSettings.bronzeThreshold, 1);
		PositionMedal(GameManager.Instance.LevelSettings.silverThreshold, 2);
		PositionMedal(GameManager.Instance.LevelSettings.goldThreshold, 3);
		
		for (int index = 0; index < speedMedals.Length; index++) {
			iTween.Stop(speedMedals[index]);
			speedMedals[index].transform.localScale = new Vector3(1f,1f,1f);
			speedMedals[index].GetComponent < UnityEngine.UI.Image > ().color = Color.white;
		}
	}
	
	/// <summary>
	/// perToGet is the fraction of time still left when the threshold in seconds is reached. With a
	/// 60 s limit and threshold 45 it is 0.25; on a 400-wide bar anchored at x 0 the marker goes to
	/// -200 + 100 = -100, then shifts left by 9 - 3 * index (6, 3 or 0).
	/// </summary>
	void PositionMedal(int threshold, int index) {
		float timeToGet = (float)threshold;
		float perToGet = (GameManager.Instance.speedTimeLimit - timeToGet) / GameManager.Instance.speedTimeLimit;
		
		RectTransform rt = bar.GetComponent < RectTransform > ();
		float barWidth = rt.rect.width;
		
		float newX = rt.anchoredPosition.x - barWidth/2 + perToGet * barWidth;
		
		RectTransform rtMedal = speedMedals[index].GetComponent < RectTransform > ();
		Vector3 pos = rtMedal.anchoredPosition;
		pos.x = newX;
		pos.x -= 9 - 3 * index;
		speedMedals[index].GetComponent<RectTransform>().anchoredPosition = pos;
	}
		
	/// <summary>
	/// value is not read; the target comes from StatsManager.Score, and a bounce only starts from
	/// the Normal state.
	/// </summary>
	public void PointsGiven(int value) {
		_targScoreValue = StatsManager.Instance.Score;
		if (_scoreState == ScoreState.Normal) {
			BounceScoreUp();
		}
	}
	
	public void StarsCollected(int value) {
		_targStarsValue = StatsManager.Instance.Stars;
		
		// A Stars count of zero in a level that has stars is treated as all collected, which
		// starts the big pop-up instead of a bounce.
		if (_targStarsValue == 0 && StatsManager.Instance.StarsInLevel != 0) {
			AllStarsGet();
		} else {
			BounceStarUp();
		}
	}
	
	/// <summary>
	/// The hoop count is shown directly without smoothing, and the same zero rule picks the
	/// all-collected pop-up.
	/// </summary>
	public void HoopsCollected(int value) {
		_hoopsValue = StatsManager.Instance.Hoops;
		numericHoops.text = _hoopsValue.ToString();
		
		if (_hoopsValue == 0 && StatsManager.Instance.HoopsInLevel != 0) {
			AllHoopsGet();
		} else {
			BounceHoopUp();
		}
	}
	
	/// <summary>
	/// Called from LateUpdate with player health before SmoothDamp runs, so the effect is placed at
	/// the previous frame's smoothed edge, and the fill shows the smoothed value rather than the
	/// target.
	/// </summary>
	public void HealthChanged(float health) {
		// Only show bar for normal levels
		if (GameManager.Instance.levelType != GameManager.LevelType.Normal)
			return;
		
		ActorPlayer player = GameManager.Instance.Player;
		_targBarValue = health / player.MaxHealth;
		float barWidth = bar.GetComponent<RectTransform>().rect.width;
		float barYPos = bar.transform.position.y - bar.GetComponent<RectTransform>().rect.height / 2;
		float barXPos = bar.transform.position.x + _barValue * barWidth;
		Vector3 loseBarPos = new Vector3(barXPos, barYPos, bar.transform.position.z - 1);
		
		// The gain effect shows while the bar rises, and also when both values are above 0.95, so
		// a full bar keeps it. Screenshot mode blocks showing an effect but not hiding one.
		if (_barValue < _targBarValue || (_barValue > 0.95f && _targBarValue > 0.95f)) {
			_barLoseGO.gameObject.SetActive(false);
			if (!_screenShotMode) {
				_barGainGO.gameObject.SetActive(true);
			}
			_barGainGO.transform.position = loseBarPos;
		} else if (_barValue > _targBarValue) {
			_barGainGO.gameObject.SetActive(false);
			// Difference in thousandths: 0.512 against 0.507 gives 5, which counts as settled;
			// after more than 10 settled calls in a row the lose effect hides. A larger gap resets
			// the count.
			int diffValue = Mathf.Abs((int)(_barValue * 1000f) - (int)(_targBarValue * 1000f));
			if (diffValue <= 6) {
				if (_barSettleCount >= _barSettleAmnt) {
					_barLoseGO.gameObject.SetActive(false);
				}
				_barSettleCount++;
			} else {
				_barSettleCount = 0;
				if (!_screenShotMode) {
					_barLoseGO.gameObject.SetActive(true);
				}
			}
			_barLoseGO.transform.position = loseBarPos;
		}
		bar.fillAmount = _barValue;
	}
	
	/// <summary>
	/// Only while swimming, the eye state follows the 0.05, 0.15 and 0.3 bands. ReturnEyeState acts
	/// as a cache, so each eye method runs once per band change.
	/// </summary>
	void AffectPlayerHealth() {
		ActorPlayer player = GameManager.Instance.Player;
		alertMessageRoutine();
		if (player.State == ActorPlayer.States.Swim) {
			if (_targBarValue < 0.05f) {
				if (player.ReturnEyeState != ActorPlayer.EyeStates.Closed) {
					player.closedEyes();
					player.ReturnEyeState = ActorPlayer.EyeStates.Closed;
				}
			} else if (_targBarValue < 0.15f) {
				if (player.ReturnEyeState != ActorPlayer.EyeStates.MegaIll) {
					player.megaIllEyes();
					player.ReturnEyeState = ActorPlayer.EyeStates.MegaIll;
				}
			} else if (_targBarValue < 0.3f) {
				if  (player.ReturnEyeState != ActorPlayer.EyeStates.Ill) {
					player.illEyes();
					player.ReturnEyeState = ActorPlayer.EyeStates.Ill;
				}
			} else if (player.ReturnEyeState != ActorPlayer.EyeStates.Normal) {
				player.normalEyes();
				player.ReturnEyeState = ActorPlayer.EyeStates.Normal;
			}
		}
	}

	/// <summary>
	/// Three bands: below 0.15 is critical, 0.15 to 0.3 is low, and 0.3 or more clears the alert.
	/// Each band acts only on entry. The alarm starts only if it is not already playing, so moving
	/// between low and critical keeps one loop. Clearing is skipped while Hurt, and HideHurtMessage
	/// resets that state.
	/// </summary>
	void alertMessageRoutine () {
		if (_targBarValue < 0.15 && _alertState != AlertState.Critical) {
			_alertState = AlertState.Critical;
			ShowAlertMessage(_criticalMsg, criticalColor, 0.1f);
			if (_audioAlertSource == null || !_audioAlertSource.isPlaying) {
				AudioMessage msg = AudioPlaySingleVolLoop(AudioHealthLow, 0.3f);
				_audioAlertSource = msg.SoundSource;
				_audioAlertId = msg.ChannelId;
			}
		}else if (_targBarValue >= 0.15 && _targBarValue < 0.3 && _alertState != AlertState.Low){
			_alertState = AlertState.Low;
			ShowAlertMessage(_lowMsg, lowColor, 0.2f);
			if (_audioAlertSource == null || !_audioAlertSource.isPlaying) {
				AudioMessage msg = AudioPlaySingleVolLoop(AudioHealthLow, 0.3f);
				_audioAlertSource = msg.SoundSource;
				_audioAlertId = msg.ChannelId;
			}
		}else if (_targBarValue >= 0.3 && _alertState != AlertState.None && _alertState != AlertState.Hurt) {
			_lastAlertState = _alertState =  AlertState.None;
			if (_audioAlertSource != null && _audioAlertSource.isPlaying) {
				AudioStop (_audioAlertId);
			}
			HideAlertMessage();
		}
	}

	/// <summary>
	/// Remaining seconds at the last time-text update; zero marks it as unseeded.
	/// </summary>
	float lastSpeedVal = 0f;
	
	/// <summary>
	/// On Speed levels the eye state is set from the time fraction without calling the eye
	/// animation methods.
	/// </summary>
	void AffectPlayerSpeed() {
		alertMessageRoutine();
		ActorPlayer player = GameManager.Instance.Player;
		if (bar.fillAmount < 0.15f) {
			player.ReturnEyeState = ActorPlayer.EyeStates.Opened;
		} else if (bar.fillAmount < 0.3f) {
			player.ReturnEyeState = ActorPlayer.EyeStates.Normal;
		} else {
			player.ReturnEyeState = ActorPlayer.EyeStates.Evil;
		}
	}

	/// <summary>
	/// Stored tweens let a new show or hide start only when the previous one is not still playing.
	/// </summary>
	Tween _showComboTween;
	Tween _hideComboTween;
	Tween _showAlertTween;
	Tween _hideAlertTween;

	/// <summary>
	/// Score cycle: Normal, then Easing, then Large via the ScoreIsLarge callback, then back to
	/// Normal via ScoreIsDown after LateUpdate calls BounceScoreDown. iTween calls oncomplete by
	/// method name on this object, so renaming a callback breaks the chain without any error.
	/// </summary>
	public void BounceScoreUp() {
		if (_scoreState != ScoreState.Normal)
			return;
		
		_scoreState = ScoreState.Easing;
		numberObject.transform.localScale = Vector3.one;
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", new Vector3(1.2f, 1.2f, 1f));
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ScoreIsLarge");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(numericObject, ht);
	}
	
	public void ScoreIsLarge() {
		_scoreState = ScoreState.Large;
	}

	public void BounceScoreDown() {
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", Vector3.one);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "ScoreIsDown");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(numericObject, ht);
	}
	
	public void ScoreIsDown() {
		_scoreState = ScoreState.Normal;		
	}

	/// <summary>
	/// Bounces to 1.5 times the cached scale; StarIsLarge shrinks it back immediately instead of
	/// waiting for the count to settle.
	/// </summary>
	public void BounceStarUp() {
		if (_starState != StarState.Normal)
			return;
		
		_starState = StarState.Easing;
		starsObject.transform.localScale = _origStarScale;
		Vector3 bounceUp = Vector3.Scale(_origStarScale,new Vector3(1.5f, 1.5f, 1f));
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", bounceUp);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "StarIsLarge");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(starsObject, ht);
	}
	
	public void StarIsLarge() {
		_starState = StarState.Large;
		BounceStarDown();
	}
	
	public void BounceStarDown() {
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", _origStarScale);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "StarIsDown");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(starsObject, ht);
	}
	
	public void StarIsDown() {
		_starState = StarState.Normal;		
	}
	
	/// <summary>
	/// Stays AllGot until ResetHud returns it to Normal, so repeated zero counts don't replay the
	/// effect.
	/// </summary>
	public void AllStarsGet() {
		if (_starState == StarState.AllGot)
			return;
		
		_starState = StarState.AllGot;

		AudioMessage msg = AudioPlaySingleVol(starsGotAudio, 1f);
		AudioSource source = msg.SoundSource;
		source.pitch = 1.2f;

		if (_allCollectedPrizeUp)
			FadeHoopOut();

		GameManager.Instance.HideTip();
		FTCore.Instance.VignetteMaterial.color = starColor;
		_allCollectedPrizeUp = true;
		iTween.Stop(starsObject);
		StartCoroutine(AllStarsUpDelay());
	}
	
	/// <summary>
	/// Waits 0.1 s, then over 1 s moves to the fixed point (600, 400, 0) and shrinks to 0.6 before
	/// FadeStarOut sends it back.
	/// </summary>
	public IEnumerator AllStarsUpDelay() {
		yield return new WaitForSeconds(0.1f);
		starsObject.transform.localScale = _origStarScale;

		starsObject.GetComponent<RectTransform>().DOMove(new Vector3(600f,400f,0f), 1);
		Tween scaleTween = starsObject.GetComponent<RectTransform>().DOScale(new Vector3(0.6f,0.6f,0.6f), 1);
		scaleTween.OnComplete(FadeStarOut);
	}
	
	/// <summary>
	/// After _timeMedalDisplay, returns over 1 s to the cached position and scale; StarFadedOut
	/// then clears the vignette and the prize flag.
	/// </summary>
	public void FadeStarOut() {
		Hashtable ht = new Hashtable();
		ht.Add("delay", _timeMedalDisplay);
		ht.Add("time", 1f);
		ht.Add("x", _origStarPos.x);
		ht.Add("y", _origStarPos.y);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "StarFadedOut");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.MoveTo(starsObject, ht);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("time", 1f);
		ht2.Add("delay", _timeMedalDisplay);
		ht2.Add("scale", _origStarScale);
		ht2.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(starsObject, ht2);
	}
	
	public void StarFadedOut() {
		FadeVignetteBlack();
		_allCollectedPrizeUp = false;
	}
	
	void FadeVignetteBlack() {
		FTCore.Instance.VignetteMaterial.color = Color.black;
	}

	/// <summary>
	/// Same cycle as the star bounce, but also scales z and holds for _timeHoopDisplay before
	/// shrinking.
	/// </summary>
	public void BounceHoopUp() {
		if (_hoopState != HoopState.Normal)
			return;
		
		_hoopState = HoopState.Easing;
		hoopObject.transform.localScale = _origHoopScale;
		Vector3 bounceUp = Vector3.Scale(_origHoopScale,new Vector3(1.5f, 1.5f, 1.5f));
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", bounceUp);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "HoopIsLarge");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(hoopObject, ht);
	}
	
	public void HoopIsLarge() {
		_hoopState = HoopState.Large;
		BounceHoopDown();
	}
	
	public void BounceHoopDown() {
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("delay", _timeHoopDisplay);
		ht.Add("scale", _origHoopScale);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "HoopIsDown");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(hoopObject, ht);
	}
	
	public void HoopIsDown() {
		_hoopState = HoopState.Normal;
	}
	
	/// <summary>
	/// Mirrors AllStarsGet for hoops, with its own sound and vignette colour, and sends an active
	/// star pop-up back first.
	/// </summary>
	public void AllHoopsGet() {
		if (_hoopState == HoopState.AllGot)
			return;
		
		_hoopState = HoopState.AllGot;
		
		AudioPlaySingleVol(hoopsGotAudio, 1f);
		
		if (_allCollectedPrizeUp)
			FadeStarOut();
		
		GameManager.Instance.HideTip();
		FTCore.Instance.VignetteMaterial.color = hoopColor;
		_allCollectedPrizeUp = true;
		iTween.Stop(hoopObject);
		StartCoroutine(AllHoopsUpDelay());
	}
	
	public IEnumerator AllHoopsUpDelay() {
		yield return new WaitForSeconds(0.1f);
		hoopObject.transform.localScale = _origHoopScale;
		
		hoopObject.GetComponent<RectTransform>().DOMove(new Vector3(600f,400f,0f), 1);
		Tween scaleTween = hoopObject.GetComponent<RectTransform>().DOScale(new Vector3(0.6f,0.6f,0.6f), 1);
		scaleTween.OnComplete(FadeHoopOut);
	}
	
	public void FadeHoopOut() {
		Hashtable ht = new Hashtable();
		ht.Add("delay", _timeMedalDisplay);
		ht.Add("time", 1f);
		ht.Add("x", _origHoopPos.x);
		ht.Add("y", _origHoopPos.y);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "HoopFadedOut");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.MoveTo(hoopObject, ht);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("time", 1f);
		ht2.Add("delay", _timeMedalDisplay);
		ht2.Add("scale", _origHoopScale);
		ht2.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(hoopObject, ht2);
	}
	
	public void HoopFadedOut() {
		FadeVignetteBlack();
		_allCollectedPrizeUp = false;
	}
	
	public void TestMedalShow() {
		ShowMedal(StatsManager.MedalType.Bronze);
	}
	
	/// <summary>
	/// The medal type number indexes medalColors and medalImages. On Speed levels it is shifted by
	/// one to match the marker indices 1 to 3 used by PositionSpeedMedals; that marker grows to 3
	/// times and fades out after _timeDisplay until the next reset restores it.
	/// </summary>
	public void ShowMedal(StatsManager.MedalType medalType) {
		AudioMessage msg = AudioPlaySingleVol(medalGotAudio, 1f);
		AudioSource source = msg.SoundSource;
		source.pitch = 1.2f;
		
		int materialID = (int)medalType;
		
		if (GameManager.Instance.IsSpeedLevel) {
			materialID ++;
			FTCore.Instance.VignetteMaterial.color = medalColors[materialID];
			GameObject medal = speedMedals[materialID];
			Hashtable ht2 = new Hashtable();
			ht2.Add("time", 0.2f);
			ht2.Add("scale", new Vector3(3f, 3f, 1f));
			ht2.Add("easetype", _easeTypeBoardIn);
			iTween.ScaleTo(medal, ht2);

			Tween tween = medal.GetComponent < UnityEngine.UI.Image > ().DOFade(0f, 1f);
			tween.SetDelay(_timeDisplay);
			
		} else {
			iTween.Stop(medalObject);
			StartCoroutine(MedalUpDelay(materialID));
		}
	}
	
	/// <summary>
	/// After 0.1 s sets the tint and sprite for this medal, then starts the pop-up.
	/// </summary>
	public IEnumerator MedalUpDelay(int materialId) {
		yield return new WaitForSeconds(0.1f);

		FTCore.Instance.VignetteMaterial.color = medalColors[materialId];
		medalObject.GetComponent < UnityEngine.UI.Image > ().sprite = medalImages[materialId];

		GameManager.Instance.HideTip();
		BounceMedalUp();
	}

	/// <summary>
	/// Starts at zero scale, moves to (600, 400, 0) and grows to 6 times over 0.2 s; the end of the
	/// move starts MoveMedal, whose MedalMoved callback clears the vignette.
	/// </summary>
	public void BounceMedalUp() {
		medalObject.transform.localScale = Vector3.zero;
		Tween tween = medalObject.GetComponent<RectTransform>().DOMove(new Vector3(600f,400f,0f), 0.2f);
		tween.SetEase(Ease.InOutSine);
		
		medalObject.GetComponent<RectTransform>().DOScale(new Vector3(6f, 6f, 6f), 0.2f);

		tween.OnComplete(MoveMedal);
	}
	
	public void MoveMedal() {
		Hashtable ht = new Hashtable();
		ht.Add("delay", _timeMedalDisplay);
		ht.Add("time", 0.8f);
		ht.Add("x", _origMedalPos.x);
		ht.Add("y", _origMedalPos.y);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "MedalMoved");
		ht.Add("easetype", _easeTypeBoardIn);
		
		iTween.MoveTo(medalObject, ht);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("time", 0.8f);
		ht2.Add("delay", _timeMedalDisplay);
		ht2.Add("scale", _origMedalScale);
		ht2.Add("easetype", _easeTypeBoardIn);
		
		iTween.ScaleTo(medalObject, ht2);
	}
	
	public void MedalMoved() {
		FadeVignetteBlack();
	}
	
	/// <summary>
	/// Ignored while a multiplier is shown; the flag is only set once the 0.1 s delay in
	/// MultiplierDelayUp has passed.
	/// </summary>
	public void ShowMultiplier(int multiplier, Color msgColor) {
		if (_multiplierShowing)
			return;
		
		iTween.Stop(multiplierObject);
		StartCoroutine(MultiplierDelayUp(multiplier, msgColor));
	}
	
	/// <summary>
	/// ScaleFrom zero with spring easing pops the text in at full size; MultiplierFadeOut then
	/// fades it after _timeDisplay, and UnlockMultiplierMessage clears the text and flag.
	/// </summary>
	public IEnumerator MultiplierDelayUp(int multiplier, Color msgColor) {
		yield return new WaitForSeconds(0.1f);

		AudioMessage multiSoundMsg = AudioPlaySingleVol(multiplierAudio, 1f);
		AudioSource multiSound = multiSoundMsg.SoundSource;
		multiSound.pitch = 1.5f;

		_multiplierShowing = true;
		multiplierObject.transform.localScale = new Vector3(1f,1f,1f);
		msgColor.a = 1f;
		multiplierMessage.color = msgColor;
		multiplierMessage.text = "x" + multiplier.ToString();
		
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", Vector3.zero);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "MultiplierFadeOut");
		ht.Add("easetype", iTween.EaseType.spring);
		
		iTween.ScaleFrom(multiplierObject, ht);
	}
	
	public void MultiplierFadeOut() {
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.1f);
		ht.Add("delay", _timeDisplay);
		ht.Add("alpha", 0f);
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncomplete", "UnlockMultiplierMessage");
		ht.Add("easetype", iTween.EaseType.linear);
		
		iTween.FadeTo(multiplierObject, ht);
	}

	/// <summary>
	/// Suppressed while any alert state is set or a combo is already showing. Fades in over
	/// _timeInMsg, then HideComboMessageFalse holds for _timeDisplay before fading, and
	/// UnlockComboMessage allows the next combo.
	/// </summary>
	public void ShowComboMessage(string comboMsg, Color msgColor, int multiplier, bool isSpecialMove) {
		if (_alertState != AlertState.None)
			return;
		
		if (_comboShowing)
			return;
		ShowMultiplier(multiplier, msgColor);
		comboMessage.color = msgColor;
		comboMessage.text = comboMsg;
		_comboShowing = true;
		
		if (_showComboTween == null || !_showComboTween.IsPlaying()) {
			_showComboTween.Kill();
			_showComboTween = comboMessage.DOFade(1f, _timeInMsg);
			_showComboTween.OnComplete(HideComboMessageFalse);
		}
	}
	
	public void HideComboMessageFalse() {
		HideComboMessage(false);
	}
	
	/// <summary>
	/// ignoreDelay true, used when an alert takes over, fades the combo at once; otherwise it holds
	/// for _timeDisplay first.
	/// </summary>
	public void HideComboMessage(bool ignoreDelay) {
		if (hudComboMsg == null)
			return;

		if (_hideComboTween == null || !_hideComboTween.IsPlaying()) {
			_hideComboTween.Kill();
			_hideComboTween = comboMessage.DOFade(0f, _timeInMsg);
			if (!ignoreDelay) {
				_hideComboTween.SetDelay (_timeDisplay);
			}
			_hideComboTween.OnComplete(UnlockComboMessage);
		}
	}

	public void UnlockMultiplierMessage() {
		multiplierMessage.text = string.Empty;
		_multiplierShowing = false;
	}
	
	public void UnlockComboMessage() {
		_comboShowing = false;		
	}
	
	/// <summary>
	/// A repeat call for the same state while the alert is showing returns early; a change such as
	/// low to critical rewrites the text, colour and vignette. Alpha starts at 0 and then flashes
	/// in an endless yoyo, each half taking flashTime; a flash already playing keeps its speed.
	/// </summary>
	public void ShowAlertMessage(string alertMsg, Color msgColor, float flashTime) {
		if (_comboShowing) {
			alertMessage.color = new Color(1f, 1f, 1f, 0f);
			HideComboMessage(true);
		}
		
		if (_alertShowing && _alertState == _lastAlertState) {
			return;
		}
		
		_lastAlertState = _alertState;
		_alertShowing = true;
		alertMessage.text = alertMsg;
		alertMessage.color = msgColor;
		FTCore.Instance.VignetteMaterial.color = msgColor;
		Color tempColor = alertMessage.color;
		tempColor.a = 0f;
		alertMessage.color = tempColor;
		
		if (_showAlertTween == null || !_showAlertTween.IsPlaying()) {
			_showAlertTween.Kill();
			_showAlertTween = alertMessage.DOFade(1f, flashTime);
			_showAlertTween.SetLoops(-1, LoopType.Yoyo);
		}
	}
	
	/// <summary>
	/// Setting Hurt first makes the state differ from the last shown state, so the message always
	/// changes, with a faster 0.05 s flash.
	/// </summary>
	public void ShowHurtMessage () {
		_alertState = AlertState.Hurt;
		string hurtMsg = Locale.Text(Locale.L.TAKE_DAMAGE);
		ShowAlertMessage(hurtMsg, criticalColor, 0.05f);
	}
	
	public void HideHurtMessageWithDelay() {
		_hurtMsgHideDelay = true;
		_hurtMsgHideTime = FTCore.Instance.Time + 0.2f;
	}
	
	/// <summary>
	/// Below 0.3 the text stays, and with the state back at None, alertMessageRoutine re-enters the
	/// low or critical band on the next frame and shows that message again.
	/// </summary>
	public void HideHurtMessage() {
		_alertState = AlertState.None;
		if (_targBarValue >= 0.3f) {
			HideAlertMessage();
		}
	}
	
	/// <summary>
	/// The vignette goes back to black unless the player is dead outside PreLevelComplete. The
	/// endless flash is killed before fading out over _timeAlertFlash; _alertShowing stays true
	/// until UnlockAlertMessage runs.
	/// </summary>
	public void HideAlertMessage() {
		if (!_alertShowing)
			return;
		
		if (!_playerDead || GameManager.Instance.Player.State == ActorPlayer.States.PreLevelComplete) {
			FTCore.Instance.VignetteMaterial.color = Color.black;
		}
		
		if (_hideAlertTween == null || !_hideAlertTween.IsPlaying()) {
			_showAlertTween.Kill();
			_hideAlertTween.Kill();
			_hideAlertTween = alertMessage.DOFade(0f, _timeAlertFlash);
			_hideAlertTween.OnComplete(UnlockAlertMessage);
		}
	}

	public void StopAlertSounds() {
		if (_audioAlertSource != null && _audioAlertSource.isPlaying) {
			AudioStop(_audioAlertId);
		}
	}
	
	public void UnlockAlertMessage() {
		_alertShowing = false;
	}

	/// <summary>
	/// Volume is scaled by SfxLevel and the sound plays at the camera position; with no clip an
	/// empty AudioMessage is returned.
	/// </summary>
	public AudioMessage AudioPlaySingleVolLoop(AudioClip sfx, float volLevel) {
		volLevel *= StatsManager.Instance.SfxLevel;
		AudioMessage audioResult = new AudioMessage();
		if (sfx) {
			audioResult = GameManager.Instance.AudioManager.Play (sfx, GameManager.Instance.GameCamera.transform.position, volLevel, 1f, true);
		}
		return audioResult;
	}

	public AudioMessage AudioPlaySingleVol(AudioClip sfx, float volLevel) {
		volLevel *= StatsManager.Instance.SfxLevel;
		AudioMessage audioResult = new AudioMessage ();
		if (sfx) {
			audioResult = GameManager.Instance.AudioManager.Play (sfx, GameManager.Instance.GameCamera.transform.position, volLevel, 1f, false);
		}
		return audioResult;
	}

	/// <summary>
	/// Clearing the cached source for the alarm channel lets alertMessageRoutine start a new loop
	/// on the next alert.
	/// </summary>
	public void AudioStop(int channelId) {
		if (channelId == _audioAlertId) {
			_audioAlertSource = null;
		}
		GameManager.Instance.AudioManager.StopChannel (channelId);
	}

	/// <summary>
	/// Only acts while an alarm source exists. Each call lowers the pitch by 0.3; while muted
	/// LateUpdate stops adjusting pitch and volume, and after unmuting it recomputes both.
	/// </summary>
	public void AudioVolMute(bool shouldMute) {
		if (_audioAlertSource) {
			_audioAlertSource.pitch -= 0.3f;
			_audioMuted = shouldMute;
		}
	}
}
