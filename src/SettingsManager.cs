using UnityEngine;

public class SettingsManager : MonoBehaviour
{
	
	public Locale.Languages language;
	public int inputMethod;			// The input method enum int.
	public bool debugForceRefresh;
	
	private static SettingsManager _instance;
	
	public SettingsManager()
	{
	
	}
	
	public Locale.Languages Language
	{
		get { return this.language; }
	}
	
	public int InputMethod
	{
		get { return this.inputMethod; }
		set { inputMethod = value; }
	}
	
	public static SettingsManager Instance
	{
		get { return _instance; }
	}
	
	/// <summary>
	/// The last SettingsManager to wake becomes the static Instance.
	/// </summary>
	void Awake()
	{
		_instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		BroadcastAllSettings();
	}

	/// Broadcasts all settings to the systems that use them.
	private void BroadcastAllSettings()
	{
		// Start runs after every Awake, so InputManager.Instance should already be set by then.
		InputManager.Instance.Method = inputMethod;
	}
	
	// Debug refresh
	void LateUpdate()
	{
		// In debug builds, ticking the inspector flag re-applies the settings once and then clears
		// itself.
		if (Debug.isDebugBuild && debugForceRefresh)
		{
			debugForceRefresh = false;
			BroadcastAllSettings();
		}
	}
	
}
