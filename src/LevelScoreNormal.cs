/*
 * Fills one row of a normal-mode level results list: the level number and score as text, and a
 * medal picked by giving the medal renderer the matching shared material.
 */
using UnityEngine;

public class LevelScoreNormal : MonoBehaviour 
{
	public MeshRenderer medalRenderer;
	public SpriteText numberField;
	public SpriteText pcentField;
	public SpriteText scoreField;
	
	public Material bronzeMedal;
	public Material silverMedal;
	public Material goldMedal;
	
	public void populateLevelFields(int levelNumber, StatsManager.MedalType medalType, int score, int pCent)
	{
		numberField.Text = levelNumber.ToString();
		scoreField.Text = score.ToString();
		// Re-enabled first so that only the None case ends with the medal hidden.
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
