/// <summary>
/// Plain record of one mission's progress: clear count against needed count, expiry time and a new
/// flag.
/// </summary>
public class ProtocolMissionData{

    public int missionId;       // ミッションId
    public int clearNum;        // クリア達成数
    public int needNum;         // クリア値
    public long endTime;        // 有効期限
    public bool newFlag;        // NEWアイコン表示
    
    public ProtocolMissionData() {
	}	
}
