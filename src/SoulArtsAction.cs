/*
 * Holds one runtime action of a soul-arts skill, copied from a SoulArtsParameter, and carries it
 * out in three calls. DecideTarget fills targetList from the formations, PlayEffect spawns the
 * display object placed relative to that list, and BulletShot applies damage, heal, buff, revive,
 * reuse or energy to each listed unit. targetList is the state these calls share, so DecideTarget
 * has to run first, and each call to it clears the list. GameType and Level should be set
 * beforehand, because damage scaling and the growth coefficient read them.
 */
using System.Collections.Generic;

using UnityEngine;

public class SoulArtsAction
{
	/// <summary>
	/// 対象タイプ
	/// </summary>
	public SoulArtsParameter.TARGET target;

	/// <summary>
	/// 対象が複数の場合ランダムに何体選ばれるか
	/// </summary>
	public int randomPickedNum;

	/// <summary>
	/// 攻撃タイプ
	/// </summary>
	public SoulArtsParameter.TYPE actionType;
	/// <summary>
	/// 表示オブジェクト名(エフェクトや投げ物など)
	/// </summary>
	public string dispObjectName;
	/// <summary>
	/// エフェクトの対象との配置の仕方
	/// </summary>
	public SoulArtsParameter.EFFECT_DISP effectDisp;
	/// <summary>
	/// エフェクトのオフセット値
	/// </summary>
	public float effectOffset;

	/// <summary>
	/// 性別マスク
	/// </summary>
	public CharController.SEX sexMask;
	/// <summary>
	/// 属性マスク
	/// </summary>
	public CharController.ATTRIBUTE attrMask;
	/// <summary>
	/// 配置マスク
	/// </summary>
	public CharController.POSITION positionMask;

	/// <summary>
	/// 強化時成長率
	/// </summary>
	public float growthRate;
	/// <summary>
	/// シナジータイプ
	/// </summary>
	public SynergyParameter.TYPE synergyType;

	/// <summary>
	/// 攻撃の種類
	/// </summary>
	public UnitBase.DAMAGE_TYPE damageType;
	/// <summary>
	/// スキル倍率
	/// </summary>
	public float skillRate;
	/// <summary>
	/// ダメージに応じて付与する状態異常のタイプ
	/// </summary>
	public BlowParameter.BLOW_TYPE blowType;
	/// <summary>
	/// 回復の場合の回復率
	/// </summary>
	public float healRate;
	/// <summary>
	/// ダメージを与える際に変動する追加回数
	/// </summary>
	public int addHitNum;

	/// <summary>
	/// 状態の種類
	/// </summary>
	public AbnormalStatus.TYPE buffType;
	/// <summary>
	/// 状態異常付与率
	/// </summary>
	public float successRate;
	/// <summary>
	/// 効果時間
	/// </summary>
	public float durationTime;
	/// <summary>
	/// リキャスト減少率と最大再使用率で共用
	/// </summary>
	public float effect;
	/// <summary>
	/// 回復を阻害するかどうかのマスク
	/// </summary>
	public int recoverMask;

	/// <summary>
	/// ゲームタイプ
	/// </summary>
	private GameManager.GAME_TYPE gameType;
	/// <summary>
	/// レベル
	/// </summary>
	private int level;
	/// <summary>
	/// シナジーに応じたターゲットの数
	/// </summary>
	private List<UnitBase> targetList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="inParam">ユニークアクションパラメータ</param>
	public SoulArtsAction( SoulArtsParameter inParam )
	{
		target = inParam.target;
		randomPickedNum = inParam.randomPickedNum;
		actionType = inParam.actionType;
		// An empty name in the parameter becomes null here. PlayEffect and the skill's asset
		// loader both test for null to skip spawning or loading.
		dispObjectName = null;
		if( inParam.dispObjectName != string.Empty ){
			dispObjectName = inParam.dispObjectName;
		}
		effectDisp = inParam.effectDisp;
		effectOffset = inParam.effectOffset;
		// ANDing with the all-mask constants drops any bits outside the defined flag set, so
		// CheckMask compares only known flags.
		sexMask = inParam.sexMask & CharController.SEX_MASKALL;
		attrMask = inParam.attrMask & CharController.ATTR_MASKALL;
		positionMask = inParam.positionMask & CharController.POSITION_MASKALL;
		growthRate = inParam.growthRate;
		synergyType = inParam.synergyType;
		damageType = inParam.damageType;
		skillRate = inParam.skillRate;
		blowType = inParam.blowType;
		healRate = inParam.healRate;
		addHitNum = inParam.addHitNum;
		buffType = inParam.buffType;
		successRate = inParam.successRate;
		durationTime = inParam.durationTime;
		effect = inParam.effect;
		// The complement of the constant is ANDed in, so every bit the constant sets is zeroed.
		// Only the remaining bits reach the synergy and abnormal-status parameters built in
		// BulletShot.
		recoverMask = inParam.recoverMask & (~0x01FFFE20);	// 管理上覚醒封印できないものはマスクを落とす

		// These stay at NORMAL and 0 until SoulArtsSkill.SubInitialize sets them. With level 0,
		// CalcGrowthCoefficient returns exactly 1.
		gameType = GameManager.GAME_TYPE.NORMAL;
		level = 0;
		targetList = new List<UnitBase>();
	}

