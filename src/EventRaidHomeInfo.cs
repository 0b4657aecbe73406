/// <summary> イベント常設ギルドホームに表示する救援、次の救援までの秒数の情報 </summary>
public class EventRaidHomeInfo
{
	/// <summary>
	/// The order of these members sets their integer values; reordering changes how the serialised
	/// values are read.
	/// </summary>
	public enum EnemyStatus
	{
		/// <summary> 表示しない </summary>
		NONE,
		/// <summary> ①生きていて、未閲覧状態 </summary>
		ALIVE_NO_LOOK,
		/// <summary> ②生きていて閲覧済状態(再取得するので一端使用しない可能性がある) </summary>
		ALIVE_LOOK,
		/// <summary> ③死んでいて未受取状態(人が変わってもこの状態としてずっと残る(救援救援の無い日が無い限り)) </summary>
		DEAD_NO_GET,
		/// <summary> ④死んでいて受取済状態（一定時間経ったら消える。一定時間後に消すことで、カレンダーに◯をつけるときに参考に使用） </summary>
		DEAD_GET
	}
	/// <summary> 対象のイベントマスターID </summary>
	public int eventId;
	/// <summary> 対象のギルドパブリックID </summary>
	public int guildId;
	/// <summary> ギルドの救援ステータス </summary>
	public EnemyStatus enemyStatus;
	/// <summary> 救援対象の編成ID </summary>
	public int enemyId = 0;
	
}
