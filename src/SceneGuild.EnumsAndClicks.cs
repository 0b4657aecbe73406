/*
 * Holds the guild scene's enums, button callbacks and search helpers, plus a camera capture
 * component and a small drag-scroll system. Click handlers do no work themselves: they record the
 * pressed button in mButton or the touched object in mSelObj for later handling. HsDragDropItem
 * and HsDragScroll pass their press and drag events to the nearest HsScroll up the hierarchy.
 * HsScroll keeps one active touch and a three-slot drag history, applies fling, rubber-band and
 * snap movement each LateUpdate, moves the panel's clip offset and keeps a UIScrollBar in step.
 * HsCapture points its camera at a new render texture on capture and turns the next rendered frame
 * into PNG bytes.
 */
using UnityEngine;
using System;

/// <summary>ギルドシーン.</summary>
public partial class SceneGuild : AbstractScene {
	/// <summary>ボタンスタイル.</summary>
	private enum BUTTON : int {
		/// <summary>
		/// NONE is the cleared value, used when no button has been pressed.
		/// </summary>
		NONE = 0,	// 選択していない.
		CLOSE,	// 閉じる.
		YES,	// はい.
		NO,	// いいえ.
		LEFT,	// 左.
		RIGHT,	// 右.
		SWITCH,	// スイッチ.
		CHANGE,	// 部隊変更.
		HOME,	// 最初に戻る.
		CREATE,	// 作成.
		LOGIN,	// 入る.
		RELOAD,	// 更新.
		PARTY,	// パーティ画面.
		TABLE,	// ルーレット画面.
		MULTI,	// 協力バトル画面.
		SHOP,	// ショップ画面.
		MENU,	// メニュー画面.
		POWERUP,	// パワーアップ画面.
		TOWER,	// タワー画面.
		RAID,	// レイド画面.
		SEARCH,	// 検索.
		MEMBER,	// メンバー.
		MEMRANK,	// メンバーランキング.
		GLDRANK,	// ギルドランキング.
		HERO,	// 記憶の結晶.
		SETTING,	// ギルド設定.
		LEAVE,	// 脱退.
		BREAKUP,	// 解散.
		EDIT,	// ギルド編集.
		APPROVAL,	// 承認.
		INVITE,	// 招待.
		LIMITED,	// 限定ギルドへ.
		SUBMASTER,	// サブマスター変更.
		ACTIVITY,	// 活動方針.
		CANDI,	// 候補者.
		HEROTOWER,	// ハイマックス戦況.
		HEROLOBBY,	// ハイマックスロビー.
		HEROBUFF,	// ハイマックスバフ解除.
		PWRUPHP,	// HPを上げる.
		PWRUPPYSIC,	// 攻撃力を上げる.
		PWRUPMAGIC,	// 魔法力を上げる.
		PWRUPOK,	// OK.
		MIN,	// 最小値.
		MINUS100,	// -100.
		MINUS,	// -.
		PLUS,	// +.
		PLUS100,	// +100.
		MAX,	// 最大値.
		EDITCREATE,	// ギルド編集.
		EDITHERO,	// ギルド編集(HERO).
		EDITNAME,	// ギルド編集(名称).
		EDITCOMMENT,	// ギルド編集(コメント).
		MEMBERREMOVE,	// メンバー除名.
		MEMBERSUB,	// メンバーサブ.
		MEMBERMASTER,	// メンバーマスター変更.
		TOWERRESULTITEM,	// タワー結果(Item).
		USERINFOCOMMENT,	// ユーザ情報コメント.
		USERINFOHEROCHG,	// ユーザ情報ヒーロー変更.
		USERINFOHEROINF,	// ユーザ情報ヒーロー.
		REFUSE,	// 承認拒否.
		SORT,	// 並び順.
		SORTDIR,	// 並び順の昇順/降順.
		MISSION,	// ミッション.
		MESSAGE,	// メッセージ編集.

	}

	/// <summary>モードスタイル.</summary>
	private enum MODE : int {
		INIT = 0,	// 初期化.
		INDEPEND,	// 未所属.
		LEAVE,	// 脱退.
		BREAKUP,	// 解散.
		ENTRY,	// 入会申請.
		CREATE,	// 新規設立.
		LOBBY,	// ギルドロビー.
		APPROVAL,	// 承認ロビー.
		MENU,	// メニュー.
		POWERUP,	// パワーアップ.
		SEARCH,	// メンバー検索.
		MEMBER,	// メンバーランキング.
		HERO,	// HERO(ハイマックス).
		SETTING,	// ギルド設定.
		EDIT,	// ギルド編集.
		INVITE,	// 招待.
		INVITE2,	// 限定ギルドへ招待.
	}

	/// <summary>ミッションモードタイプ.</summary>
	private enum MISSION : int {
		NONE = 0,	// Error.
		INIT,		// Start.
		TOP,		// TopUI.
		CLEAR,		// Complete.
		LVCOMP,		// LevelComplete.
		ALLCOMP,	// Category AllComplete.
	}

	/// <summary>ソートスタイル.</summary>
	private enum SORT : int {
		ROLE = 0,	// 身分.
		TOWER,	// 番付.
		RANK,	// ランク.
		POWER,	// 降順.
		TIME,	// ログイン.
		ATTEND,	// 出席率.
	}

