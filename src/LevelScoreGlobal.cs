/*
 * Fills one global leaderboard row with its rank, name and score, and can restyle the row as the
 * player's own.
 */
using UnityEngine;

public class LevelScoreGlobal : MonoBehaviour 
{
    public SpriteText numberField;
    public SpriteText nameField;
    public SpriteText scoreField;

    const int kNameMaxLength = 12;

    public Material userMaterial;
    public Material userMaterialNoShadow;

    public void populateLevelFields(int levelNumber, string name, string score)
    {
        numberField.Text = "#" + levelNumber;
        scoreField.Text = score;

        // A name longer than 12 characters is cut to 9 and followed by "...", so a 15-character
        // name is shown as 12 characters.
        if (name.Length > kNameMaxLength)
        {
            name = name.Substring(0, 9);
            name += "...";
        }
        nameField.Text = name;
    }

    public void isPlayerScore()
    {
        // Reading Renderer.material gives this renderer its own material instance, so only this
        // row changes.
        numberField.GetComponent<Renderer>().material = userMaterialNoShadow;
        numberField.GetComponent<RenderQueue>().ForceRenderQueue();

        nameField.GetComponent<Renderer>().material = userMaterial;
        nameField.GetComponent<RenderQueue>().ForceRenderQueue();
    }
    
}
