/*
 * Sets the text of a high-score zone header and picks matching background and header materials by
 * zone index.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreZoneTitle : MonoBehaviour 
{
    public SpriteText titleField;
    public Renderer bgRenderer;

    public Material[] bgMaterial;
    public Material[] headerMaterial;
    
    /// <summary>
    /// matId indexes both material arrays, so each needs an entry for every zone. HighScoresManager
    /// passes zone ids 0 to 3.
    /// </summary>
    public void setMaterialId(int matId)
    {
        bgRenderer.sharedMaterial = bgMaterial[matId];
        titleField.gameObject.GetComponent<Renderer>().sharedMaterial = headerMaterial[matId];
    }

    public void populateTitleField(string zoneTitle)
    {
        titleField.Text = zoneTitle;
    }
    
}