	/// <summary>ステップ.</summary>
	private enum STEP : int {
		/// <summary>
		/// IsLive reports true only in LIVE, and only while no fade is running.
		/// </summary>
		INIT = 0,	// 初期化.
		WAIT,	// 初期化待ち.
		LIVE,	// 通常動作中.
		NEXT,	// 破棄待ち.
		SLEEP,	// 一時停止中.
		NONE,	// 何もしていない.
	}

	/// <summary>ギルド検索決定.</summary>
	/// <param name="back">戻る.</param>
	/// <param name="btn">ボタンタイプ.</param>
	/// <param name="sel">選択オブジェクト.</param>
	private void decideGuildSearch(bool back, BUTTON btn, Transform sel)
	{
		// Back or close just hides the search panel and sends no request.
		if (back || btn == BUTTON.CLOSE){
			mGldSearch = false;
		} else if (btn == BUTTON.SEARCH){
			// tlv and power stay 0 when no member bracket is chosen, which is mGldSearchMember 0
			// (Btn_04).
			int tlv = 0;
			int power = 0;
			if (mGldSearchMember > 0){
				// Brackets 1..3 map to toggles 0..2. The label's text before "～" becomes tlv and
				// the two characters after it become power, so a label "10～20" gives tlv 10 and
				// power 20. The label must contain "～" followed by at least two digits, otherwise
				// Substring or int.Parse throws.
				string text = ProjectUtil.GetComponentFromObj<UILabel>(mTglGuildSearchMember[mGldSearchMember-1].transform, "txt").text;
				int idx = text.IndexOf("～");
				tlv = int.Parse(text.Substring(0, idx));
				power = int.Parse(text.Substring(idx+1, 2));
			}
			mData.RequestSearchGuild(mInpGuildSearchName.value, mGldSearchPolicy, mGldSearchRule, tlv, power);
			// Uses the same mInit reset as memberSearch after its request, and also switches the
			// mode to SEARCH and closes the panel.
			mInit = -1;
			mMode = MODE.SEARCH;
			mGldSearch = false;
			// サウンド再生.
			SoundManager.Play("srb_se_click", false);
		} else if(sel != null && sel.parent != null && sel.parent.name == "Policy") {
			GuildActivityPolicy oldValue = mGldSearchPolicy;
			if(sel.name == "Btn_01") mGldSearchPolicy = GuildActivityPolicy.TYPE_1;				//	無言でログイン
			else if(sel.name == "Btn_02") mGldSearchPolicy = GuildActivityPolicy.TYPE_2;		//	挨拶必須
			else if(sel.name == "Btn_03") mGldSearchPolicy = GuildActivityPolicy.TYPE_3;		//	チャット盛り上げ
			else if(sel.name == "Btn_04") mGldSearchPolicy = GuildActivityPolicy.NONE;
			// The click sound plays only when the value actually changes, so tapping the current
			// choice again is silent.
			if (oldValue != mGldSearchPolicy){
				SoundManager.Play("srb_se_click", false);
			}
		} else if(sel != null && sel.parent != null && sel.parent.name == "Approve") {
			GuildApprovalRule oldValue = mGldSearchRule;
			if(sel.name == "Btn_01") mGldSearchRule = GuildApprovalRule.AUTO;				//	自動加入
			else if(sel.name == "Btn_02") mGldSearchRule = GuildApprovalRule.NEED_ACCEPT;		//	要承認加入
			else if(sel.name == "Btn_03") mGldSearchRule = GuildApprovalRule.NONE;
			if (oldValue != mGldSearchRule){
				SoundManager.Play("srb_se_click", false);
			}
		} else if(sel != null && sel.parent != null && sel.parent.name == "Member") {
			// The bracket is stored as 1..3, with 0 for Btn_04 meaning no filter, which matches
			// the index the SEARCH branch reads.
			int oldValue = mGldSearchMember;
			if(sel.name == "Btn_01") mGldSearchMember = 1;
			else if(sel.name == "Btn_02") mGldSearchMember = 2;
			else if(sel.name == "Btn_03") mGldSearchMember = 3;
			else if(sel.name == "Btn_04") mGldSearchMember = 0;
			if (oldValue != mGldSearchMember){
				SoundManager.Play("srb_se_click", false);
			}
		}
	}

	/// <summary>メンバー検索.</summary>
	private void memberSearch()
	{
		// Selection 0 maps to a lower bound of 1 and selections 1..4 to 10 × index. Any index
		// outside 0..4 leaves the bound at 0.
		int tlv = 0;
		if (mMemSearchTlv == 0) tlv = 1;
		else if (mMemSearchTlv == 1) tlv = 10;
		else if (mMemSearchTlv == 2) tlv = 20;
		else if (mMemSearchTlv == 3) tlv = 30;
		else if (mMemSearchTlv == 4) tlv = 40;
		int power = 0;
		// Selections 1..4 map to index × 100000, so selection 2 sends 200000.
		if (mMemSearchPower == 0) power = 1;
		else if (mMemSearchPower == 1) power = 100000;
		else if (mMemSearchPower == 2) power = 200000;
		else if (mMemSearchPower == 3) power = 300000;
		else if (mMemSearchPower == 4) power = 400000;
		int rank = 0;
		if (mMemSearchRank == 0) rank = 1;
		else if (mMemSearchRank == 1) rank = 10;
		else if (mMemSearchRank == 2) rank = 20;
		else if (mMemSearchRank == 3) rank = 30;
		else if (mMemSearchRank == 4) rank = 40;
		// Only the three lower bounds are filled in, and the other three arguments are passed as
		// 0.
		mData.RequestSearchUser(tlv, 0, power, 0, rank, 0);
		mInit = -1;
	}

