/*
 * Drives the guild tower's scrollable floor list and keeps the left panel in step with the
 * selected floor. SetData builds the quest list from floor info up to the highest reached floor,
 * picks the help-button floor and fills the scroll view. SetActive shows or hides the list and
 * scrolls to a starting floor. ProjectUpdate runs each frame to scroll on keys or buttons, push
 * the selected floor to the left panel and lock scrolling while other windows are open. Scroll
 * index s maps to list and floor index Count-1-s, and SetData must run before SetActive(true) or
 * ProjectUpdate read the list.
 */
using System.Collections.Generic;
using UnityEngine;

// QuestList of GuildTower
public class BsGUITowerQuestList : ProjectBehaviour
{
	private BsPhaseManager phaseManager = null;
	private GameObject scrollObj = null;
	private List<QuestData> questDataList = null;
	private BsTowerScrollView scrollCtrl;
	private BsGUILeftTower leftTower;
	/// <summary>
	/// Floor number to show first, or -1 for none; SetActive uses it once and then sets it back to
	/// -1.
	/// </summary>
	private int startCurrentHierarchy = -1;
	
	private Animation anim = null;
	private bool isOutAnim;
	private bool isInAnim;

	private UIButton buttonU;
	private UIButton buttonD;

	private int currentIndex = 0;
	private int dispCurrentIndex = 0;
	/// <summary>
	/// Set while the scroll item for currentIndex doesn't exist yet, so ProjectUpdate retries
	/// SetObjCurrent each frame until it does.
	/// </summary>
	private bool requestCurrent = false;

	/// <summary>
	/// Scroll index of the floor that gets the help button, or -1 when no floor qualifies.
	/// </summary>
	private int hardFightBtnIndex;
	private GameObject hardFightBtn;

	// 開始時に一覧の表示からスクロールさせずに
	// 指定階数を表示する機能
	public int StartCurrentHierarchy
	{
		set { this.startCurrentHierarchy = value; }
	}

	// アイテムの事前表示の数
	// 配置を調整するため前後に増やす数は同数．
	public static int LOAD_NUM_BACK = 2;
	public static int LOAD_NUM_FORWARD = 5;

	/// <summary>
	/// With 2 back and 5 forward this is 8: the current item plus the items preloaded on each side.
	/// </summary>
	public static int LOAD_NUM = LOAD_NUM_BACK + LOAD_NUM_FORWARD + 1;

	/// <summary>
	/// Records the shown index only once the scroll holds an object at that slot; otherwise it
	/// raises requestCurrent so the call is retried.
	/// </summary>
	private void SetObjCurrent(int inIndex)
	{
		if(this.scrollCtrl.Objs[inIndex] != null)
		{
			this.dispCurrentIndex = inIndex;
			this.requestCurrent = false;
		} else
		{
			this.requestCurrent = true;
		}
	}
	private void DestroyPartsObj(GameObject inObj)
	{
		// Only inactive objects are destroyed; active ones are left as they are.
		if(!inObj.activeSelf) ProjectUtil.destroyObj(inObj);
	}

	private void SetScrollCollisionActive(bool inActive)
	{
		foreach( GameObject obj in this.scrollCtrl.Objs )
		{
			// Unloaded slots in the scroll are null and are skipped.
			if(obj == null) continue;
			obj.GetComponent<BoxCollider>().enabled = inActive;
		}
	}

	// 外部から初期化
	public override void Initialize(){}
	public void Initialize(BsPhaseManager inPhaseManager, Camera inCamera, BsGUILeftTower inLeftTower)
	{
		this.gameObject.SetActive(true);
		this.phaseManager = inPhaseManager;
		this.leftTower = inLeftTower;
		this.questDataList = null;

		this.scrollObj = ProjectUtil.findObj(this.gameObject.transform, "ScrollView").gameObject;
		
		this.anim = this.GetComponent<Animation>();

		this.scrollCtrl = scrollObj.GetComponent<BsTowerScrollView>();
		this.scrollCtrl.Initialize(inCamera, null);
		this.scrollCtrl.enabled = true;
		// The scroll and the panel stay hidden after setup until SetActive(true) is called.
		this.scrollCtrl.SetActive(false);

		this.startCurrentHierarchy = -1;

		this.buttonU = this.gameObject.transform.Find("Btn_scroll_top").gameObject.GetComponent<UIButton>();
		this.buttonD = this.gameObject.transform.Find("Btn_scroll_bottom").gameObject.GetComponent<UIButton>();
		
		this.hardFightBtn = this.gameObject.transform.Find("Btn_help").gameObject;
		this.hardFightBtn.AddComponent<NGUIOnClick>().add(this.HardFightButton);

		this.gameObject.SetActive(false);
		this.isOutAnim = false;
		this.isInAnim = false;

		this.currentIndex = 0;
		this.dispCurrentIndex = 0;
		this.requestCurrent = false;
	}

