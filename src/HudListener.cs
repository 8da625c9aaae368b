/*
 * Forwards messenger events to the HUD singleton: points, stars, hoops, the player's health and
 * medals each go to a matching HudManager call. Handlers are registered only while the component
 * is enabled, so the HUD is updated only while this listener is active.
 */
using UnityEngine;

public class HudListener : MonoBehaviour
{
	void OnEnable()
	{
		Messenger<int>.AddListener("StatsPointsGiven", OnStatsPointsGiven);
		Messenger<int>.AddListener("StarsPointsGiven", OnStatsStarsGiven);
		Messenger<int>.AddListener("HoopsPointsGiven", OnStatsHoopsGiven);
		Messenger<float, float>.AddListener("PlayerHealthChanged", OnStatsHealthChanged);
		Messenger<StatsManager.MedalType>.AddListener("StatsMedalGiven", OnStatsMedalGiven);
	}
	
	void OnDisable()
	{
		// Each removal mirrors an addition with the same event name, argument types and handler,
		// so a disabled listener receives none of these events.
		Messenger<int>.RemoveListener("StatsPointsGiven", OnStatsPointsGiven);
		Messenger<int>.RemoveListener("StarsPointsGiven", OnStatsStarsGiven);
		Messenger<int>.RemoveListener("HoopsPointsGiven", OnStatsHoopsGiven);
		Messenger<float, float>.RemoveListener("PlayerHealthChanged", OnStatsHealthChanged);
		Messenger<StatsManager.MedalType>.RemoveListener("StatsMedalGiven", OnStatsMedalGiven);
	}
	
	void OnStatsPointsGiven(int value)
	{
		HudManager.Instance.PointsGiven(value);
	}

	void OnStatsStarsGiven(int value)
	{		
		HudManager.Instance.StarsCollected(value);
	}

	void OnStatsHoopsGiven(int value)
	{		
		HudManager.Instance.HoopsCollected(value);
	}

	void OnStatsHealthChanged(float health, float amount)
	{
		HudManager.Instance.HealthChanged(health);
	}

	void OnStatsMedalGiven(StatsManager.MedalType medalType)
	{
		HudManager.Instance.ShowMedal(medalType);
	}	
}
