/*
 * Fills one row of a speed-mode results list with the level number, the time with an "s" suffix,
 * and a medal chosen by swapping the renderer's shared material, hidden for None.
 */
using UnityEngine;

public class LevelScoreSpeed : MonoBehaviour 
{
	public MeshRenderer medalRenderer;
	public SpriteText numberField;
	public SpriteText timeField;
	
	public Material bronzeMedal;
	public Material silverMedal;
	public Material goldMedal;
	
	public void populateLevelFields(int levelNumber, StatsManager.MedalType medalType, float time)
	{
		numberField.Text = levelNumber.ToString();
		// Uses default float formatting, so 12.5 shows as 12.5s.
		timeField.Text = time.ToString()+"s";
		medalRenderer.enabled = true;
		switch (medalType)
		{
			case StatsManager.MedalType.Bronze:
				medalRenderer.sharedMaterial = bronzeMedal;
				break;
			case StatsManager.MedalType.Silver:
				medalRenderer.sharedMaterial = silverMedal;
				break;
			case StatsManager.MedalType.Gold:
				medalRenderer.sharedMaterial = goldMedal;
				break;
			case StatsManager.MedalType.None:
				medalRenderer.enabled = false;
				break;
		}
	}
}
