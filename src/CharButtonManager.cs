/*
 * Builds and drives the row of battle buttons for the current formation. Initialize picks
 * characters by game type: local players only for MULTI_COOP, own then the opponent's characters
 * for PVP, and the formation list otherwise. It attaches CharButton, MediumButton or
 * ReserverButton components to child slots named "Card_nullNN" or "Card_sub", and measures the
 * spacing used to place the hold, recovery and reserve popups. ProjectUpdate updates every button,
 * finds the held one, and shows the hold panel beside it with soul-arts, cancel or ActCT hints.
 * Other methods switch touch on or off, swap characters and play the recovery and reserve
 * animations.
 */
using System.Collections.Generic;

using UnityEngine;
using AEAuth3;

public class CharButtonManager : ProjectBehaviour
{
	/// <summary>
	/// Order follows slot order; SetChar indexes into it, and the raid layout shifts its first five
	/// entries.
	/// </summary>
	private List<CharButtonBase> charButtonList;	//キャラクターのボタンリスト
	private GameObject holdInfoObj;	//それぞれのスキルの情報
	private NGUIAEImage soulArtsInfo;	//ソウルアーツ
	private NGUIAEImage cancelInfo;		//キャンセル
	private NGUIAEImage actCtInfo;		//ActCT
	private NGUIAEImage recoverInfo;	//真下に出てくるActCT回復情報
	private UILabel recoverNum;
	private Vector3 holdInfoOffset;
	private Vector3 recoverInfoOffset;
	/// <summary>
	/// X distance between the first two character slots; also used to shift raid buttons.
	/// </summary>
	private float buttonOffsetX;	//ボタンの間隔;
	/// <summary>
	/// Seconds the current hold has lasted; reset to 0 on any frame with no held button.
	/// </summary>
	private float holdTime;			//長押しの時間
	private ReserverButton reserverButton;
	private NGUIAEImage reserverAnim;
	private Vector3 reserverAnimOffset;

	private CharAtlasManager charAtlasManager;

	public float ButtonOffsetX { get { return buttonOffsetX; } }
	public float HoldTime { get { return holdTime; } }

	public override void Initialize()
	{}