	public void ProjectUpdate()
	{
		if(this.isOutAnim && !this.anim.isPlaying)
		{
			this.SetActive(false, false);
			this.isOutAnim = false;
		} else if(this.isInAnim && !this.anim.isPlaying)
		{
			// スクロール有効化
			this.SetScrollCollisionActive(true);
			// Turning the scroll object off and on again makes Unity run its disable and enable
			// handlers once the intro animation ends.
			this.scrollObj.SetActive(false);
			this.scrollObj.SetActive(true);

			this.isInAnim = false;
		}

		// UP-----------
		if(Input.GetKey(KeyCode.UpArrow))
		{
			this.scrollCtrl.SetScrollUD(true);
		}
		// DOWN-----------
		else if(Input.GetKey(KeyCode.DownArrow))
		{
			this.scrollCtrl.SetScrollUD(false);
		}
		//アップダウンボタンの処理
		else if(this.buttonU.state == UIButtonColor.State.Pressed)
		{
			this.scrollCtrl.SetScrollUD(true);

		}
		else if(this.buttonD.state == UIButtonColor.State.Pressed)
		{
			this.scrollCtrl.SetScrollUD(false);
		}

		// ボタン消灯
		this.buttonU.gameObject.SetActive(this.scrollCtrl.CurrentIndex > 0);
		// The up button shows only above index 0, and the down button only before the last item.
		this.buttonD.gameObject.SetActive(this.scrollCtrl.CurrentIndex < this.scrollCtrl.GetObjNum() - 1);

		// スクロールの当たり判定
		this.scrollCtrl.SetColliActive(this.buttonU.state != UIButtonColor.State.Pressed &&
										this.buttonD.state != UIButtonColor.State.Pressed);

		// 選択階に変更があった場合
		if(this.currentIndex != this.scrollCtrl.CurrentIndex)
		{
			// 表示場所とつじつまを合わせるためindexを変更
			this.currentIndex = this.scrollCtrl.CurrentIndex;

			// 現在のIndexに合わせて左レイヤ反映
			var index = this.questDataList.Count - 1 - this.currentIndex;
			// The scroll counts from the top floor down. For example, with 10 quests, scroll index
			// 0 gives list index 9, the highest floor in the list.
			var data = questDataList[index];
			var floorData = DataManager.getGuildBasicManager().
									getGuildTowerInfo().GetFloorInfo(index);

			this.leftTower.SetQuestInfo(data, floorData,
					this.currentIndex == this.hardFightBtnIndex);

			// SetCurrent
			SetObjCurrent(this.currentIndex);
		}

		// Keeps retrying until the scroll has made the object for the current index.
		if(this.requestCurrent)
		{
			SetObjCurrent(this.currentIndex);
		}
		
		// Scrolling is locked while the left panel's window, the common window or the menu is
		// open.
		bool is_lock = false;

		// 左レイヤーがアクティブ
		is_lock = this.leftTower.isWindowActive();
		// CMNウィンドウがアクティブ
		is_lock |= CmnWindow.GetInstance().isActive();
		// メニューがアクティブ
		is_lock |= CmnMenu.GetInstance().isMenu();

		// ロック処理
		this.scrollCtrl.IsLock = is_lock;
	}