	// ボタン.
	private void ClickClose(){ mButton = BUTTON.CLOSE; }
	/// <summary>
	/// This overload ignores a null sender.
	/// </summary>
	private void ClickClose(GameObject obj){
		if (obj != null){ mButton = BUTTON.CLOSE; }
	}
	private void ClickYes(){ mButton = BUTTON.YES; }
	private void ClickNo(){ mButton = BUTTON.NO; }
	private void ClickLeft(){ mButton = BUTTON.LEFT; }
	private void ClickRight(){ mButton = BUTTON.RIGHT; }
	private void ClickSwitch(){ mButton = BUTTON.SWITCH; }
	private void ClickChange(){ mButton = BUTTON.CHANGE; }
	private void ClickHome(){ mButton = BUTTON.HOME; }
	private void ClickEntryCreate(){ mButton = BUTTON.CREATE; }
	/// <summary>
	/// ClickEntrySearch, ClickInviteSearch, ClickMenuSearch and ClickSearch all store SEARCH.
	/// </summary>
	private void ClickEntrySearch(){ mButton = BUTTON.SEARCH; }
	/// <summary>
	/// ClickEntryRefuse and ClickRefuse both store REFUSE.
	/// </summary>
	private void ClickEntryRefuse(){ mButton = BUTTON.REFUSE; }
	private void ClickLobbyLogin(){ mButton = BUTTON.LOGIN; }
	private void ClickLobbyReload(){ mButton = BUTTON.RELOAD; }
	private void ClickLobbyTable(){ mButton = BUTTON.TABLE; }
	private void ClickLobbyHero(){ mButton = BUTTON.HERO; }
	/// <summary>
	/// ClickLobbyInvite and ClickSettingInvite both store INVITE, and ClickHeroTable stores the
	/// same TABLE as ClickLobbyTable.
	/// </summary>
	private void ClickLobbyInvite(){ mButton = BUTTON.INVITE; }
	private void ClickLobbyLimited(){ mButton = BUTTON.LIMITED; }
	private void ClickLobbyMulti(){ mButton = BUTTON.MULTI; }
	private void ClickLobbyShop(){ mButton = BUTTON.SHOP; }
	private void ClickLobbyMenu(){ mButton = BUTTON.MENU; }
	private void ClickLobbyPowerup(){ mButton = BUTTON.POWERUP; }
	private void ClickLobbyParty(){ mButton = BUTTON.PARTY; }
	private void ClickLobbyTower(){ mButton = BUTTON.TOWER; }
	private void ClickLobbyRaid(){ mButton = BUTTON.RAID; }
	private void ClickInviteSearch(){ mButton = BUTTON.SEARCH; }
	private void ClickSort(){ mButton = BUTTON.SORT; }
	private void ClickSortDir(){ mButton = BUTTON.SORTDIR; }
	private void ClickMenuSearch(){ mButton = BUTTON.SEARCH; }
	private void ClickMenuMember(){ mButton = BUTTON.MEMBER; }
	private void ClickMenuMemRank(){ mButton = BUTTON.MEMRANK; }
	private void ClickMenuGldRank(){ mButton = BUTTON.GLDRANK; }
	private void ClickMenuSetting(){ mButton = BUTTON.SETTING; }
	private void ClickSettingLeave(){ mButton = BUTTON.LEAVE; }
	private void ClickSettingBreakup(){ mButton = BUTTON.BREAKUP; }
	private void ClickSettingEdit(){ mButton = BUTTON.EDIT; }
	private void ClickSettingApproval(){ mButton = BUTTON.APPROVAL; }
	private void ClickSettingInvite(){ mButton = BUTTON.INVITE; }
	private void ClickSettingSubmaster(){ mButton = BUTTON.SUBMASTER; }
	private void ClickSettingActivity(){ mButton = BUTTON.ACTIVITY; }
	private void ClickSettingCandi(){ mButton = BUTTON.CANDI; }
	private void ClickHeroTower(){ mButton = BUTTON.HEROTOWER; }
	private void ClickHeroLobby(){ mButton = BUTTON.HEROLOBBY; }
	private void ClickHeroBuff(){ mButton = BUTTON.HEROBUFF; }
	private void ClickHeroTable(){ mButton = BUTTON.TABLE; }
	private void ClickPwrupHp(){ mButton = BUTTON.PWRUPHP; }
	private void ClickPwrupPysic(){ mButton = BUTTON.PWRUPPYSIC; }
	private void ClickPwrupMagic(){ mButton = BUTTON.PWRUPMAGIC; }
	private void ClickPwrupOk(){ mButton = BUTTON.PWRUPOK; }
	private void ClickPwrupMin(){ mButton = BUTTON.MIN; }
	private void ClickPwrupMinus100(){ mButton = BUTTON.MINUS100; }
	private void ClickPwrupMinus(){ mButton = BUTTON.MINUS; }
	private void ClickPwrupPlus(){ mButton = BUTTON.PLUS; }
	private void ClickPwrupPlus100(){ mButton = BUTTON.PLUS100; }
	private void ClickPwrupMax(){ mButton = BUTTON.MAX; }
	private void ClickEditCreate(){ mButton = BUTTON.EDITCREATE; }
	private void ClickEditHero(){ mButton = BUTTON.EDITHERO; }
	private void ClickEditName(){ mButton = BUTTON.EDITNAME; }
	private void ClickEditComment(){ mButton = BUTTON.EDITCOMMENT; }
	private void ClickMemberRemove(){ mButton = BUTTON.MEMBERREMOVE; }
	private void ClickMemberSub(){ mButton = BUTTON.MEMBERSUB; }
	private void ClickMemberMaster(){ mButton = BUTTON.MEMBERMASTER; }
	private void ClickRefuse(){ mButton = BUTTON.REFUSE; }
	private void ClickSearch(){ mButton = BUTTON.SEARCH; }
	private void ClickTowerResultItem(){ mButton = BUTTON.TOWERRESULTITEM; }
	private void ClickUserInfoComment(){ mButton = BUTTON.USERINFOCOMMENT; }
	private void ClickUserInfoHeroChg(){ mButton = BUTTON.USERINFOHEROCHG; }
	private void ClickUserInfoHeroInf(){ mButton = BUTTON.USERINFOHEROINF; }
	/// <summary>
	/// Toggle, bar and object clicks store the touched transform in mSelObj instead of a button
	/// value.
	/// </summary>
	private void ClickToggle(NGUIToggle tgl){ mSelObj = tgl.transform; }
	/// <summary>
	/// UIButton.current is the NGUI button that raised this event, and it is null outside such an
	/// event.
	/// </summary>
	private void ClickBar(){ if (UIButton.current != null){ mSelObj = UIButton.current.transform; } }
	private void ClickObj(GameObject obj){
		if (obj != null){ mSelObj = obj.transform; }
	}
	private void ClickMission(){ mButton = BUTTON.MISSION; }
	
