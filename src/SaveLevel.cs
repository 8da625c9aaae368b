/*
 * Plain settable record of one level's saved results, from score and time to medal and collected
 * hoop ids; HoopsCollectedIds starts null.
 */
using System.Collections.Generic;

public class SaveLevel
{

  public SaveLevel() { }

  public int LevelId { get; set; }

  public LevelTypes.LevelKinds Type { get; set; }

  public int Score { get; set; }

  public float LevelTime { get; set; }

  public int Percentage { get; set; }

  public StatsManager.MedalType Medal { get; set; }

  public int Hoops { get; set; }

  public int Stars { get; set; }

  public List<int> HoopsCollectedIds { get; set; }
}
