/// <summary>
/// Stamina and defence stamina, each with a base time.
/// </summary>
public class ProtocolUserStatus {

	public int stamina;				//所持スタミナ
	public long staminaBaseTime;	//スタミナ基準時間
    public int staminaD;            // 所持防衛戦用スタミナ
    public long staminaDBaseTime;   // 防衛戦用スタミナ基準時間
	public int userLevel;			//ユーザレベル
	public int userExp;				//所持ユーザ経験値
	
	public ProtocolUserStatus(){
	}
}
