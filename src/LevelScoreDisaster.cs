/*
 * Writes a disaster level's row number and its zone-specific message into the two text fields.
 */
using UnityEngine;

public class LevelScoreDisaster : MonoBehaviour 
{
    public SpriteText numberField;
    public SpriteText sillyField;

    public void populateLevelFields(int levelNumber, string sillyMsg)
    {
        numberField.Text = levelNumber.ToString();
        sillyField.Text = sillyMsg;
    }
    
}
