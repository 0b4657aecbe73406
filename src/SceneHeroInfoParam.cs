/// <summary>
/// The SceneParam of SceneHeroInfo. Callers set what their screen needs; SceneHeroInfo writes
/// jumpChara and isTutorialEnd back for the caller to read when it returns.
/// </summary>
public class SceneHeroInfoParam : SceneParam
{
	public CharData infoData;		// 表示するキャラ
	public bool isView;				// 閲覧のみ
	public bool isNoFade;			// フェードなしで開く
	public bool isOffLine;			// 思い出モード(オフライン)
	public bool isWakeup;			// 覚醒から開く
	public bool isAccessory;		// アクセサリーから開く
	public bool isColchg;			// カラー変更から開く
	public bool isCapture;			// キャプチャ
	public int jumpChara;			// ジャンプ先のキャラID(-1でなし)
	public bool isTutorialEnd;		// チュートリアル終了

	public SceneHeroInfoParam()
	{
		infoData = null;
		jumpChara = -1;
	}
}