	/// <summary>
	/// Jumps the scroll to the help floor. The first time it is pressed, it also opens the help
	/// info window and marks that tutorial step done, so the window is shown only once.
	/// </summary>
	public void HardFightButton(GameObject obj)
	{
		// スクロールを切り替え
		this.scrollCtrl.SetPositionIndex(this.hardFightBtnIndex);

		// 初回ヘルプ解放
		if (DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildHelpButton) == false)
		{
			// ヘルプの逆手から始まるボタンへのメッセージ追加
			CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_HELP_BUTTON);
			// ヘルプ解放
			DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildHelpButton);
		}

		SoundManager.Play("srb_se_click");
	}

	public void SetActive(bool isActive, bool isAnim = true)
	{
		this.isInAnim = false;
		this.isOutAnim = false;
		this.gameObject.SetActive(isActive);

		// 左レイヤ
		this.leftTower.SetActive(isActive);

		// スクロールの描画が終わらないのでスクロールチェックにする．
		this.scrollCtrl.SetActive(isActive);
		
		// Picks a starting scroll index: first the floor requested through StartCurrentHierarchy,
		// then the player's playable floor, else 0 (the top of the list).
		if(isActive)
		{
			// 現在階層を選択する
			int index = 0;
			bool flag = false;
			// 外部指定出現階が指定されている場合
			if(this.startCurrentHierarchy != -1)
			{
				for (int i = this.questDataList.Count - 1; i >= 0; i--)
				{
					GuildTowerInfo.FloorInfo floorData =
								DataManager.getGuildBasicManager().
											getGuildTowerInfo().GetFloorInfo(i);
					if(floorData.hierarchyNum == this.startCurrentHierarchy)
					{
						// Turns the floor index into a scroll index, e.g. floor index 7 of 10
						// gives scroll index 2.
						index = this.questDataList.Count - 1 - i;
						flag = true;
						break;
					}
				}
			}

			if(!flag)
			{
				for (int i = this.questDataList.Count - 1; i >= 0; i--)
				{
					GuildTowerInfo.FloorInfo floorData =
								DataManager.getGuildBasicManager().
											getGuildTowerInfo().GetFloorInfo(i);

					GuildUserTower towerData = DataManager.getGuildBasicManager().
												getMyGuildUserData().mineInfo.tower;

					if(floorData.hierarchyNum == towerData.playEnableHierarchy)
					{
						index = this.questDataList.Count - 1 - i;
						flag = true;
						break;
					}
				}
			}

			this.scrollCtrl.SetPositionIndex(index);
		}
		// Cleared on every call, so a requested start floor applies to one opening only.
		this.startCurrentHierarchy = -1;
	}

	public void SetData()
	{
		List<QuestData> roop_data = new List<QuestData>();

		// ギルドタワーデータから到達した段数＋１を座標設定＆ソートし登録
		var floorInfoList = DataManager.getGuildBasicManager().getGuildTowerInfo();
		var towerData = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;

		int max_index = floorInfoList.floorInfoList.Count - 1;
		// Walks down from the last floor and stops at the first floor that is the playable floor
		// or has members who reached it. If no floor matches, max_index ends at -1 and the list is
		// empty.
		for (; max_index >= 0; max_index--)
		{
			var floorInfo = floorInfoList.GetFloorInfo(max_index);
			if(floorInfo.hierarchyNum == towerData.playEnableHierarchy) break;
			if(floorInfo.arrivalMemberList != null &&
			floorInfo.arrivalMemberList.Count > 0) break;
		}

		for (int i = 0; i <= max_index; i++)
		{
			var floorInfo = floorInfoList.GetFloorInfo(i);
			if(!phaseManager.QuestList.ContainsKey(floorInfo.questId))
			{
				Debug.LogError("ギルドタワー階層データで指定されたクエストが存在しません");
				// An empty QuestData stands in for the missing quest so list indices stay lined up
				// with floor indices.
				roop_data.Add(new QuestData());
				continue;
			} else
			{
				roop_data.Add(phaseManager.QuestList[floorInfo.questId]);
			}
		}
		
		this.questDataList = roop_data;

		// 一番近くのヘルプポイントkを決める
		this.hardFightBtnIndex = -1;
		int maxHelpNum = 0;
		// Looks only at floor indices from playEnableHierarchy-2 down to 0. Because the check uses
		// a strict greater-than, a tie keeps the floor found first, which is the one with the
		// larger index.
		for (int i = towerData.playEnableHierarchy - 2;i >= 0;i--)
		{
			var floorInfo = floorInfoList.GetFloorInfo(i);

			// ヘルプが足りてない場合は非表示
			if(floorInfo.helpNum < floorInfoList.helpIconDispNum) continue;

			// 指定値よりも大きい場合は更新
			if(maxHelpNum < floorInfo.helpNum)
			{
				this.hardFightBtnIndex = this.questDataList.Count - 1 - i;
				maxHelpNum = floorInfo.helpNum;
			}
		}

		// ヘルプポイントが見つからない場合は非表示
		this.hardFightBtn.gameObject.SetActive(this.hardFightBtnIndex >= 0);

		// スクロールのセット
		this.scrollCtrl.Clear();

		// スクロール用にサイズ確認用オブジェクトを作成
		var itemObj = AssetUtil.InstantiateAssetBundle("GuildTower_Bar");

		// 当たり判定を消して
		itemObj.transform.GetComponent<BoxCollider>().enabled = false;

		// 位置を中央にして
		var pos = itemObj.transform.localPosition;
		pos.x = 0;
		itemObj.transform.localPosition = pos;

		// 登録する
		this.scrollCtrl.SetData(this.questDataList, itemObj);

		// ここでは削除件！
		Object.Destroy(itemObj);
		
		// Reads the index the scroll chose after SetData, so the first ProjectUpdate doesn't see a
		// change.
		this.currentIndex = this.scrollCtrl.CurrentIndex;

		// 表示オブジェクトを再設定
		SetObjCurrent(this.currentIndex);

		// インデックスから到達段数取得
		var showIndex = this.questDataList.Count - 1 - this.currentIndex;
		var showData = questDataList[showIndex];
		var showFloorData = DataManager.getGuildBasicManager().
									getGuildTowerInfo().GetFloorInfo(showIndex);

		// 左に反映
		this.leftTower.SetQuestInfo(showData, showFloorData,
				this.currentIndex == this.hardFightBtnIndex);
	}
}