	/// <summary>
	/// The message panel flag is set directly rather than through mButton. Only the edit button
	/// goes through mButton.
	/// </summary>
	private void ClickMessage(){ mMessage = true; }
	private void ClickMessageClose(){ mMessage = false; }
	private void ClickMessageEdit(){ mButton = BUTTON.MESSAGE; }

	/// <summary> 次の遷移先のクラスを返す.</summary>
	/// <returns>シーンクラス.</returns>
	public override Type NextScene() { return CmnMenu.GetInstance().getSceneType(mNext); }

	/// <summary> 動作可能か返す.</summary>
	/// <returns>true=可能.</returns>
	public override bool IsLive() { return mStep == STEP.LIVE && !mFade; }

	/// <summary>
	/// Static, so it clears mReturn and mChgHero for the next entry into the scene. NONE and -1 are
	/// their cleared values.
	/// </summary>
	public static void clearReturn()
	{
		mReturn = SceneGuild.BUTTON.NONE;
		mChgHero = -1;
	}


	/// <summary>
	/// Predicate helpers that match mission entries against the current mMissionDetail and
	/// mMissionLevel fields.
	/// </summary>
	private bool	Comp_IndexId(GuildMissionOneData item)		{ return (item.missionIndexId == mMissionDetail); }
	private bool	Comp_CategoryLevel(GuildMissionLevelData item)		{ return (item.mstData.level == mMissionLevel); }
}

/// <summary>全員とのシーン引数.</summary>
public class SceneGuildParam : SceneParam {
	/// <summary>イベントランキングか.</summary>
	public bool isEventRanking;

	public SceneGuildParam() : base() {
		isEventRanking = false;
	}
	
	/// <summary>
	/// Copies only isEventRanking, and passes nothing from param to the base constructor.
	/// </summary>
	public SceneGuildParam(SceneGuildParam param) : base() {
		isEventRanking = param.isEventRanking;
	}
}

/// <summary>キャプチャ用スクリプト.</summary>
public class HsCapture : MonoBehaviour {
	/// <summary>
	/// Stays null until a capture has finished, then holds the PNG bytes, so a caller can poll it
	/// for non-null.
	/// </summary>
	public byte[] data = null;	// データ.
	private RenderTexture sav = null;	// 保存先.
	private Texture2D tex = null;	// テクスチャ.
	private Rect cap;	// キャプチャ範囲.

	/// <summary>初期化.</summary>
	private void Start() {
		// Saves the camera's original target and clears it. OnDestroy puts the saved target back.
		sav = GetComponent<Camera>().targetTexture;
		GetComponent<Camera>().targetTexture = null;
	}

	/// <summary>更新.</summary>
	private void Update() {
	}

	/// <summary>キャプチャ開始.</summary>
	/// <param name="field">キャプチャ範囲.</param>
	/// <param name="width">レンダーテクスチャの幅.</param>
	/// <param name="height">レンダーテクスチャの高さ.</param>
	public void capture(Rect field, int width, int height)
	{
		data = null;
		cap = field;
		// Assigns a fresh render texture with a 24-bit depth buffer to the camera. A non-null tex
		// arms OnPostRender for one read.
		GetComponent<Camera>().targetTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
		tex = new Texture2D((int)cap.width, (int)cap.height, TextureFormat.ARGB32, false);
	}

	/// <summary>描画後に実行.</summary>
	private void OnPostRender()
	{
		if (tex != null){
			// During OnPostRender the camera's target is the active render target, so the cap
			// rectangle of it is copied to the texture's origin.
			tex.ReadPixels(cap, 0, 0);
			tex.Apply();
			data = tex.EncodeToPNG();
			// Clearing tex makes the read happen once per capture call. The render texture stays
			// assigned to the camera.
			tex = null;
		}
	}

	/// <summary>破棄時に実行.</summary>
	private void OnDestroy()
	{
		GetComponent<Camera>().targetTexture = sav;
		sav = null;
		tex = null;
	}

	/// <summary>初期化前に実行.</summary>
	private void Awake() {
	}
}