	/// <summary>
	/// ゲームタイプ
	/// </summary>
	public GameManager.GAME_TYPE GameType{
		set{
			gameType = value;
		}
	}

	/// <summary>
	/// スキルレベル
	/// </summary>
	public int Level {
		// Write-only. It is read through CalcGrowthCoefficient, which scales the skill rate, buff
		// duration, revive amount and energy gain.
		set{
			level = value;
		}
	}

	/// <summary>
	/// ターゲットリストを取得する
	/// </summary>
	public List<UnitBase> TargetList {
		// Returns the live list rather than a copy. SoulArtsSkill.UpdateIngame reads it to decide
		// which characters stay undimmed.
		get{
			return targetList;
		}
	}

	/// <summary>
	/// ターゲットとして扱えるか判定する
	/// </summary>
	/// <param name="inUnit">判定するユニット</param>
	private bool CheckAvailableTarget( UnitBase inUnit )
	{
		// Revive actions accept only CharController units that are dead or marked for death and
		// not flagged DisableRevive. Every other action type requires IsAvailable instead.
		if( actionType == SoulArtsParameter.TYPE.REVIVE ){
			if( !inUnit.IsDead() && !inUnit.IsForDeath() ){
				return false;
			}
			if( !(inUnit is CharController) ){
				return false;
			}
			CharController _unit = (CharController)inUnit;
			if( _unit.DisableRevive ){
				return false;
			}
		}
		else if (!inUnit.IsAvailable())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 属性などのマスクによるチェック
	/// </summary>
	/// <param name="inUnit">対象のユニット</param>
	private bool CheckMask( UnitBase inUnit )
	{
		// Each flag must be fully inside the mask. A unit whose value is UNKNOWN/NONE passes that check
		// whatever the mask holds.
		if (inUnit.Sex != CharController.SEX.UNKNOWN	// Sexの設定がないユニットは属性の判定対象外
			&& (sexMask & inUnit.Sex) != inUnit.Sex) {
			return false;
		}
		// Example: if attrMask holds flags A|B and the unit's Attribute is C, the AND is 0, which
		// differs from C, so the unit is rejected; an Attribute of A passes.
		if (inUnit.Attribute != CharController.ATTRIBUTE.NONE	// Attributeの設定がないユニットは属性の判定対象外
			&& (attrMask & inUnit.Attribute) != inUnit.Attribute) {
			return false;
		}
		if (inUnit.Position != CharController.POSITION.NONE	// Positionの設定がないユニットは属性の判定対象外
			&& (positionMask & inUnit.Position) != inUnit.Position) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// ターゲットを決定する
	/// </summary>
	/// <param name="inMyChar">攻撃を行うキャラ</param>
	/// <param name="inBelongFormation">攻撃を行うフォーメーション</param>
	/// <param name="inTargetUnit">指定された攻撃対象</param>
	/// <param name="inRandomSeed">ランダムシード値</param>
	public void DecideTarget( CharController inMyChar, FormationController inBelongFormation, UnitBase inTargetUnit, int inRandomSeed )
	{
		targetList.Clear();
		switch( target ){
			// 敵全体
		case SoulArtsParameter.TARGET.ENEMY_ALL:
		case SoulArtsParameter.TARGET.ENEMY_ALMIGHTY:
			// The ALMIGHTY variants collect the same units as their _ALL counterparts. The
			// difference shows up only in CalcAlmightyRate, which splits power across the
			// resulting count.
			foreach( UnitBase _target in inBelongFormation.BelongTeam.EnemyTeam.CurrentFormation.UnitList ){
				// ターゲットとして扱えない
				if( !CheckAvailableTarget( _target ) ){
					continue;
				}
				// マスクによるチェック
				if( !CheckMask( _target ) ){
					continue;
				}
				targetList.Add( _target );
			}
			break;
			// 味方全体
		case SoulArtsParameter.TARGET.FRIEND_ALL:
		case SoulArtsParameter.TARGET.FRIEND_WITHOUT_SELF:
		case SoulArtsParameter.TARGET.FRIEND_ALMIGHTY:
			foreach( UnitBase _target in inBelongFormation.BelongTeam.CurrentFormation.UnitList ){
				// ターゲットとして扱えない
				if( !CheckAvailableTarget( _target ) ){
					continue;
				}
				// マスクによるチェック
				if( !CheckMask( _target ) ){
					continue;
				}
				// 自分以外の味方
				if( target == SoulArtsParameter.TARGET.FRIEND_WITHOUT_SELF
					&& _target == inMyChar ){
					continue;
				}
				targetList.Add( _target );
			}
			break;
			// 敵・味方ランダム
		case SoulArtsParameter.TARGET.ENEMY_RANDOM:
		case SoulArtsParameter.TARGET.FRIEND_RANDOM:
			// 敵か味方のユニットを取得
			List<UnitBase> _unitList = (target == SoulArtsParameter.TARGET.ENEMY_RANDOM)?
							inBelongFormation.BelongTeam.EnemyTeam.CurrentFormation.UnitList : inBelongFormation.BelongTeam.CurrentFormation.UnitList;
			// マスクによるチェック
			List<UnitBase> _tmpList = new List<UnitBase>();
			foreach( UnitBase _target in _unitList ){
				// ターゲットとして扱えない
				if( !CheckAvailableTarget( _target ) ){
					continue;
				}
				// マスクによるチェック
				if( !CheckMask( _target ) ){
					continue;
				}
				_tmpList.Add( _target );
			}
			// Seeding from inRandomSeed makes the picks reproducible for the same seed and the
			// same candidate order.
			System.Random _shuffle = new System.Random( inRandomSeed );
			// At least one pick is made even when randomPickedNum is 0 or negative. The loop stops
			// early if the candidates run out.
			int _pickCount = Mathf.Max( 1, randomPickedNum );
			do
			{
				if( _tmpList.Count <= 0 ){
					break;
				}
				// Except for revive, a picked unit stays in the pool and can be drawn again.
				// targetList can then hold duplicates, and BulletShot handles the unit once per
				// occurrence. Example: randomPickedNum 3 against 2 candidates gives 3 entries for
				// damage but at most 2 for revive, because each revive pick is removed.
				int _targetId = _shuffle.Next( _tmpList.Count );
				targetList.Add( _tmpList[_targetId] );
				if( actionType == SoulArtsParameter.TYPE.REVIVE ){	// 復活の場合は再選出できない
					_tmpList.RemoveAt( _targetId );
				}
			} while( --_pickCount > 0);
			break;
			// 自分
		case SoulArtsParameter.TARGET.SELF:
			// Added without availability or mask checks. A null caster leaves the list empty.
			if( inMyChar != null ){
				targetList.Add( inMyChar );
			}
			break;
			// 同列
		case SoulArtsParameter.TARGET.SAME_POSITION:
			// 攻撃対象から列を特定
			if( inTargetUnit != null ){
				// Scans the specified target's own team, keeping units that share that target's
				// Position. The target itself is included when it passes the checks.
				foreach( UnitBase _target in inTargetUnit.BelongTeam.CurrentFormation.UnitList ){
					// ターゲットとして扱えない
					if( !CheckAvailableTarget( _target ) ){
						continue;
					}
					// マスクによるチェック
					if( !CheckMask( _target ) ){
						continue;
					}
					// 同じ配置でなければスキップ
					if( _target.Position != inTargetUnit.Position ){
						continue;
					}
					targetList.Add( _target );
				}
			}
			break;
			// 通常攻撃
		case SoulArtsParameter.TARGET.DEFAULT:
		default:
			// DEFAULT and any unhandled value use the given unit directly, without availability or
			// mask checks.
			if( inTargetUnit != null ){
				targetList.Add( inTargetUnit );
			}
			break;
		}
	}

	/// <summary>
	/// エフェクトを再生する
	/// </summary>
	/// <param name="inMyChar">攻撃を行うキャラ</param>
	/// <param name="inBelongFormation">攻撃を行うフォーメーション</param>
	public void PlayEffect( CharController inMyChar, FormationController inBelongFormation, UnitBase inTargetUnit )
	{
		if( dispObjectName != null ){
			switch( effectDisp ){
				// 先頭から中央の位置
			case SoulArtsParameter.EFFECT_DISP.HEAD_TO_CENTER:
			{
				GameObject _dispObject = null;
				Vector3 _centerPos = Vector3.zero;
				int _targetNum = 0;
				// Averages BasePosition over the targets; for example, targets at x=0 and x=4 give
				// a center at x=2. The caster turns to face that center horizontally. The effect
				// then takes the caster's position and rotation, or the formation's when there is
				// no caster, and is pushed effectOffset along its forward axis.
				foreach( UnitBase _unit in targetList ){
					_targetNum++;
					_centerPos += _unit.BasePosition;
				}
				if( _targetNum > 0 ){
					Transform _myTransf = (inMyChar != null)? inMyChar.transform : inBelongFormation.transform;
					_centerPos /= (float)_targetNum;
					Vector3 _direct = _centerPos - _myTransf.position;
					_direct.y = 0.0f;
					_direct.Normalize();
					if( inMyChar != null ){
						inMyChar.transform.rotation = Quaternion.LookRotation( _direct );
					}
					_dispObject = EffectManager.InstantiateEffect( dispObjectName, null );
					if( _dispObject != null ){
						_dispObject.transform.position = _myTransf.position;
						_dispObject.transform.rotation = _myTransf.rotation;
						_dispObject.transform.position = _dispObject.transform.position + _dispObject.transform.forward * effectOffset;
					}
				}
			}
				break;
				// フォーメーションの向きと常に同じで中央の位置
			case SoulArtsParameter.EFFECT_DISP.CENTER_DIRECT:
			{
				GameObject _dispObject = null;
				Vector3 _centerPos = Vector3.zero;
				int _targetNum = 0;
				// For a row-targeting action whose target is a CharController, the center is that
				// target's GoalPos with x forced to 0, counted as a single sample, and targetList
				// is ignored. Otherwise the center is the average BasePosition of the targets.
				if (target == SoulArtsParameter.TARGET.SAME_POSITION && inTargetUnit != null && inTargetUnit is CharController) 
				{
					CharController _target = (CharController)inTargetUnit;
					_centerPos = _target.GoalPos;
					_centerPos.x = 0f;
					_targetNum++;
				}
				if (_targetNum <= 0) {
					foreach (UnitBase _unit in targetList) {
						_targetNum++;
						_centerPos += _unit.BasePosition;
					}
				}
				if( _targetNum > 0 ){
					_centerPos /= (float)_targetNum;
					if( inMyChar != null ){
						// Unlike HEAD_TO_CENTER, both the caster and the effect face the
						// formation's Direction rather than the targets.
						inMyChar.transform.rotation = Quaternion.LookRotation( inBelongFormation.Direction );
					}
					_dispObject = EffectManager.InstantiateEffect( dispObjectName, null );
					if( _dispObject != null ){
						_dispObject.transform.position = _centerPos;
						_dispObject.transform.rotation = Quaternion.LookRotation( inBelongFormation.Direction );
						_dispObject.transform.position = _dispObject.transform.position + _dispObject.transform.forward * effectOffset;
					}
				}
			}
				break;
				// 一人ずつのエフェクト
			case SoulArtsParameter.EFFECT_DISP.EACH:
			default:
				// Spawns one instance per list entry, at that unit's BasePosition and facing the
				// formation direction. effectOffset is not applied here, and a duplicated random
				// pick spawns one instance per occurrence.
				foreach( UnitBase _unit in targetList ){
					GameObject _dispObject = EffectManager.InstantiateEffect( dispObjectName, null );
					if( _dispObject == null ){
						continue;
					}
					_dispObject.transform.position = _unit.BasePosition;
					_dispObject.transform.rotation = Quaternion.LookRotation( inBelongFormation.Direction );
				}
				break;
			}
		}
	}

	/// <summary>
	/// 強化レベルによる倍率を計算する
	/// </summary>
	public float CalcGrowthCoefficient()
	{
		// Linear growth: growthRate 0.1 at level 3 gives 1 + 0.3 = 1.3.
		return 1f + growthRate * level;
	}


	/// <summary>
	/// スキル係数を取得する
	/// </summary>
	public float SkillRate
	{
		get{
			return skillRate * CalcGrowthCoefficient();
		}
	}

	/// <summary>
	/// 攻撃の種類に応じた攻撃力を取得する
	/// </summary>
	private float GetAttackPower( CharController inMyChar )
	{
		// With no caster the attack power is 0, so DAMAGE actions pass a zero base amount to
		// ReceiveDamage. Any damage type other than PHYSICS reads MagicAttack here, while
		// CalcAttackScale treats anything other than MAGIC as physical.
		if( inMyChar != null ){
			return (damageType == UnitBase.DAMAGE_TYPE.PHYSICS)? inMyChar.PhysicsAttack : inMyChar.MagicAttack;
		}
		return 0f;
	}

	/// <summary>
	/// 遠近の係数を適用した後の倍率を計算する
	/// </summary>
	private float CalcAttackScale( UnitBase inMyChar, UnitBase inTarget )
	{
		// Multiplies the attacker factors (multiplier, position coefficient, co-op class value,
		// PvP coefficient) with the defender factors (multiplier, position coefficient, co-op
		// class value). Raid modes then add the attacker's RaidCoef. A null side contributes 1.
		// Example: attacker 1.2 and defender 0.8 give 0.96.
		float _rate = 1f;
		// 与える側
		if( inMyChar != null ){
			float _attack = (damageType == UnitBase.DAMAGE_TYPE.MAGIC)? inMyChar.MultiplMagicAttack : inMyChar.MultiplPhysicsAttack;
			// 遠近によるスケール値
			_attack *= inMyChar.CoefAttackByPositionCount;
			// 追加の攻撃スケール値
			if( gameType == GameManager.GAME_TYPE.MULTI_COOP ){
				MediumData.ClassCoefficient _class = MediumData.GetClassCoefficient( inMyChar.MatchingClass );
				_attack *= (damageType == UnitBase.DAMAGE_TYPE.MAGIC)? _class.magicAttack : _class.physicsAttack;
			}
			_rate *= _attack;
			if( gameType == GameManager.GAME_TYPE.PVP ){
				_rate *= inMyChar.BelongFormation.PvpAttackScaleCoeff(false);
			}
		}
		
		// 受ける側
		if( inTarget != null ){
			float _defence = (damageType == UnitBase.DAMAGE_TYPE.MAGIC)? inTarget.MultiplMagicDefence : inTarget.MultiplPhysicsDefence;
			// 遠近によるスケール値
			_defence *= inTarget.CoefDefenceByPositionCount;
			if( gameType == GameManager.GAME_TYPE.MULTI_COOP ){
				MediumData.ClassCoefficient _class = MediumData.GetClassCoefficient( inTarget.MatchingClass );
				_defence *= (damageType == UnitBase.DAMAGE_TYPE.MAGIC)? _class.magicDefence : _class.physicsDefence;
			}
			_rate *= _defence;
		}

		// レイド系ゲームタイプなら攻撃補正を持たせる
		if (GameTypeExt.IsRaidType (gameType) && inMyChar != null && inMyChar is CharController) {
			_rate *= (inMyChar as CharController).RaidCoef;
		}
				
		return _rate;
	}

	/// <summary>
	/// 全体技用の係数を算出する
	/// </summary>
	private float CalcAlmightyRate()
	{
		// Only the ALMIGHTY target types split power: three targets give 1/3 each. With 0 or 1
		// target, or any other target type, the rate stays 1.
		float _almightyRate = 1.0f;
		if( target == SoulArtsParameter.TARGET.ENEMY_ALMIGHTY
			|| target == SoulArtsParameter.TARGET.FRIEND_ALMIGHTY ){
			if( targetList.Count > 1 ){
				_almightyRate /= targetList.Count;
			}
		}
		return _almightyRate;
	}

	/// <summary>
	/// シナジー数算出を算出する
	/// </summary>
	private int CalcSynergyTargetNum()
	{
		// Target types not listed here, such as SELF, DEFAULT and the random ones, report a
		// synergy count of 0.
		int _synergyTargetNum = 0;
		switch( target ){
		case SoulArtsParameter.TARGET.ENEMY_ALL:
		case SoulArtsParameter.TARGET.FRIEND_ALL:
		case SoulArtsParameter.TARGET.FRIEND_WITHOUT_SELF:
		case SoulArtsParameter.TARGET.SAME_POSITION:
		case SoulArtsParameter.TARGET.ENEMY_ALMIGHTY:
		case SoulArtsParameter.TARGET.FRIEND_ALMIGHTY:
			_synergyTargetNum = targetList.Count;
			break;
		}
		return _synergyTargetNum;
	}

	/// <summary>
	/// 回復量を計算する
	/// </summary>
	private float CalcHealPower( UnitBase inMyChar, UnitBase inTarget, float inAlmightyRate )
	{
		// Heal = (target Mhp × healRate + caster MagicAttack × SkillRate) × almighty rate, then
		// times the caster's heal multiplier and the co-op class or PvP coefficient. Example: Mhp
		// 1000, healRate 0.1, MagicAttack 200, SkillRate 1.5 and rate 1 give 100 + 300 = 400
		// before the multipliers. Without a caster, only the Mhp part applies.
		float _healPower = inTarget.Mhp * healRate * inAlmightyRate;
		if( inMyChar != null){
			_healPower += inMyChar.MagicAttack * SkillRate * inAlmightyRate;
			_healPower *= inMyChar.MultiplHealPower;
			if( gameType == GameManager.GAME_TYPE.MULTI_COOP ){
				MediumData.ClassCoefficient _class = MediumData.GetClassCoefficient( inMyChar.MatchingClass );
				_healPower *= _class.healPower;
			}
			else if( gameType == GameManager.GAME_TYPE.PVP ){
				_healPower *= inMyChar.BelongFormation.PvpAttackScaleCoeff(true);
			}
		}		
		return _healPower;
	}

	/// <summary>
	/// 弾を生成 (発射処理)
	/// </summary>
	/// <param name="inMyChar">攻撃を行うキャラ</param>
	/// <param name="inMultiDataManager">マルチデータマネージャ</param>
	/// <param name="inCostScale">消費コスト倍率</param>
	public void BulletShot( CharController inMyChar, MultiDataManager inMultiDataManager, float inCostScale )
	{
		// 全体化された場合の倍率計算
		float _almightyRate = CalcAlmightyRate();
		// シナジーの対象の数
		int _synergyTargetNum = CalcSynergyTargetNum();
		
		// The first listed target's team is kept for ADD_MANA, which runs once after the loop
		// rather than once per target. An empty list leaves it null, and no energy is granted.
		TeamController _targetTeam = null;
		foreach (UnitBase _target in targetList)
		{
			// 先頭のチームを保存しておく
			if( _targetTeam == null ){
				_targetTeam = _target.BelongTeam;
			}
			
			switch( actionType ){
				case SoulArtsParameter.TYPE.DAMAGE:
				{
					// Hits = 1 + addHitNum, so addHitNum 2 gives 3 hits, each with its own damage
					// and synergy calculation. The blow check runs at most once per list entry: on
					// the first hit for which ReceiveDamage returns true against a CharController.
					int addHitNum = 1 + this.addHitNum;
					bool blow = false;
					for( int i = 0; i < addHitNum; i++ ){
						// The base amount is attack power × SkillRate × almighty rate ×
						// inCostScale. Example: attack 500, SkillRate 2, three ALMIGHTY targets
						// and cost scale 1 give about 333 per hit. Synergy and attack scale are
						// passed to ReceiveDamage separately.
						SynergyParameter _synergy = new SynergyParameter(synergyType, recoverMask, effect);
						// ダメージ計算
						if (_target.ReceiveDamage (GetAttackPower (inMyChar) * SkillRate * _almightyRate * inCostScale, damageType, _synergy.CalcSynergyCoefficient (_target, 0, _synergyTargetNum), CalcAttackScale (inMyChar, _target), inMyChar, true) && !blow)
						{
							if (_target is CharController)
							{
								CharController _targetChar = (CharController)_target;
								// 行動失敗チェック
								_targetChar.CheckBlow (blowType);
								blow = true;
							}
						}
					}
				}
				break;
				// Based on the target's own Mhp times SkillRate, with synergy 0 and scale 1. The
				// almighty rate, cost scale and extra hits are not applied.
				case SoulArtsParameter.TYPE.DAMAGE_PER_MHP:
					// ダメージ計算
					if (_target.ReceiveDamage (_target.Mhp * SkillRate, damageType, 0, 1f, inMyChar, true))
					{
						if (_target is CharController)
						{
							CharController _targetChar = (CharController)_target;
							// 行動失敗チェック
							_targetChar.CheckBlow (blowType);
						}
					}
					break;
				case SoulArtsParameter.TYPE.HEAL:
				{
					SynergyParameter _synergy = new SynergyParameter(synergyType, recoverMask, effect);
					// 回復計算
					_target.ReceiveHeal (CalcHealPower (inMyChar, _target, _almightyRate), _synergy.CalcSynergyCoefficient (_target, 0, _synergyTargetNum) );
				}
					break;
				case SoulArtsParameter.TYPE.BUFF:
					// 状態異常の付与位置はキャラクターに限定する
					if( _target is CharController ){
						CharController _targetChar = (CharController) _target;
						AbnormalParameter _param = new AbnormalParameter(buffType);
						_param.SuccessRate = successRate;
						// Duration scales with growth, so 10 × 1.3 gives 13. For the two
						// invalidation types, the growth coefficient is also added to Effect.
						_param.DurationTime = durationTime * CalcGrowthCoefficient();
						_param.Effect = effect;
						// 無効系は全オーラ共通で1レベルずつ上がる
						if( buffType == AbnormalStatus.TYPE.PHYS_INVALID
							||	buffType == AbnormalStatus.TYPE.MAGIC_INVALID ){
							_param.Effect += CalcGrowthCoefficient();
						}
						_param.sexMask = sexMask;
						_param.attrMask = attrMask;
						_param.positionMask = positionMask;
						_param.recoverMask = recoverMask;
						BuffParameter.PAEAMETER_TYPE _type = BuffParameter.PAEAMETER_TYPE.BUFF;
						// Enemy-side target types register the status as a debuff. Friend types,
						// SELF and SAME_POSITION register it as a buff.
						if( target == SoulArtsParameter.TARGET.ENEMY_ALL
							|| target == SoulArtsParameter.TARGET.ENEMY_ALMIGHTY
							|| target == SoulArtsParameter.TARGET.ENEMY_RANDOM
							|| target == SoulArtsParameter.TARGET.DEFAULT ){
							_type = BuffParameter.PAEAMETER_TYPE.DEBUFF;
						}
						_targetChar.CheckAbnormalStatus( _param, BuffParameter.BUFF_CATEGORY.SOUL_ARTS, _type, 1f, 1f );
					}
					break;
				case SoulArtsParameter.TYPE.REVIVE:
					if( _target is CharController ){
						CharController _targetChar = (CharController)_target;
						// The revive amount is healRate × growth. With a multi-data manager, only
						// a caster whose MatchingIndexMulti equals MyIndex sends the revive order;
						// otherwise nothing is sent or applied here. Without a manager, the target
						// is revived directly.
						float _revival = healRate * CalcGrowthCoefficient();
						if( inMultiDataManager != null ){
							// 蘇生要求は一人に対して一回
							if( inMyChar != null && inMyChar.MatchingIndexMulti == inMultiDataManager.MyIndex ){
								inMultiDataManager.ReqSendUnitReviveOrder( _targetChar.UnitId, _revival );
							}
						}
						else {
							_targetChar.Revive( _revival, -1f );
						}
					}
					break;
				case SoulArtsParameter.TYPE.REUSE_SOULARTS:
					if( _target is CharController ){
						CharController _targetChar = (CharController)_target;
						_targetChar.SoulArts.IsUsed = false;
					}
					break;
			}
		}
		// EN回復
		if( actionType == SoulArtsParameter.TYPE.ADD_MANA ){
			if( _targetTeam != null ){
				// マルチの敵ENはなし
				if( _targetTeam.TeamType == TeamController.TEAM_TYPE.ENEMY ){
					if( gameType != GameManager.GAME_TYPE.PVP ){
						return;
					}
				}
				
				// マルチの単体対象設定時は所持プレイヤーのキャラを対象としているかを判定する
				else if( target == SoulArtsParameter.TARGET.SELF
						&& inMultiDataManager != null
						&& inMyChar != null
						&& inMyChar.MatchingIndexRaw != inMultiDataManager.MyIndex ){
					return;
				}
				if( _targetTeam.CurrentFormation != null ){
					int _addSp = Mathf.FloorToInt( effect * CalcGrowthCoefficient() );
					if( _addSp != 0 ){
						_targetTeam.CurrentFormation.AddActionEnergy( _addSp, -1f );
					}
				}
			}
		}
	}
}
