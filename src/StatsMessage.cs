using UnityEngine;

/*
Just drop all these classes on particle objects to use!
*/

[AddComponentMenu("Messages/Stats")]
public class StatsMessage : MonoBehaviour
{
    public enum PickupType
    {
        None,
        Health,
        Speed,
        SpecialMove
    };

    /// <summary>
    /// Points drive the score, the shake strength and the shoal bonus.
    /// </summary>
    public int points = 0;
    public PickupType pickup = PickupType.None;
    /// <summary>
    /// Applied only when pickup is SpecialMove and this is not None.
    /// </summary>
    public ActorPlayer.SpecialMoves SpecialMove = ActorPlayer.SpecialMoves.None;
    public float nutrition = 10f; //Amount swim speed is increased by if player eats this
    public Locale.L comboMessage = Locale.L.SHOAL_COD;
}