/// <summary> ドラッグ機能付きライブラリ.</summary>
public class HsDragDropItem : ProjectBehaviour {
	private Vector3 mPos;
	private bool mDrag;
	private float mMin;
	private float mMax;

	/// <summary> 初期化.</summary>
	public override void Initialize() {
	}

	/// <summary> ドラッグ中か.</summary>
	/// <returns>true=ドラッグ中.</returns>
	public bool isDrag() { return mDrag; }

	/// <summary> リセット.</summary>
	public void Reset()
	{
		mDrag = false;
		// Assumes a parent exists, and also clears the parent scroll's tracked touch.
		HsScroll tmp = transform.parent.GetComponent<HsScroll>();
		if (tmp != null){
			tmp.Reset();
		}
	}
	
	/// <summary> ドラッグ範囲の設定.</summary>
	public void setRange(float min, float max)
	{
		mMin = min;
		mMax = max;
	}

	/// <summary> 押下同時の動作.</summary>
	/// <param name="isDown">押した.</param>
	void OnPress(bool isDown)
	{
		// Dragging starts only if the parent HsScroll accepts the press, and setPress accepts it
		// only when no other touch is already tracked.
		mDrag = false;
		HsScroll scr = transform.parent.GetComponent<HsScroll>();
		if (scr != null && scr.setPress(isDown)){
			mDrag = true;
			mPos = transform.localPosition;
		}
	}

	/// <summary> ドラッグ時の動作.</summary>
	/// <param name="delta">変更量.</param>
	void OnDrag(Vector2 delta)
	{
		HsScroll scr = transform.parent.GetComponent<HsScroll>();
		if (scr != null && scr.setDrag()){
			// Scaling by 1280/Screen.width converts screen pixels into a 1280-unit-wide space. On
			// a 640-pixel screen a delta of 10 moves 20 units.
			mPos.x += delta.x * 1280f / Screen.width;
			Vector3 tgt = mPos;
			// Only the shown position is clamped, while mPos keeps the raw value. Once mPos passes
			// 160 beyond either bound, for example 170 with mMax 0, mDrag goes false and the item
			// stops following until the next press.
			tgt.x = Mathf.Clamp(tgt.x, mMin, mMax);
			if (mPos.x > mMax+160f || mPos.x < mMin-160f){
				mDrag = false;
			}
			if (mDrag){
				transform.localPosition = tgt;
			}
		}
	}
}

/// <summary> ドラッグ機能付きスクロール.</summary>
public class HsDragScroll : ProjectBehaviour {
	private bool loop;
	private Vector3 basPos;

	/// <summary> 初期化.</summary>
	public override void Initialize() {
	}
	
	/// <summary> ループ設定.</summary>
	public void setLoop(bool lp)
	{
		// The position at the time of this call becomes the base that LateUpdate wraps.
		loop = lp;
		basPos = transform.localPosition;
	}
	
	/// <summary> 更新後に実行.</summary>
	private void LateUpdate() {
		HsScroll scr = getScr(transform);
		if (loop && scr != null && scr.isLoop()){
			float sz = scr.getSize();
			if (sz > 1f){
				// Wraps the item into a window one scroll size wide, centred on the scroll's
				// position. s is negated because content moves opposite to the scroll. With size
				// 1000, getPos 0 and basPos.x -1200, s becomes 1200, wraps to 200, and x is set to
				// -200.
				float mn = scr.getPos()-sz*0.5f;
				float mx = scr.getPos()+sz*0.5f;
				float s = (scr.Movement == HsScroll.MOVEMENT.HORIZONTAL) ? -basPos.x : -basPos.y;
				while (s < mn){ s += sz; }
				while (s > mx){ s -= sz; }
				if (scr.Movement == HsScroll.MOVEMENT.HORIZONTAL){
					transform.localPosition = new Vector3(-s, basPos.y, basPos.z);
				} else {
					transform.localPosition = new Vector3(basPos.x, -s, basPos.z);
				}
			}
		}
	}

	/// <summary> 押下同時の動作.</summary>
	/// <param name="isDown">押した.</param>
	void OnPress(bool isDown)
	{
		HsScroll scr = getScr(transform);
		if (scr != null){
			scr.setPress(isDown);
		}
	}

	/// <summary> ドラッグ時の動作.</summary>
	/// <param name="delta">変更量.</param>
	void OnDrag(Vector2 delta)
	{
		HsScroll scr = getScr(transform);
		if (scr != null){
			scr.setDrag();
		}
	}

	/// <summary> スクロールを取得.</summary>
	HsScroll getScr(Transform tmp)
	{
		// Walks up from the parent, never this transform itself, to the first HsScroll, and
		// returns null if no ancestor has one.
		HsScroll scr = null;
		if (tmp.parent != null){
			scr = tmp.parent.GetComponent<HsScroll>();
			if (scr == null){
				scr = getScr(tmp.parent);
			}
		}
		return scr;
	}
}

/// <summary> ドラッグスクロール.</summary>
public class HsScroll : ProjectBehaviour {
	public enum MOVEMENT : int {
		HORIZONTAL = 0,	//　左右.
		VERTICAL,	//　上下.
	}

	/// <summary>
	/// Three frame slots of drag history. TOUCH_NONE is the marker for no tracked touch.
	/// </summary>
	private const int DRAG_CNT = 3;	// ドラッグ履歴.
	private const int TOUCH_NONE = -10;	// タッチなし.
	private MOVEMENT movement;
	// ローカル座標.
	private Vector2 basePos;
	/// <summary>
	/// Added to basePos to give the rest position that getPos measures from.
	/// </summary>
	private float baseOff;
	/// <summary>
	/// Set in Awake as the clip offset plus basePos, so clipOff - pos keeps the clip region still
	/// while the content moves.
	/// </summary>
	private Vector2 clipOff;

