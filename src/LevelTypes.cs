/*
 * Gives the kind of each of the eight levels in four zones, indexed by level position. In every
 * zone, the Speed and Disaster positions are exactly the levels that have zero stars and zero
 * hoops in LevelCollectibles. Every zone has its Disaster level at index 4 and two Speed levels,
 * except Zone4, which has one.
 */
using UnityEngine;

public class LevelTypes
{
    public enum LevelKinds {
        Normal,
        Speed,
        Disaster
    }



    public static LevelKinds[] Zone1 =
    {
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Speed,
        LevelKinds.Disaster,
        LevelKinds.Speed,
        LevelKinds.Normal,
        LevelKinds.Normal
    };

    public static LevelKinds[] Zone2 =
    {
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Speed,
        LevelKinds.Normal,
        LevelKinds.Disaster,
        LevelKinds.Speed,
        LevelKinds.Normal,
        LevelKinds.Normal
    };

    public static LevelKinds[] Zone3 =
    {
        LevelKinds.Normal,
        LevelKinds.Speed,
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Disaster,
        LevelKinds.Normal,
        LevelKinds.Speed,
        LevelKinds.Normal
    };

    public static LevelKinds[] Zone4 =
    {
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Normal,
        LevelKinds.Disaster,
        LevelKinds.Speed,
        LevelKinds.Normal,
        LevelKinds.Normal
    };
}
