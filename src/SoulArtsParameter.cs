using UnityEngine;

/// <summary>
/// 必殺技パラメータ
/// </summary>
public class SoulArtsParameter : ProjectBehaviour
{
	/// <summary>
	/// 対象タイプ
	/// </summary>
	public enum TARGET
	{
		/// <summary>
		/// Enum values may be stored in serialized data, so add new entries only at the end.
		/// </summary>
		ENEMY_ALL,	// 敵全体
		FRIEND_ALL,	// 味方全体
		SELF,	// 自分のみ
		FRIEND_WITHOUT_SELF,	// 自分以外の味方
		ENEMY_RANDOM,	// 敵ランダム
		FRIEND_RANDOM,	// 味方ランダム
		DEFAULT,	// 通常攻撃時の敵
		SAME_POSITION,	// 該当列
		/// <summary>
		/// ALMIGHTY hits the whole side like ENEMY_ALL, but the damage or heal is divided by the
		/// number of targets.
		/// </summary>
		ENEMY_ALMIGHTY,// 全体化された敵単体
		FRIEND_ALMIGHTY,// 全体化された味方単体
	}

	/// <summary>
	/// 一人ずつのエフェクトや中央で表示するエフェクトなど
	/// </summary>
	public enum EFFECT_DISP
	{
		EACH,				// 一人ずつ
		HEAD_TO_CENTER,		// 先頭から中央
		CENTER_DIRECT,		// 中央配置
	}

	/// <summary>
	/// 攻撃タイプ
	/// </summary>
	public enum TYPE{
		DAMAGE,	// ダメージ
		HEAL,	// 回復
		BUFF,	// バフ
		DAMAGE_PER_MHP,	// 最大HPに応じたダメージ
		REVIVE,	// 味方の復活
		/// <summary>
		/// REUSE_SOULARTS clears the targets' used flag. ADD_MANA ignores the target list except to
		/// find the first target's team.
		/// </summary>
		REUSE_SOULARTS,	// 必殺技の再使用可能化
		ADD_MANA,	// EN回復
	}

	[Header ("COMMON")]
	/// <summary>
	/// ターゲットタイプ
	/// </summary>
	public TARGET target;
	/// <summary>
	/// 対象が複数の場合ランダムに何体選ばれるか
	/// </summary>
	public int randomPickedNum = 1;
	/// <summary>
	/// 攻撃タイプ
	/// </summary>
	public TYPE actionType;
	/// <summary>
	/// 表示オブジェクト名(エフェクトや投げ物など)
	/// </summary>
	public string dispObjectName = string.Empty;
	/// <summary>
	/// エフェクトの対象との配置の仕方
	/// </summary>
	public EFFECT_DISP effectDisp;
	/// <summary>
	/// エフェクトのオフセット値
	/// </summary>
	public float effectOffset;
	/// <summary>
	/// 性別マスク
	/// </summary>
	public CharController.SEX sexMask = CharController.SEX_MASKALL;
	/// <summary>
	/// 属性マスク
	/// </summary>
	public CharController.ATTRIBUTE attrMask = CharController.ATTR_MASKALL;
	/// <summary>
	/// 配置マスク
	/// </summary>
	public CharController.POSITION positionMask = CharController.POSITION_MASKALL;
	/// <summary>
	/// 強化時成長率
	/// </summary>
	public float growthRate;
	/// <summary>
	/// シナジータイプ
	/// </summary>
	public SynergyParameter.TYPE synergyType;

	[Header ("DAMAGE/HEAL")]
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

	[Header ("BUFF")]
	/// <summary>
	/// 状態の種類
	/// </summary>
	public AbnormalStatus.TYPE buffType = AbnormalStatus.TYPE.STUN;
	/// <summary>
	/// 状態異常付与率
	/// </summary>
	public float successRate = 1.0f;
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
	/// コンストラクター
	/// </summary>
	public SoulArtsParameter()
	{
	}
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// スキルアイコン名を取得する
	/// </summary>
	public string GetSkillIconName()
	{
		// Target checks come before action-type checks, so any enemy-side target gets an attack
		// icon, even for buff or heal types.
		if( target == TARGET.DEFAULT ){
			return "skillicon_atk_one";
		}
		if( target == TARGET.ENEMY_RANDOM ){
			return "skillicon_atk_random";
		}
		if( target == TARGET.SAME_POSITION ){
			return "skillicon_atk_horizontal";
		}
		if( target == TARGET.ENEMY_ALL
			|| target == TARGET.ENEMY_ALMIGHTY ){
			return "skillicon_atk_all";
		}
		// AUTO_HEAL buffs count as heals for the icon.
		if( actionType == TYPE.HEAL
			|| actionType == TYPE.REVIVE
			|| (actionType == TYPE.BUFF && buffType == AbnormalStatus.TYPE.AUTO_HEAL )){
			return "skillicon_heal";
		}
		if( actionType == TYPE.BUFF ){
			if( target == TARGET.FRIEND_ALL
				|| target == TARGET.FRIEND_ALMIGHTY
				|| target == TARGET.FRIEND_RANDOM
				|| target == TARGET.FRIEND_WITHOUT_SELF
				|| target == TARGET.SELF ){
				return "skillicon_support";
			}
		}
		return "skillicon_sp";
	}
	/// <summary>
	/// スキル種別名を取得する
	/// </summary>
	public string GetSkillTypeName()
	{
		if( actionType == TYPE.DAMAGE
			|| actionType == TYPE.DAMAGE_PER_MHP )
		{
			// Any damage type other than PHYSICS reports as magic. The "atack" spelling must match
			// the check in SoulArtsSkill.
			return damageType == UnitBase.DAMAGE_TYPE.PHYSICS ? "skilltype_atack" : "skilltype_magic";
		}
		return string.Empty;
	}
}