	/// <summary>
	/// Initialize the specified inGameManager, inCurrentFormation and inCharAtlasManager.
	/// </summary>
	/// <param name="inGameManager">In game manager.</param>
	/// <param name="inCurrentFormation">In current formation.</param>
	/// <param name="inCharAtlasManager">In char atlas manager.</param>
	public void Initialize(GameManager inGameManager, FormationController inCurrentFormation, CharAtlasManager inCharAtlasManager)
	{
		charAtlasManager = inCharAtlasManager;

		//キャラクターの取得
		charButtonList = new List<CharButtonBase>();
		List<CharController> _charList = null;
		if(inGameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP)
		{
			_charList = new List<CharController>();
			foreach (CharController seekChar in inCurrentFormation.CharList){
				//ローカル↓
				if (seekChar.PlayerType == CharController.PLAYER_TYPE.PLAYER){
					_charList.Add (seekChar);
				}
			}
		}
		else if(inGameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			// PVP order is own characters, then the opponent's reversed. Example: own A to E and
			// opponent V to Z give A,B,C,D,E,Z,Y,X,W,V; buttons 0 to 4 go under Grid1P and 5 to 9
			// under Grid2P.
			_charList = new List<CharController>(inCurrentFormation.CharList);
			List<CharController> oppCharList = inCurrentFormation.BelongTeam.EnemyTeam.CurrentFormation.CharList;
			//プレイヤーが1人以上いるとき対応
			for(int i = oppCharList.Count-1 ; i >= 0 ; i--)
			{
				_charList.Add(oppCharList[i]);
			}
		}
		else
		{
			_charList = inCurrentFormation.CharList;
		}

		if (_charList == null || _charList.Count == 0) {
			Debug.LogError("侵攻戦・キャラクターが見つかりません(CharButtonManager.cs)");
		}

		Vector3 offset = Vector3.zero;

		// Hidden here; it becomes the reserve button when the formation has one.
		GameObject firstButtonObj = gameObject.transform.Find ("Card_sub").gameObject;
		firstButtonObj.SetActive(false);
		reserverButton = null;

		if(inGameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP)
		{
			// Coop layout: slot 01 only supplies the base offset and stays hidden, slots 02 and 03
			// get CharButtons for _charList[0] and [1], so two local players are expected, and
			// slots 04 and 05 get MediumButtons given the whole list and their index.
			int btnIndex = 0;

			//最初のボタンの初期化
			GameObject firstButton = gameObject.transform.Find ("Card_null" + (btnIndex + 1).ToString ("D2")).gameObject;
			firstButton.SetActive(false);
			offset = firstButton.transform.localPosition;
			btnIndex++;

			//キャラクターボタンの初期化
			for(int i = 0 ; i < 2 ; i++)
			{
				//ボタンオブジェクトの取得
				GameObject buttonObject = gameObject.transform.Find ("Card_null" + (btnIndex + 1).ToString ("D2")).gameObject;
				
				CharButton btnCtrl = buttonObject.AddComponent<CharButton>();
				
				btnCtrl.Initialize(_charList[i], this, charAtlasManager, inGameManager);
				
				charButtonList.Add(btnCtrl);
				
				btnIndex++;

				if(i == 0)
				{
					// Spacing is slot 02's x minus slot 01's x.
					buttonOffsetX = buttonObject.transform.localPosition.x - offset.x;
				}
			}
			//中型ボタンの表示
			for(int i = 0 ; i < 2 ; i++)
			{
				//ボタンオブジェクトの取得
				GameObject buttonObject = gameObject.transform.Find ("Card_null" + (btnIndex + 1).ToString ("D2")).gameObject;
				
				//ボタンコンポーネントの追加
				MediumButton btnCtrl = buttonObject.AddComponent<MediumButton>();
				
				//初期化
				btnCtrl.Initialize(_charList, this, charAtlasManager, i);
				
				//ボタンコンポーネントをボタンリストに登録
				charButtonList.Add(btnCtrl);
				
				btnIndex++;
			}
		}
		else
		{
			Transform parent1P = gameObject.transform.Find("Grid1P");
			Transform parent2P = gameObject.transform.Find("Grid2P");
			int btnNum = 5;
			// Raid clones Card_null05 as Card_null06 for a sixth button.
			if(GameTypeExt.IsRaidType(inGameManager.GameType)){
				//レイド
				GameObject tempObj = (GameObject)Object.Instantiate (gameObject.transform.Find ("Card_null05").gameObject);
				tempObj.transform.SetParent(gameObject.transform, false);
				tempObj.name = "Card_null06";
				btnNum = 6;
			}
			else if(inGameManager.GameType == GameManager.GAME_TYPE.PVP){
				// PVP clones slots 01 to 05 as 06 to 10, which makes ten buttons.
				for (int i = 0; i < btnNum; i++)
				{
					GameObject tempObj = (GameObject)Object.Instantiate (gameObject.transform.Find ("Card_null" + (i+1).ToString ("D2")).gameObject);
					tempObj.transform.SetParent(gameObject.transform, false);
					tempObj.name = "Card_null" + (btnNum + i+1).ToString ("D2");
				}
				btnNum *= 2;
			}

			for (int i = 0; i < btnNum; i++)
			{
				//ボタンオブジェクトの取得
				GameObject buttonObject = gameObject.transform.Find ("Card_null" + (i + 1).ToString ("D2")).gameObject;
				
				//ボタンコンポーネントの追加
				CharButton btnCtrl = buttonObject.AddComponent<CharButton>();
				//初期化
				CharController cc = (i < _charList.Count) ? _charList[i] : null;
				if(cc != null && cc.IsReserver){
					cc = null;
				}
				btnCtrl.Initialize(cc, this, charAtlasManager, inGameManager);
				
				//ボタンコンポーネントをボタンリストに登録
				charButtonList.Add(btnCtrl);

				if(inGameManager.GameType == GameManager.GAME_TYPE.PVP)
				{
					if(i < 5){
						buttonObject.transform.SetParent(parent1P, false);
					}
					else{
						buttonObject.transform.SetParent(parent2P, false);
					}
				}
				// The first slot gives the base offset and the second gives the spacing.
				if(i == 0){
					offset = buttonObject.transform.localPosition;
				}else if(i == 1){
					buttonOffsetX = buttonObject.transform.localPosition.x - offset.x;
				}
			}
			// Raid moves the first five buttons left by one spacing while the clone stays at slot
			// 05's spot. Example: with x at 0,100,200,300,400 the five move to -100..300 and the
			// sixth sits at 400.
			if (GameTypeExt.IsRaidType(inGameManager.GameType)){
				//レイド:配置調整
				for(int i = 0 ; i < 5 ; i++){
					Vector3 pos = charButtonList[i].transform.localPosition;
					pos.x -= buttonOffsetX;
					charButtonList[i].transform.localPosition = pos;
				}
			}
			
			//控えが１枠余分に作った時に、控え表示
			List<CharController> ownCharList = inCurrentFormation.CharList;
			// A reserve button exists only when the formation's last character is a reserve; it
			// uses Card_sub and is added last.
			if (ownCharList[ownCharList.Count-1].IsReserver){
				reserverButton = firstButtonObj.AddComponent<ReserverButton>();
				reserverButton.Initialize(ownCharList[ownCharList.Count-1], this, charAtlasManager);
				reserverButton.gameObject.SetActive(true);
				
				charButtonList.Add(reserverButton);
			}
		}
		
		//ホールドした時のボタンの情報
		holdInfoObj = gameObject.transform.Find ("TouchAnime").gameObject;
		soulArtsInfo = holdInfoObj.GetComponentFromObj<NGUIAEImage>("touch_soularts");
		cancelInfo = holdInfoObj.GetComponentFromObj<NGUIAEImage>("touch_cancel");
		actCtInfo = holdInfoObj.GetComponentFromObj<NGUIAEImage>("touch_actct");
		// Offsets are measured from the first slot, so adding them to any button's position puts
		// the popup at the same relative spot.
		holdInfoOffset = holdInfoObj.transform.localPosition - offset;

		//真下に出てくるActCT回復情報
		recoverInfo = gameObject.GetComponentFromObj<NGUIAEImage>("Touch_ActCT");
		recoverNum = recoverInfo.gameObject.GetComponentFromObj<UILabel>("num_actct");
		// Plays once per Play call rather than looping.
		recoverInfo.autoPlay = true;
		recoverInfo.playLoop = false;
		recoverInfo.Stop();
		recoverInfoOffset = recoverInfo.gameObject.transform.localPosition - offset;

		//控えキャラ交代表示
		reserverAnim = gameObject.transform.Find ("ReserverIn").GetComponentFromObj<NGUIAEImage>("anim");
		reserverAnim.playLoop = false;
		reserverAnim.Stop();
		// Measured on the parent because ChangeChar moves the parent, not the animation object.
		reserverAnimOffset = reserverAnim.transform.parent.localPosition - offset;
		
		holdTime = 0.0f;
	}

