/// <summary>
/// Plain record of saved music and sound volumes and a mouse-control flag.
/// </summary>
public class SaveSettings 
{
	public SaveSettings() {}
	
	public float MusicVolume { get; set; }
	
	public float SfxVolume { get; set; }
	
	public bool PcMouseControl { get; set; }
}
