/*
 * Defines a skill data component that builds a SoulArtsSkill, and that skill. The skill turns each
 * SoulArtsParameter component on the same object into a SoulArtsAction and drives the actions
 * through the SkillBase hooks. PlayMotion moves and animates the caster, arms the effect and quake
 * timers, and decides every action's targets; PlayEffect and BulletShot then run the actions in
 * list order. The other overrides push game type and level into the actions, dim non-targets, and
 * cover AI auto-use conditions, cut-ins and energy cost.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニークスキルパラメータ
/// </summary>
public class SoulArtsCode : SkillParamBase
{
	/// <summary>
	/// モーションタイプ
	/// </summary>
	public MotionManager.MOTION_TYPE motion;
	/// <summary>
	/// エフェクトが発生するまでの時間
	/// </summary>
	public float motionDelay;
	/// <summary>
	/// カメラを揺らすまでの時間
	/// </summary>
	public float quakeDelay;
	/// <summary>
	/// カメラの揺れる際のタイプ
	/// </summary>
	public CameraManager.SHAKE_TYPE quakeType;
	/// <summary>
	/// 位置のオフセット値
	/// </summary>
	public float positionOffset;

	/// <summary>
	/// コンストラクター
	/// </summary>
	public SoulArtsCode()
	{
	}

	/// <summary>
	/// 必殺技クラスの生成
	/// </summary>
	public override SkillBase CreateSkill()
	{
		return new SoulArtsSkill(this);
	}
}

/// <summary>
/// 必殺技クラス
/// </summary>
public class SoulArtsSkill : SkillBase
{
	/// <summary>
	/// モーションタイプ
	/// </summary>
	private MotionManager.MOTION_TYPE motion;
	/// <summary>
	/// エフェクトが発生するまでの時間
	/// </summary>
	private float motionDelay;
	/// <summary>
	/// カメラを揺らすまでの時間
	/// </summary>
	private float quakeDelay;
	/// <summary>
	/// カメラの揺れる際のタイプ
	/// </summary>
	private CameraManager.SHAKE_TYPE quakeType;
	/// <summary>
	/// 位置のオフセット値
	/// </summary>
	private float positionOffset;
	/// <summary>
	/// アクション情報リスト
	/// </summary>
	private List<SoulArtsAction> actionList;

	/// <summary>
	/// コンストラクター
	/// </summary>
	/// <param name="inParam">スキルパラメータ</param>
	public SoulArtsSkill(SoulArtsCode inParam)
		: base( inParam )
	{
		motion = inParam.motion;
		motionDelay = inParam.motionDelay;
		positionOffset = inParam.positionOffset;
		quakeDelay = inParam.quakeDelay;
		quakeType = inParam.quakeType;
		actionList = new List<SoulArtsAction>();
		// Action order follows the component order returned by GetComponents. The icon comes from
		// the first action only. A later non-empty type name replaces the current one unless the
		// current name contains "atack", so a physical attack name, once set, sticks.
		SoulArtsParameter[] actions = inParam.GetComponents<SoulArtsParameter>();
		if( actions.Length > 0 ){
			for( int i = 0; i < actions.Length; i++ ){
				SoulArtsParameter action = actions[i];
				actionList.Add( new SoulArtsAction( action ) );
				if( i == 0 ){
					skillIconName = action.GetSkillIconName();
				}
				string _typeName = action.GetSkillTypeName();
				if( !string.IsNullOrEmpty( _typeName ) && !skillTypeName.Contains( "atack" ) )
				{
					skillTypeName = _typeName;
				}
			}
		}
	}

	/// <summary>
	/// カメラが揺れるタイプを取得する
	/// </summary>
	protected override CameraManager.SHAKE_TYPE QuakeType {
		get{
			return quakeType;
		}
	}

	/// <summary>
	/// 初期化を行う
	/// </summary>
	protected override void SubInitialize()
	{
		// Without this, actions keep NORMAL game type and level 0 from their constructor.
		foreach( SoulArtsAction action in actionList ){
			action.GameType = gameManager.GameType;
			action.Level = level;
		}
	}

	/// <summary>
	/// アセットロードをリクエスト
	/// </summary>
	/// <param name="inPriority">ロード優先度</param>
	public override void ReqLoadAsset(int inPriority)
	{
		base.ReqLoadAsset (inPriority);

		// エフェクトオブジェクトのロード
		foreach(SoulArtsAction action in actionList){
			if( action.dispObjectName != null ){
				EffectManager.ReqLoadEffect( action.dispObjectName, inPriority );
			}
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void UpdateIngame()
	{
		base.UpdateIngame();
		// ゲーム本編
		if (ingameCount > 0f) {
			// 使用キャラ以外を暗くする
			foreach (CharController _control in charManager.CharControllerList) {
				// 存在しない場合
				if (!_control.IsAvailable ()) {
					continue;
				}
				// 使用キャラ
				if (_control == myChar) {
					continue;
				}
				// 使用必殺技の対象か
				bool _effectTarget = true;
				// A character keeps its color if it is the caster, is unavailable, or appears in
				// any action's target list. All other characters get the stage's AuthStageColor.
				foreach( SoulArtsAction action in actionList ){
					if (action.TargetList.IndexOf(_control) >= 0)
					{
						_effectTarget = false;
						break;
					}
				}
				if (_effectTarget) {
					_control.ReqCharaBaseColor (stageManager.AuthStageColor);
				}
			}
		}
	}

	/// <summary>
	/// モーションを再生する
	/// </summary>
	protected override void PlayMotion ()
	{
		// モーションを再生
		if ( myChar != null ) {
			// 位置を調整
			Vector3 _pos = myChar.transform.position;
			// Shifts the caster along world z before the motion starts; this method does not move
			// it back.
			_pos.z += positionOffset;
			myChar.transform.position = _pos;
			// モーションを再生
			myChar.SetMotion( motion, true, true );
		}
		effectCount = motionDelay;
		quakeCount = quakeDelay;

		// ターゲットを決定しておく
		foreach( SoulArtsAction action in actionList ){
			action.DecideTarget( myChar, belongFormation, targetUnit, randomSeed );
		}
	}
	
	/// <summary>
	/// エフェクトを再生する
	/// </summary>
	protected override void PlayEffect ()
	{
		foreach( SoulArtsAction action in actionList ){
			action.PlayEffect( myChar, belongFormation, targetUnit );
		}
	}
	
	/// <summary>
	/// 弾を生成する
	/// </summary>
	protected override void BulletShot()
	{
		foreach( SoulArtsAction action in actionList ){
			// A null multi-data manager puts revive on the direct local path.
			action.BulletShot( myChar, gameManager.GetMultiDataManager, costScale );
		}
	}

	/// <summary>
	/// AIにより自動で使用するかをチェック
	/// </summary>
	public override bool CheckAISkill()
	{
		// 最後のウェーブのみ
		if( !gameManager.IsLastWave ){
			// AI use is limited to the last wave and never happens in co-op. In PvP it waits for
			// the playing camera with no camera switch in progress. The start condition is checked
			// last.
			return false;
		}
		// 使用可能チェック
		if( !CanSkill(false) ){
			return false;
		}
		// 命令中
		if (IsOrdered)
		{
			return false;
		}
		// バトルムーブ中
		if( belongFormation.IsBattleMove ){
			return false;
		}
		// カメラ切り替え中
		if( gameManager.GameType == GameManager.GAME_TYPE.PVP ){
			if( cameraManager.NowCameraType != CameraManager.CAMERA_TYPE.PLAYING
			||	cameraManager.IsChangeNow ){
				return false;
			}
		}
		// コンティンユー演出中
		if( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ){
			return false;
		}
		// ムービーの命令中
		if (skillManager.IsOrderSkill ())
		{
			return false;
		}
		// 使用条件チェック
		if( !CheckStartCondition() ){
			return false;
		}
		return true;
	}

	/// <summary>
	/// 開始条件をチェックを行う
	/// </summary>
	private bool CheckStartCondition()
	{
		bool _use = false;
		switch( autoCond ){
			// パーティ全体のＨＰ割合
		case START_COND.HPRATEALL:
		{
			// Hidden units are excluded from both sums. A formation with zero total max HP gives
			// rate 0, which passes any positive threshold. Example: 300/1000 = 0.3 < 0.5 triggers
			// use.
			int _nowHp = 0;
			int _maxHp = 0;
			foreach( UnitBase _unit in belongFormation.UnitList ){
				if( _unit.IsHide() ){
					continue;
				}
				_nowHp += _unit.Hp;
				_maxHp += _unit.Mhp;
			}
			float _hpRate = (_maxHp == 0)? 0f : (float)_nowHp / (float)_maxHp;
			if( _hpRate < autoCndParam ){
				_use = true;
			}
		}
			break;
			// 自分のＨＰ割合
		case START_COND.HPRATEOWN:
			if( myChar != null && myChar.HpRate < autoCndParam ){
				_use = true;
			}
			break;
			// 死亡数
		case START_COND.DEATH:
			// The float parameter is truncated, so 2.9 requires 2 deaths.
			if( belongFormation.DeathCharNum >= (int)autoCndParam ){
				_use = true;
			}
			break;
			// 経過時間
		case START_COND.PASTTIME:
			if( gameManager.PastPlayTime > autoCndParam ){
				_use = true;
			}
			break;
			// EN数
		case START_COND.SPNUM:
		{
			// A negative parameter means a full stock: -1 with ActionMaxStock 5 requires 5.
			int _num = (int)autoCndParam;
			if( _num < 0 ){
				_num = belongFormation.ActionMaxStock;
			}
			if( belongFormation.NowActionStock >= _num ){
				_use = true;
			}
		}
			break;
			// ずっと
		case START_COND.ALWAYS:
		default:
			_use = true;
			break;
		}
		return _use;
	}

	/// <summary>
	/// カットインを開始する
	/// </summary>
	protected override void StartCutIn()
	{
		// Without a caster character, the cut-in is built from charId, charName and this skill. A
		// PvP voice also plays when a sheet name is set.
		if( myChar != null ){
			charBattleGUIManager.StartSoulArtsCutin( myChar );
		}
		else {
			charBattleGUIManager.StartSoulArtsCutin( charId, charName, this );
			if( !string.IsNullOrEmpty( belongFormation.PvpMediumSheetName ) ){
				SoundManager.PlayVoice( belongFormation.PvpMediumSheetName, PVPMEDIUM_VOICE_TYPE.SKILL01 );
			}
		}
		charBattleGUIManager.SetActiveRegularInfo( false, false );
	}

	/// <summary>
	/// カットイン再生中を取得する
	/// </summary>
	protected override bool IsPlayingCutInIntro()
	{
		return charBattleGUIManager.IsPlayingSoulArtsAnime();
	}

	/// <summary>
	/// カットインをスキップしたか
	/// </summary>
	protected override bool IsSkippedCutIn()
	{
		return charBattleGUIManager.IsSkippedSoulArtsAuth();
	}

	/// <summary>
	/// カットインを終了する
	/// </summary>
	protected override void StopCutIn()
	{
		if( myChar != null ){
			charBattleGUIManager.StopSoulArtsCutin();
		}
		charBattleGUIManager.SetActiveRegularInfo( true, false );
	}

	/// <summary>
	/// コストが足りているか
	/// </summary>
	public override bool IsEnoughCost()
	{
		// A negative cost counts as needing 1 stock here, but ConsumeCost then spends costScale
		// instead.
		int _cost = cost < 0 ? 1 : cost;
		return (_cost <= belongFormation.NowActionStock);
	}

	/// <summary>
	/// コストを消費する
	/// </summary>
	protected override void ConsumeCost()
	{
		// 敵パーティの場合はEN消費しない
		if( gameManager.GameType != GameManager.GAME_TYPE.MULTI_COOP || ( myChar != null && myChar.PlayerType == CharController.PLAYER_TYPE.PLAYER )){
			float _cost = (cost < 0)? costScale : cost;
			// ENを使用する
			belongFormation.UseActionEnergy( _cost );
		}
	}
}