	//--------------------------------------------------
	// 更新
	//--------------------------------------------------
	public void ProjectUpdate()
	{
		// If several buttons report a hold, the highest index wins.
		int holdNumber = -1;
		for (int i = 0; i < charButtonList.Count; i++) {
			charButtonList[i].ProjectUpdate ();
			if (charButtonList [i].IsHold) {
				holdNumber = i;
			}
		}
		
		// Hidden every frame and shown again only while a touch-enabled button is held.
		holdInfoObj.SetActive (false);

		if (holdNumber >= 0) {
			//押してた
			if (charButtonList [holdNumber].TouchEnable) {
				Vector3 sp = holdInfoObj.transform.localPosition;
				//表示
				holdInfoObj.transform.localPosition = charButtonList [holdNumber].gameObject.transform.localPosition + holdInfoOffset;
				holdInfoObj.SetActive (true);
				if (charButtonList [holdNumber] is CharButton) {
					//キャラクター
					CharController cc = ((CharButton)charButtonList [holdNumber]).CharCtrl;
					//アクションの情報
					cancelInfo.gameObject.SetActive (cc.ActionSkill.CanAction (false));
					// Shows either the soul-arts hint or the ActCT hint; ActCT appears only when
					// one energy can shorten the cooldown, matching what an up-flick on CharButton
					// does.
					if (cc.SoulArts.CanSkill(false)) {
						soulArtsInfo.gameObject.SetActive (true);
						actCtInfo.gameObject.SetActive (false);
					} else {
						soulArtsInfo.gameObject.SetActive (false);
						actCtInfo.gameObject.SetActive (cc.CheckActionCoolDownRecover(1));
					}
				} else if (charButtonList [holdNumber] is MediumButton) {
					//中ボタンでのキャンセル表示：早い修正
					ActionBase classSkill = ((MediumButton)charButtonList [holdNumber]).ActiveClassSkill;
					if (classSkill != null){
						cancelInfo.gameObject.SetActive (classSkill.CanAction (false));
					}else{
						cancelInfo.gameObject.SetActive (false);
					}
					soulArtsInfo.gameObject.SetActive (false);
					actCtInfo.gameObject.SetActive (false);
				} else {
					//ソウルアーツ・キャンセルの表示を無効
					soulArtsInfo.gameObject.SetActive (false);
					cancelInfo.gameObject.SetActive (false);
					actCtInfo.gameObject.SetActive (false);
				}
				//表示が切り替わったので、再生をやり直す
				if (sp != holdInfoObj.transform.localPosition) {
					soulArtsInfo.playTime = soulArtsInfo.playInTime;
					cancelInfo.playTime = cancelInfo.playInTime;
					actCtInfo.playTime = actCtInfo.playInTime;
				}
			}
			// Counts up while any button is held, even if touch is disabled.
			holdTime += Time.deltaTime;
		} else {
			holdTime = 0.0f;
		}
	}

