/// <summary>
/// Plain record of a sugoroku period: id, banner paths, start and end times.
/// </summary>
public class ProtocolSugorokuInfo{

    public int sugorokuId;
	public string topBannerPath;
    public string bannerPath;
    public long startTime;
    public long endTime;
    public int lastSugorokuId;

    public ProtocolSugorokuInfo(){
	}	
}
