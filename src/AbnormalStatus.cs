/*
 * Serializable component that stores the editor-set values for one status abnormality, which
 * AbnormalParameter copies into a runtime instance. TYPE values 0 to 31 double as bit indices into
 * 32-bit masks. RECOVER (255) and RESIST (256) lie outside that range, and AbnormalEffects.Update
 * returns without touching any value for them.
 */
using UnityEngine;

[System.Serializable]
public class AbnormalStatus : ProjectBehaviour {

	// ***********************************************
	// 列挙型
	// ***********************************************
	public enum TYPE {
		POISON = 0,
		BURN,
		STUN,
		FREEZE,
		STONE,
		INTERVAL,
		DARKNESS,
		SEAL,
		CHARM,

		PHYSATK_RATE,
		MAGICATK_RATE,
		PHYSDEF_RATE,
		MAGICDEF_RATE,
		PHYS_INVALID,
		MAGIC_INVALID,

		AVOID_RATE,
		COOLDOWN_SPD,
		CRITICAL_RATE,
		AUTO_HEAL,
		NOT_TARGETED,
		CRITICAL_FORCE,
		HEALPOWER_RATE,
		WEIGHT,
		INVINCIBLE,
		ESCAPE_DEATH,
		CURSE		= 25,
		TRAP		= 26,
		SILENT		= 27,
		WEAKNESS	= 28,
		ILLUSION	= 29,
		INSTANT_DEATH	= 30,
		RESERVED3	= 31,

		RECOVER = 0xFF,
		RESIST,
	};

	/// <summary>
	/// Number of bit positions available to TYPE values 0–31; SynergyParameter loops this many
	/// times over a mask.
	/// </summary>
	public const int TYPE_MAX = 32;

	public enum ApplyRange {
		ALL = 0,
		SAME_PLAYER,
		EXCEPT_PLAYER,
	}

	/// <summary>
	/// Bit n matches TYPE value n, but only some types have an entry here: INTERVAL (bit 5) and the
	/// values 9–24 are absent, so MASKEDTYPE_ALL leaves those bits clear.
	/// </summary>
	public enum MaskedType{
		POISON = 0x1 << 0,
		BURN = 0x1 << 1,
		STUN = 0x1 << 2,
		FREEZE = 0x1 << 3,
		STONE = 0x1 << 4,
		DARKNESS = 0x1 << 6,
		SEAL = 0x1 << 7,
		CHARM = 0x1 << 8,

		CURSE			= 0x1 << 25,
		TRAP			= 0x1 << 26,
		SILENT			= 0x1 << 27,
		WEAKNESS		= 0x1 << 28,
		ILLUSION		= 0x1 << 29,
		INSTANT_DEATH	= 0x1 << 30,
		RESERVED3		= 0x1 << 31,
	};

	// すべてのステータス異常を解除する
	public const int MASKEDTYPE_ALL = (int)
		( MaskedType.POISON
 		| MaskedType.BURN
 		| MaskedType.STUN
 		| MaskedType.FREEZE
 		| MaskedType.STONE
 		| MaskedType.DARKNESS
 		| MaskedType.SEAL
 		| MaskedType.CHARM
 		| MaskedType.CURSE
 		| MaskedType.TRAP
 		| MaskedType.SILENT
 		| MaskedType.WEAKNESS
 		| MaskedType.ILLUSION
 		| MaskedType.INSTANT_DEATH
 		| MaskedType.RESERVED3
 		)
		;

	// ***********************************************
	// メンバ変数
	// ***********************************************
	public TYPE 			type;
	public float			durationTime;
	public float			effect;
	public float			successRate = 1.0f;
	public int				recoverMask;
	public CharController.SEX	sexMask = CharController.SEX_MASKALL;
	public CharController.ATTRIBUTE attrMask = CharController.ATTR_MASKALL;
	public CharController.POSITION positionMask = CharController.POSITION_MASKALL;
	public	ApplyRange multiApplyRange;

	// ***********************************************
	// メンバ関数
	// ***********************************************
	public AbnormalStatus() {
	}

	// 初期化しない
	public override void Initialize() {
	}
};