	private float sizoff;	// サイズオフセット.
	private float pos;	// タッチ座標.
	private int touchID = TOUCH_NONE;	// ドラッグID.
	/// <summary>
	/// Stays -1 until setSize is called.
	/// </summary>
	private float size = -1f;	// ドラッグサイズ.
	private float[] drag = new float[DRAG_CNT];	// ドラッグ履歴.
	private int idx;	// ドラッグインデックス.
	private float mov;	// 移動量.
	private UIPanel panel;	// パネル.
	private UIScrollBar bar;	// バー.
	private bool ignoreBar;	// バー更新.
	private bool enable;	// 使用可.
	/// <summary>
	/// The snap step, and looping is on when its absolute value is above 1.
	/// </summary>
	private float loop;	// ループサイズ.
	/// <summary>
	/// -1 means no snap target is chosen yet. Otherwise it counts the seconds spent waiting before
	/// the snap.
	/// </summary>
	private float itvl;	// 中間調整.
	private float tagPos;	// 調整位置.

	/// <summary>スクロール方向の取得.</summary>
	public MOVEMENT Movement { get { return movement; } }

	/// <summary> 初期化。</summary>
	public override void Initialize() {
	}

	////////////////////////////////////////////////
	//	外部から操作.
	////////////////////////////////////////////////
	//////////////////////////////////////
	//	リセット.
	//////////////////////////////////////
	public void Reset()
	{
		touchID = TOUCH_NONE;
	}

	/// <summary> 指座標の取得.</summary>
	/// <returns>指座標.</returns>
	private float getTouchPos()
	{
		// Briefly moves this transform to the last touch's world position to read it in local
		// coordinates, then restores the saved position.
		Vector3 savedPos = transform.localPosition;
		transform.position = UICamera.lastWorldPosition;
		Vector3 touchPos = transform.localPosition;
		transform.localPosition = savedPos;
		return (movement == MOVEMENT.HORIZONTAL) ? touchPos.x : touchPos.y;
	}

	/// <summary> 押下状態の設定.</summary>
	/// <param name="press">押下中.</param>
	public bool setPress(bool press)
	{
		bool ret = false;
		// Only the first press claims the scroll, and later touches are ignored while one is
		// tracked.
		if (press && touchID == TOUCH_NONE){
			touchID = UICamera.currentTouchID;
			pos = getTouchPos();

			// ドラッグ履歴を無効に.
			for (int i = 0; i < DRAG_CNT; i++){
				drag[i] = 0f;
			}
			idx = 0;
			mov = 0f;
			ret = true;
		}else if (!press && setDrag()){
			touchID = TOUCH_NONE;
		}
		return ret;
	}

	/// <summary> ドラッグ状態の設定.</summary>
	public bool setDrag()
	{
		bool ret = false;
		if (touchID == UICamera.currentTouchID){
			float p = getTouchPos();
			// Movement is multiplied by 30 into the current slot, and updatePos divides by 30
			// again, so 30 means one unit per frame.
			drag[idx] += (p-pos)*30f;
			pos = p;
			ret = true;
		}
		return ret;
	}

	/// <summary> スクロールのリセット.</summary>
	/// <param name="off">点検位置からずらす量.</param>
	public void resetScroll(float off = 0f)
	{
		if (panel == null){ return; }

		// Horizontal subtracts off while vertical adds it, so a positive off moves the content
		// forward along either axis.
		Vector3 pos = transform.localPosition;
		if (movement == MOVEMENT.HORIZONTAL){
			pos.x = basePos.x + baseOff - off;
		} else {
			pos.y = basePos.y + baseOff + off;
		}
		transform.localPosition = pos;

		panel.clipOffset = clipOff - (Vector2)pos;

		// ドラッグ履歴を無効に.
		for (int i = 0; i < DRAG_CNT; i++){
			drag[i] = 0f;
		}
		idx = 0;
		mov = 0f;
		itvl = -1f;
		tagPos = pos.y;

		updateBar();
	}

	/// <summary> ドラッグ量の強制設定.</summary>
	public void forceScroll(float s)
	{
		// Also sets mov, so after release a value of 30 or more is treated as a fling.
		mov = drag[idx] = s;
	}

	/// <summary> 位置チェック.</summary>
	/// <param name="chk">確認位置.</param>
	/// <param name="off">点検位置からずらす量.</param>
	public bool chkIn(float chk, float off = 0f)
	{
		if (panel == null){ return false; }

		// The visible window runs from getPos - 1.5 × size - off to getPos + 0.5 × size + off
		// horizontally, and mirrored vertically. With width 400, sizoff 0 and off 0 at position 0,
		// that is -600..200, and chk 100 is tested as -100, which falls inside.
		float min = getPos();
		float max = min;
		if (movement == MOVEMENT.HORIZONTAL){
			float siz = panel.width-sizoff;
			float sw = siz*0.5f+off;
			min -= sw + siz;
			max += sw;
		} else {
			float siz = panel.height-sizoff;
			float sw = siz*0.5f+off;
			min -= sw;
			max += sw+siz;
		}
		chk = -chk;
		return (min < chk && chk < max);
	}

