// Stand-in for the "iOS Haptic Feedback" plugin: a singleton whose Trigger does nothing (no device).
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
	public enum iOSFeedbackType
	{
		ImpactLight,
		ImpactMedium,
		ImpactHeavy
	}

	static iOSHapticFeedback _instance;

	/// <summary>The one in the scene, else one made on a GameObject kept across scene loads.</summary>
	public static iOSHapticFeedback Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<iOSHapticFeedback>();
			}
			if (_instance == null)
			{
				GameObject go = new GameObject("iOSHapticFeedback");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<iOSHapticFeedback>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public void Trigger(iOSFeedbackType type)
	{
	}
}
