using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class SceneCity : AbstractScene
{
	/// <summary>
	/// Scene steps. INIT is pinned at 0 and the rest follow in declared order, so inserting a
	/// member shifts every later value.
	/// </summary>
	private enum STEP : int
	{		
		INIT = 0,
		WAIT,
		LIVE,
		NEXT,
		SLEEP,
		RECONNECT,

		NONE,
	}

	/// <summary>
	/// Facility statuses. These values are compared against the int UserCityFacility.status, so
	/// reordering the members changes how stored statuses are read.
	/// </summary>
	public enum FACILITY_STATUS
	{
		NONE = 0, // なし
		BUILD,    // 新規建造
		UPGRADE,  // アップグレード
		KEEP,     // キープ
		IN_SERVICE, // 稼働中
		WORKING, // 作成中
		MAX,     // 以上 (no stored status reaches it)
	}

	/// <summary>
	/// Facility categories. HOMEBASE is 0 and the rest count up in declared order.
	/// </summary>
	public enum FACILITY_TYPE
	{
		HOMEBASE = 0,
		PRODUCT,
		BUILDUP,
		STORAGE,
		COMPOSE,
	}

	/// <summary>
	/// Tutorial steps are grouped in blocks of hundreds, one block per tutorial. Members without an
	/// explicit value continue from the one before.
	/// </summary>
	private enum TUTORIAL
	{
		NONE = 0,

		//===空き地解放===
		OPEN_START = 100,
		OPEN_INFO = 101,
		OPEN_AREA1 = 102,
		OPEN_AREA2 = 103,
		OPEN_AREA3 = 104,
		OPEN_AREA4 = 105,
		OPEN_END,

		//===施設建造
		BUILD_START = 200,
		BUILD_MENU_BTN = 201,
		BUILD_BUILDUP = 202,
		BUILD_BUILDUP_BTN = 203,
		BUILD_FACILITY_BTN,
		BUILD_DRAG,
		BUILD_OK,
		BUILD_MOVE,
		BUILD_SETSTART,
		BUILD_SET,
		BUILD_SETEND,
		BUILD_COMPLETE,
		BUILD_INFO,
		/// <summary>
		/// This pinned value must stay one past the last implicit member. BUILD_INFO lands on 212
		/// only if the block keeps exactly this many entries.
		/// </summary>
		BUILD_END = 213,

		//===作成物回収
		GOLD_START = 300,
		GOLD_SEL,
		GOLD_GET,
		GOLD_INFO,
		GOLD_END,

		//===施設グレードアップ
		UPGRADE_START = 400,
		UPGRADE_SEL,
		UPGRADE_FACILITY,
		UPGRADE_BUILDUP,
		UPGRADE_OK,
		UPGRADE_OKBTN,
		UPGRADE_OKEND,
		UPGRADE_COMPLETE,
		UPGRADE_INFO,
		UPGRADE_END1,
		UPGRADE_END2,

		//===拠点発展チュートリアル終了===
		END_START = 500,
		END_INFO,
		END_MSG,
		END_END,

		MAX
	}

	private enum TAB
	{
		ALL = 0,
		PRODUCT,
		BUILDUP,
		NONE,	// 未選択
	}

	/// <summary>
	/// Minutes of remaining work that one hero stone completes at once.
	/// </summary>
	private enum TimeAmount
	{
		ONE_AWAKE_STONE_TIME_MIN = 10,
	}
}
