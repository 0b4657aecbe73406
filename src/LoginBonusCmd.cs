using System.Collections.Generic;
using LitJson;

/// <summary>
/// Fetches login bonus state and passes the whole reply to the callback.
/// </summary>
public class LoginBonusCmd : AbstractCmd
{
	private CbLoginBonusData cbLoginBonus;
	private Request req;
	private Response res;

	/// <summary>
	/// Initializes a new instance of the <see cref="LoginBonusCmd"/> class.
	/// </summary>
	/// <param name='cbLoginBonus'>
	/// Cb.
	/// </param>
	public LoginBonusCmd(CbLoginBonusData cbLoginBonus)
	{
		this.cbLoginBonus = cbLoginBonus;
		this.req = new Request();
	}

	/// <summary>
	/// リクエスト電文データ取得.
	/// </summary>
	/// <returns>
	/// The request data.
	/// </returns>
	public override RequestData GetRequestData ()
	{
		// Returns a fresh empty request each call; the one built in the constructor is not used.
		Request req = new Request ();
		return req;
	}

	/// <summary>
	/// Json文字列からレスポンスデータへの変換.
	/// オーバーライド用
	/// 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'>
	/// Resultのデータ文字列
	/// </param>
	public override void ProcessData (string str)
	{
		Response res = JsonMapper.ToObject<Response> (str);
		// There is no null check; a null callback throws here.
		this.cbLoginBonus (res);
	}
	
#region Data	
	public class Request : RequestData
	{
		public Request()
		{
			this.cmd = "login_bonus_request";
		}
	}
	
	public class Response : ResponseData
	{	
		/// <summary>ログインボーナス情報</summary>
		public ProtocolLoginBonusData loginBonus;

		/// <summary>ログインボーナス(イベント毎ごとの情報)</summary>
		public List<ProtocolEventLoginBonusData> eventLoginBonusList;

		/// <summary>ロボミコンボボイスから加算された進化ヘルパーポイント</summary>
		public long usedHelperNum;

		/// <summary>ルーキー陣営入隊フラグ 1が有効, 他は無効</summary>
		public int rookieCampEnable;

		/// <summary>ルーキー陣営入隊終了時刻</summary>
		public long rookieCampEnd;

		/// <summary>ルーキー陣営新規ガチャID</summary>
		public int rookieCampGachaId;

		/// <summary>週毎で日曜始まりかを切り替えるか</summary>
		public bool weekToWeek = false;		//trueの時は月曜始まり週半期切り替え
		
		public bool isDispProveInfo;

		/// <summary>ワンダーポット情報</summary>
		public List<UserWonderPot> userWonderPotList;

	}
#endregion
}