	/// <summary>
	/// ボタンの使用状態を切り替える
	/// </summary>
	/// <param name="isEnable">ボタンを使用可能にするか.</param>
	public void SetTouchEnable(bool isEnable)
	{
		for(int i = 0 ; i < charButtonList.Count; i++)
		{
			charButtonList[i].TouchEnable = isEnable;
		}
	}

	/// <summary>
	/// マルチムービー用・押してる？
	/// </summary>
	/// <returns><c>true</c>, if hold was anyed, <c>false</c> otherwise.</returns>
	public bool IsAnyHold()
	{
		for(int i = 0 ; i < charButtonList.Count; i++)
		{
			// Hidden buttons are ignored even if their hold flag is set.
			if (charButtonList[i].CheckActive() && charButtonList [i].IsHold) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 押してるボタン
	/// </summary>
	/// <returns>The hold char button.</returns>
	public CharButtonBase GetHoldCharButton()
	{
		for(int i = 0 ; i < charButtonList.Count; i++)
		{
			if (charButtonList[i].CheckActive() && charButtonList [i].IsHold) {
				return charButtonList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// 変更を適応させる
	/// </summary>
	public void SetChar(int inIndex, CharController inCharCtrl)
	{
		// Out-of-range indexes and buttons with no character are left unchanged.
		if(inIndex >= 0 && inIndex < charButtonList.Count){
			if(charButtonList [inIndex] is CharButton){
				CharButton cb = (CharButton)charButtonList [inIndex];
				if(cb.CharCtrl != null){
					cb.SetChar(inCharCtrl);
				}
			}
			else if(charButtonList [inIndex] is ReserverButton){
				ReserverButton cb = (ReserverButton)charButtonList [inIndex];
				if(cb.CharCtrl != null){
					cb.SetChar(inCharCtrl);
				}
			}
		}
	}

	/// <summary>
	/// キャラクターの差し替え
	/// inOldChar と inNewChar の入れ替えを行う
	/// </summary>
	public void ChangeChar(CharController inNewChar, CharController inOldChar){
		// Only the first CharButton showing inOldChar is changed; it plays the reserve-in
		// animation over that card, and if inNewChar came from the reserve button, that button
		// takes inOldChar, completing the swap.
		for (int i = 0; i < charButtonList.Count; i++) {
			if(charButtonList[i] is CharButton){
				CharButton cb = (CharButton)charButtonList[i];
				if(cb.CharCtrl == inOldChar){
					cb.SetChar(inNewChar);
					reserverAnim.transform.parent.localPosition = cb.gameObject.transform.localPosition + reserverAnimOffset;
					reserverAnim.Play();
					SoundManager.Play("srb_se_info_reservoir_in");
					if(reserverButton != null && reserverButton.CharCtrl == inNewChar){
						reserverButton.SetChar(inOldChar);
					}
					break;
				}
			}
		}
	}

	public void SetActiveReserverButton(bool inSw)
	{
		if (reserverButton != null){
			reserverButton.gameObject.SetActive(inSw);
			// Showing the button also re-enables the reserve; hiding it leaves EnableReserver as
			// it was.
			if (inSw){
				reserverButton.EnableReserver = true;
			}
		}
	}
	public bool CheckEnableReserver(){
		if (reserverButton != null){
			return reserverButton.EnableReserver;
		}
		return false;
	}

	/// <summary>
	/// ActCT回復の表示
	/// </summary>
	public void PlayActionRecover(CharController inCharCtrl, int inNum){
		// The recovery popup appears under the first CharButton for this character, with text such
		// as "-2".
		for (int i = 0; i < charButtonList.Count; i++) {
			if(charButtonList[i] is CharButton && charButtonList[i].CharCtrl == inCharCtrl){
				recoverNum.text = "-" + inNum.ToString ();
				recoverInfo.transform.localPosition = charButtonList[i].transform.localPosition + recoverInfoOffset;
				recoverInfo.Play();	//ループOFF
				SoundManager.Play("srb_se_action_shortening");
				break;
			}
		}
	}
	void OnDisable()
	{
		//戦闘が変わるなど、表示が自動で戻るので戻しておく問題を対処
		holdInfoObj.SetActive (false);
	}
}
