/// <summary>
/// Plain record of a user's profile and tutorial progress as received. The three string fields
/// start as empty strings, so reading them before assignment gives an empty value rather than null.
/// </summary>
public class ProtocolUserInfo {

    public int nowTutNo;
	public string name = string.Empty;				//ユーザの名前
	public int frontNicknameId;     // 前ニックネームID
    public int backNicknameId;      // 後ニックネームID
    public int setNicknameId;       // 設定中ニックネームId
	public string friendId = string.Empty;			//フレンドID
	public string comment = string.Empty;			//コメント
	public long singleTutorialFlag;	//シングルチュートリアルの攻略進捗情報
    public long birthDay;  //誕生日情報
    public long totalHeroPower;     // 総合評価値
    public int reviewCampaignStatus; // アスクレビュー実行条件達成状況
    public long singleTutorialFlag2;    // シングルチュートリアルの攻略進捗情報
	
	public ProtocolUserInfo(){
	}
}