	/// <summary> 位置を取得.</summary>
	/// <returns> 位置.</returns>
	public float getPos()
	{
		if (panel == null){ return 0f; }
		// Measures how far the content has moved from its rest position along the scroll axis.
		return (movement == MOVEMENT.HORIZONTAL) ? transform.localPosition.x-basePos.x-baseOff : transform.localPosition.y-basePos.y-baseOff;
	}

	/// <summary> 最小の位置を取得.</summary>
	/// <returns>超えてはいけない位置.</returns>
	public float getMin()
	{
		float ret = 0f;
		if (movement == MOVEMENT.HORIZONTAL){
			// Horizontal scrolls only, capped at 0. Content 1000 in a 400-wide panel gives -600.
			ret -= size + sizoff;
			if (panel != null){
				if ((ret += panel.width-sizoff) > 0f){ ret = 0f; }
			}
		}
		return ret;
	}

	/// <summary> 最大の位置を取得.</summary>
	/// <returns>超えてはいけない位置.</returns>
	public float getMax()
	{
		float ret = 0f;
		if (movement == MOVEMENT.VERTICAL){
			// Vertical scrolls only, capped at 0, and mirrors getMin.
			ret += size + sizoff;
			if (panel != null){
				if ((ret -= panel.height-sizoff) < 0f){ ret = 0f; }
			}
		}
		return ret;
	}

	/// <summary> サイズの設定.</summary>
	/// <param name="sz">サイズ</param>
	public void setSize(float sz)
	{
		size = sz;
	}

	/// <summary> サイズ.</summary>
	/// <return>サイズ</return>
	public float getSize()
	{
		return size;
	}

	/// <summary> サイズオフセットの設定.</summary>
	/// <param name="so">サイズオフセット</param>
	public void setSizOff(float so)
	{
		sizoff = so;
	}

	/// <summary> オフセットの設定.</summary>
	/// <param name="of">オフセット</param>
	public void setOff(float of)
	{
		baseOff = of;
	}

	/// <summary> スクロール方向の設定.</summary>
	/// <param name="mv">スクロール方向</param>
	public void setMovement(MOVEMENT mv)
	{
		movement = mv;
	}

	/// <summary> 使用可設定.</summary>
	/// <param name="en">使用可</param>
	public void setEnable(bool en)
	{
		enable = en;
	}

	/// <summary> 使用可.</summary>
	/// <returns>使用可.</returns>
	public bool isEnable()
	{
		return enable;
	}

	/// <summary> 移動中.</summary>
	/// <returns>移動中.</returns>
	public bool isMove()
	{
		// 30 is one unit per frame after updatePos divides by 30.
		return Mathf.Abs(mov) >= 30f;
	}

	/// <summary> ループ設定.</summary>
	/// <param name="lp">使用可</param>
	public void setLoop(float lp)
	{
		loop = lp;
		itvl = -1f;
	}

	/// <summary> ループ.</summary>
	/// <returns>ループ使用.</returns>
	public bool isLoop()
	{
		return Mathf.Abs(loop) > 1f;
	}

	////////////////////////////////////////////////
	//	毎処理.
	////////////////////////////////////////////////
	/// <summary> 更新後に実行.</summary>
	private void LateUpdate() {
		if (panel == null){ return; }

		// While disabled, the touch and the drag history are dropped but the position is kept.
		if (!enable){
			touchID = TOUCH_NONE;
			for (int i = 0; i < DRAG_CNT; i++){	// ドラッグ履歴を無効に.
				drag[i] = 0f;
			}
			idx = 0;
			mov = 0f;
			return;
		}
		Vector3 pos = transform.localPosition;
		if (movement == MOVEMENT.HORIZONTAL){
			// The scroll range is the content size or the panel size, whichever is larger. With
			// content 1000 and width 400, x runs from rest - 600 to rest, and half the panel (200)
			// is the overscroll allowance passed in.
			float siz = panel.width-sizoff;
			float siz2 = size + sizoff;
			if (siz2 < siz){ siz2 = siz; }
			pos.x = updatePos(pos.x, basePos.x+baseOff-siz2+siz, basePos.x+baseOff, siz*0.5f);
		} else {
			float siz = panel.height-sizoff;
			float siz2 = size + sizoff;
			if (siz2 < siz){ siz2 = siz; }
			pos.y = updatePos(pos.y, basePos.y+baseOff, basePos.y+baseOff+siz2-siz, siz*0.5f);
		}
		transform.localPosition = pos;
		panel.clipOffset = clipOff - (Vector2)pos;

		updateBar();
	}
	////////////////////////////////////////////////
	//	プライベート関数.
	////////////////////////////////////////////////
	//////////////////////////////////////
	//	座標更新.
	//////////////////////////////////////
	private float updatePos(float p, float mn, float mx, float s)
	{
		// tmp is the distance back into range. Outside loop mode, bsn fades linearly to 0 at an
		// overshoot of s, so an overshoot of 50 with s 200 gives 0.75.
		float tmp = (p < mn) ? mn-p : (p > mx) ? mx-p : 0f;	// 位置を補正.
		float bsn = 1f;		// 減衰量.
		if (!isLoop()){
			if ((bsn -= Mathf.Abs(tmp)/s) < 0f){ bsn = 0f; }
		}
		if (touchID == TOUCH_NONE){
			// After release, a slow scroll either snaps in loop mode or springs back by overshoot
			// × 4 / 30 per frame.
			if (Mathf.Abs(mov) < 30f){
				if (isLoop()){	// ループ.
					if (itvl < 0f){	// 段決め.
						// Chooses the snap point. With loop 100, mn 0 and p 250, (250 + 120) / 100
						// = 3, so tagPos is 300.
						int idv = (int)Mathf.Abs(loop);
						int lt = (int)(p+loop*1.2f-mn)/idv;
						tagPos = lt*idv+mn;
						itvl = TimeManager.DeltaTime;
						tmp = 0f;
					} else if (itvl < 4.5f){
						itvl += TimeManager.DeltaTime;
						tmp = 0f;
					} else {
						tmp = loop/0.3f;
					}
				} else {
					tmp *= 4f;
				}
			} else {
				// Fling speed shrinks by 4/30 each frame and is also multiplied by the overshoot
				// damping.
				mov -= mov*4f/30f;
				tmp = (mov *= bsn);
			}
			for (int i = 0; i < DRAG_CNT; i++){	// ドラッグ履歴を無効に.
				drag[i] = 0f;
			}
			idx = 0;
		} else {
			// While touched, the step is this frame's drag times the damping. mov takes the
			// largest of the three slots as the release speed. The ring then moves to the next
			// slot and clears it.
			tmp = drag[idx]*bsn;

			mov = 0f;
			for (int i = 0; i < DRAG_CNT; i++){
				if (Mathf.Abs(mov) < Mathf.Abs(drag[i])){ mov = drag[i]; }
			}
			if (++idx >= DRAG_CNT){ idx = 0; }
			drag[idx] = 0f;
			// Resetting itvl makes the next release choose a new snap target.
			itvl = -1f;
			tagPos = p;
		}
		tmp /= 30f;

		p += tmp;
		if (isLoop()){
			if (itvl > 0f){
				// Reaching or passing tagPos in the direction of travel ends the snap there. The
				// range is then widened by one panel and p is wrapped by the content size.
				if ((tmp > 0f && p >= tagPos) || (tmp < 0f && p <= tagPos)){
					p = tagPos;
					itvl = -1f;
					float siz = size + sizoff;
					if (siz > 1f){
						if (movement == MOVEMENT.HORIZONTAL){
							mn -= panel.width - sizoff;
						} else {
							mx += panel.height - sizoff;
						}
						while (p < mn){ p += siz; }
						while (p > mx){ p -= siz; }
					}
				}
			}
		} else {
			// Outside loop mode, position can overshoot the range by at most s.
			p = Mathf.Clamp(p, mn-s, mx+s);
		}
		return p;
	}

