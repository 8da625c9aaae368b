/*
 * Holds static star and hoop counts for each of eight levels in four zones, plus unlock thresholds
 * for zones 2 to 4 derived from the zone before. The unlock fields stay 0 until CalcUnlocks runs.
 * Each threshold is 80% of the previous zone's total: Zone1Stars sums to 600, which gives 480.
 */
using UnityEngine;

public class LevelCollectibles
{

    const float UNLOCK_DIVISION = 0.8f;
   
    public static int[] Zone1Stars = { 100, 100, 100, 0, 0, 0, 100, 100 };
    public static int[] Zone1Hoops = { 2, 2, 4, 0, 0, 0, 2, 2 };

    public static int[] Zone2Stars = { 50, 200, 0, 200, 0, 0, 150, 200 };
    public static int[] Zone2Hoops = { 4, 4, 0, 5, 0, 0, 4, 2 };
    public static int Zone2UnlockHoops = 0;
    public static int Zone2UnlockStars = 0;

    public static int[] Zone3Stars = { 200, 0, 150, 250, 0, 250, 0, 250 };
    public static int[] Zone3Hoops = { 4, 0, 4, 4, 0, 4, 0, 6 };
    public static int Zone3UnlockHoops = 0;
    public static int Zone3UnlockStars = 0;

    public static int[] Zone4Stars = { 100, 100, 100, 200, 0, 0, 200, 100 };
    public static int[] Zone4Hoops = { 2, 2, 4, 6, 0, 0, 4, 4 };
    public static int Zone4UnlockHoops = 0;
    public static int Zone4UnlockStars = 0;

    public static void CalcUnlocks()
    {
        Zone2UnlockHoops = GetThresh(Zone1Hoops);
        Zone2UnlockStars = GetThresh(Zone1Stars);

        Zone3UnlockHoops = GetThresh(Zone2Hoops);
        Zone3UnlockStars = GetThresh(Zone2Stars);

        Zone4UnlockHoops = GetThresh(Zone3Hoops);
        Zone4UnlockStars = GetThresh(Zone3Stars);
    }

    static int GetThresh(int[] zoneCols)
    {
        float result = 0;

        // Total hoops
        foreach(int i in zoneCols)
        {
            result += i;
        }

        // The cast truncates. For example, Zone1Hoops sums to 12, and 12 × 0.8 = 9.6 gives 9.
        return (int)(result * UNLOCK_DIVISION);
    }
}
