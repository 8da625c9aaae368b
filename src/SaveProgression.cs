/// <summary>
/// Plain record of saved zone and level progress and an ending flag.
/// </summary>
public class SaveProgression 
{

	public SaveProgression() {}

	public int Zone { get; set; }

	public int Level { get; set; }

	public bool seenEnding { get; set; }
}