	//////////////////////////////////////
	//	バーの更新.
	//////////////////////////////////////
	private void updateBar()
	{
		if (bar != null && panel != null){
			// Guards OnScrollBar so that setting bar.value here does not start a resetScroll.
			ignoreBar = true;
			float siz = ((movement == MOVEMENT.HORIZONTAL) ? panel.width : panel.height) - sizoff;
			// p is the scroll distance from rest, positive as content advances along either axis.
			float p = (movement == MOVEMENT.HORIZONTAL)
				? basePos.x + baseOff - transform.localPosition.x : transform.localPosition.y - basePos.y - baseOff;
			float size2 = size + sizoff;
			// In loop mode p wraps into 0..size2 and the bar covers one snap step of the content.
			if (size2 > 1f && isLoop()){
				while (p < 0f){ p += size2; }
				while (p >= size2){ p -= size2; }
				bar.barSize = (Mathf.Abs(loop)/size2);
				float s = size2 - Mathf.Abs(loop);
				bar.value = (s < p) ? 1f : (s > 0f) ? p/s : 0f;
			} else {
				float size3 = size2;
				if (size3 < siz){ size3 = siz; }
				// With a 400 panel and 1000 content, value is 600 and p 300 gives barSize 0.4 and
				// value 0.5. Overscrolling by 50 shrinks the bar to 0.35.
				float value = size3 - siz;
				float size4 = siz;
				if (p < 0f){ size4 += p; }
				if (p > value){ size4 -= p - value; }
				bar.barSize = size4/size3;
				bar.value = (value > 0f) ? p/value : (p < 0f) ? 0f : 1f;
			}
			ignoreBar = false;
		}
	}

	/// <summary> スクロールバーに更新時に実行.</summary>
	public void OnScrollBar()
	{
		if (!ignoreBar){
			// Scrollable range times the bar value becomes the resetScroll offset. A 600 range at
			// 0.5 gives 300, and nothing happens when the content fits.
			float value = (size + sizoff) - (((movement == MOVEMENT.HORIZONTAL) ? panel.width : panel.height) - sizoff);
			if (value > 0f){
				resetScroll(value * bar.value);
			}
		}
	}

	/// <summary> 初期化前に実行.</summary>
	private void Awake() {
		// Records the rest position and caches the panel, from which clipOff is derived.
		basePos = transform.localPosition;
		panel = GetComponent<UIPanel>();
		if (panel != null){
			clipOff = panel.clipOffset + basePos;
		}
		// Finds the scroll bar under the parent, resets it to 0 and listens for its changes.
		bar = ProjectUtil.findComponent<UIScrollBar>(transform.parent);
		if (bar != null){
			bar.value = 0f;
		}
		if (bar != null){
			EventDelegate.Add(bar.onChange, OnScrollBar);
		}
		ignoreBar = false;
		enable = true;
		loop = 0f;
		itvl = -1f;

		// Removes NGUI's grid and scroll view from this object, so only this component moves it.
		ProjectUtil.destroyComponent<UIGrid>(transform);
		ProjectUtil.destroyComponent<UIScrollView>(transform);
	}
}
