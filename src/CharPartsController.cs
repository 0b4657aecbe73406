/*
 * Models a breakable body part of a character. Initialize builds it from a part parameter set and
 * its owning character, and it joins that character's team and formation with its own HP, defences
 * and collision radius. Most rates, matching data and visibility are read from the owner. While
 * the formation is in battle, each update rebuilds the part's abnormal-effect state from its buff
 * list, and the countdown ticks poison, burn, weakness and auto-heal and expires timed buffs.
 * Damage is forwarded to the owner. The death callback marks the model part broken, knocks the
 * owner back, applies lost-part abilities and may fill the opposing formations' gauges.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharPartsController : UnitBase
{
	/// <summary>
	/// Part definition stored by Initialize; position, attribute, bone node, model id, effect names
	/// and auto-attack values are read from it.
	/// </summary>
	CharPartsParam param;
	/// <summary>
	/// Owning character; sex, damage rates, resistances, matching data, formation and visibility
	/// are all delegated to it.
	/// </summary>
	CharController parentCharController;

	CameraManager cameraManager;
	CharEffectController effectController;
	/// <summary>
	/// Abilities built in Initialize from the named lost-ability skill object; empty when that name
	/// is empty or "None", and applied to the owner only once this part's HP is zero.
	/// </summary>
	List<AbilitySkill> lostAbilityList;

	// 現在付与されているバフ効果
	AbnormalEffects abEffect;

	// ゲージ減少率
	float dropGaugeRate;

	// アクション中断が発生したか
	bool occurActionBreak;
	
	#region プロパティ

	public override CharController.POSITION Position {
		get { return param.position; }
	}
	
	public override CharController.SEX Sex {
		get { return parentCharController.Sex; }
	}

	public override CharController.ATTRIBUTE Attribute {
		get { return param.attribute; }
	}
	
	public override float MultiplPhysicsDefence {
		get { return abEffect.MultiplPhysicsDefence; }
	}
	
	public override float MultiplMagicDefence {
		get { return abEffect.MultiplMagicDefence; }
	}
	
	/// <summary>
	/// Ground-level position with y forced to 0; collision units are placed here, while
	/// PelvisPosition keeps the real height.
	/// </summary>
	public override Vector3 BasePosition {
		get {
			Vector3 pos = transform.position;
			pos.y = 0.0f;
			return pos;
		}
	}
	
	public override Vector3 PelvisPosition {
		get { return transform.position; }
	}
	
	public float PoisonDamageRate {
		get { return parentCharController.PoisonDamageRate; }
	}
	
	public float BurnDamageRate {
		get { return parentCharController.BurnDamageRate; }
	}
	
	public float WeaknessDamageRate {
		get { return parentCharController.WeaknessDamageRate; }
	}

	public float[] ResistRate {
		get { return parentCharController.ResistRate; }
	}

	public bool InvalidAllDebuff {
		get { return parentCharController.InvalidAllDebuff; }
	}

	public int EnableAutoAttack {
		get { return param.enableAutoAttack; }
	}
	
	public int DestroyedAutoAttack {
		get { return param.destroyedAutoAttack; }
	}

	public CharController.CHAR_TYPE ParentCharType {
		get { return parentCharController.CharType; }
	}
	
	public override int MatchingIndexRaw {
		get { return parentCharController.MatchingIndexRaw; }
	}
	
	public override int MatchingIndexMulti {
		get { return parentCharController.MatchingIndexMulti; }
	}
	
	public override MediumData.MATCHING_CLASS MatchingClass {
		get { return parentCharController.MatchingClass; }
	}
	
	public override FormationController BelongFormation {
		get { return parentCharController.BelongFormation; }
	}
	
	/// <summary>
	/// Part setting that decides whether destroying this part during the owner's action raises
	/// OccurActionBreak.
	/// </summary>
	public bool FactorActionBreak {
		get { return param.factorActionBreak; }
	}
	
	/// <summary>
	/// Set in CallbackUnitDeath and cleared by ProjectUpdate once the owner is no longer in an
	/// action, so it lasts for one action.
	/// </summary>
	public bool OccurActionBreak {
		get { return occurActionBreak; }
	}

	public override bool IsCursed {
		get { return abEffect.Check(AbnormalStatus.TYPE.CURSE); }
	}
	
	#endregion プロパティ

	
	#region 公開メソッド

	// 初期化
	public void Initialize(CharPartsParam inParam, CharController inCharController, GameManager inGameManager, CameraManager inCameraManager, float inHpCoeff) {
		param = inParam;
		parentCharController = inCharController;

		gameManager = inGameManager;
		cameraManager = inCameraManager;


		List<BattleCollisionUnit> colList = new List<BattleCollisionUnit>();

		colList.Add(new BattleCollisionUnit(inParam.collisionRadius));


		// Level is made zero-based before evaluating the HP and defence curves, and the max level
		// comes from the owner's rarity and type.
		int			lv = inCharController.UserData.level - 1;
		int			maxLv = CharBaseData.MaxLvOrigin0(inCharController.Rarelity, inCharController.CharType, 0);
		int			own_hp = inParam.hpParam.CalcValue(lv, maxLv);
		// Scaling is skipped when the coefficient is about 1, keeping the curve value exact;
		// otherwise the result is truncated, e.g. 1000 HP with 0.75 gives 750.
		if (!Mathf.Approximately(inHpCoeff, 1f)) {
			own_hp = (int)(own_hp * inHpCoeff);
		}
		
		// The base initialiser receives the computed HP and the single collision unit; both
		// defences are then set from the same level pair.
		Initialize(own_hp, false, colList, inParam.height, 0, 0f, inCharController.BelongTeam);
		
		physicsDefence.Val = inParam.physicsDefenceParam.CalcValue(lv, maxLv);
		magicDefence.Val = inParam.magicDefenceParam.CalcValue(lv, maxLv);
		
		// The effect controller is created later, in FinishLoad.
		effectController = null;
		
		// 親に設定を合わせる（SetParentで調整がはいるので）
		transform.SetParent(parentCharController.transform, false);
		
		// 味方のリストに追加
		inCharController.BelongTeam.AddUnit(this);

		inCharController.BelongFormation.AddUnit(this);

		// 失う能力設定
		lostAbilityList = new List<AbilitySkill>();
		// The skill object is created only to read its AbilityParameter components and is
		// destroyed afterwards; each component becomes one lost ability.
		if (inParam.lostAbilityName != string.Empty && inParam.lostAbilityName != "None") {
			GameObject setSkill = CharBattleUtil.GetSkill(inParam.lostAbilityName);
			AbilityParameter[] paramList = setSkill.GetComponents<AbilityParameter>();
			if (paramList.Length > 0) {
				foreach (AbilityParameter abParam in paramList) {
					lostAbilityList.Add(new AbilitySkill(abParam));
				}
			}
			Destroy(setSkill); 
		}

		buffList = new List<BuffParameter>();
		recoverBuffMask = 0;
		
		abEffect = new AbnormalEffects();
		abEffect.initParam();

		// Kept between 0 and 1 because CallbackUnitDeath uses it directly as the chance of filling
		// the gauge.
		dropGaugeRate = Mathf.Clamp01(inParam.dropGaugeRate);

		occurActionBreak = false;
	}
	
	// ロードリクエスト処理
	public override void ReqLoad(int inPriority)
	{
		// The lost effect is requested only when the part names one, matching the check in
		// CallbackUnitDeath.
		if (param.lostEffectName != string.Empty)
		{
			EffectManager.ReqLoadEffect(param.lostEffectName, inPriority);
		}
	}
	
	// ロード完了時処理
	public override void FinishLoad()
	{
		// Created only once, so repeated load completions reuse the same controller; Dest releases
		// it and sets it back to null.
		if (effectController == null)
		{
			effectController = new CharEffectController();
			effectController.Initialize(this, cameraManager);
		}
	}
	
	// 解体処理
	public override void Dest()
	{
		base.Dest();
		
		if (effectController != null)
		{
			effectController.Dest();
			effectController = null;
		}
	}

	/// <summary>
	/// Reattaches the part to the owner's bone named by the part's node, keeping its local
	/// transform; a missing bone leaves the earlier parent from Initialize.
	/// </summary>
	public void SetParent() {
		Transform parentNode = parentCharController.GetBoneTransform(param.node);
		if (parentNode != null) {
			transform.SetParent(parentNode, false);
		} else {
			Debug.LogError("キャラクター部位ノードが見つかりません(CharPartsController.cs)");
		}

		// 親にモデルIDがある場合、パーツ破壊情報を更新する
		if (IsHpZero() && param.modelId > 0) {
			parentCharController.SetPartsBreak(param.modelId, true);
		}
	}

	// 回復可能なら非死亡状態にする
	public void Revive() {
		// Forces LIVE status; if the part was DEAD and its HP is still zero, the death callback
		// runs again, repeating the break, knockback and lost-ability steps.
		UNIT_STATUS lastUnitState = unitStatus;
		unitStatus = UNIT_STATUS.LIVE;

		if (lastUnitState == UNIT_STATUS.DEAD) {
			// 再度チェックを行い、死亡状態ならコールバック
			if (IsHpZero()) {
				CallbackUnitDeath();
			}
		}
	}
	
	// 死亡時のメソッド
	protected override void UnitForDeath()
	{
	}
	
	// 完全に死亡時（死亡状態の表示などが出せない）のメソッド
	protected override void UnitDead()
	{
	}

	// 当たり判定ユニットの当たり判定位置更新
	protected override void UpdateCollisionPos()
	{
		// Every collision unit is placed at the flattened BasePosition, so the part's height does
		// not move its hit area.
		foreach (BattleCollisionUnit col in battleCollisionList) {
			col.Position = BasePosition;
		}
	}

	// プロジェクトアップデート
	public override void ProjectUpdate(float deltaTime)
	{
		// Effects are rebuilt only in battle state; outside it abEffect keeps its last value.
		if (parentCharController.BelongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			BuffCheck();
		}
		
		// キャラがアクションが入っていない場合
		if (!parentCharController.ActionSkill.IsActionNow) {
			// Cleared before the availability check, so the flag also resets for parts that are
			// already unavailable.
			occurActionBreak = false;
		}
		
		// Unavailable parts skip the base update and the effect position update.
		if (!IsAvailable()) {
			return;
		}

		BaseProjectUpdate();

		if (effectController != null) {
			effectController.ProjectUpdate(transform.position);
		}
	}

	// Countdown処理
	public override void DoCount(float deltaTime) {
		BuffCountDown(deltaTime);
	}

	// バフ追加
	public override void AddBuff(BuffParameter inBP) {
		// Unavailable parts still accept ABILITY category buffs, and debuffs are dropped when the
		// owner invalidates all debuffs.
		if (!IsAvailable() && inBP.category != BuffParameter.BUFF_CATEGORY.ABILITY) {
			return;
		}
		if (InvalidAllDebuff && inBP.type == BuffParameter.PAEAMETER_TYPE.DEBUFF) {
			return;
		}

		// Only buffs carrying an abnormal parameter are handled; any other buff is silently not
		// stored.
		if (inBP.abnormalParam is AbnormalParameter) {
			switch (inBP.abnormalParam.type) {
			case AbnormalStatus.TYPE.RECOVER:
				// Recover buffs are not stored; their mask is merged here and consumed and reset
				// by the next BuffCheck.
				recoverBuffMask |= inBP.abnormalParam.recoverMask;
				return;

			case AbnormalStatus.TYPE.WEAKNESS:
			case AbnormalStatus.TYPE.POISON:
			case AbnormalStatus.TYPE.BURN:
			case AbnormalStatus.TYPE.AUTO_HEAL:
				// バフテーブルの無い状態異常で継続時間付与の場合はマージ
				if (inBP.DurationTime > 0f) {
					foreach (BuffParameter buff in BuffList) {
						if (! (buff.abnormalParam is AbnormalParameter)) {
							continue;
						}
						if (buff.abnormalParam.type != inBP.abnormalParam.type || !Mathf.Approximately(buff.abnormalParam.ContinuousInterval, inBP.abnormalParam.ContinuousInterval)) {
							continue;
						}

						buff.DurationTime += inBP.DurationTime;
						return;
					}
				}
				inBP.Interval = 0.01f;		// クリティカル無効化したので、状態異常付与直後から効果が見えるように即時発動追加
				break;

			case AbnormalStatus.TYPE.CURSE:
			case AbnormalStatus.TYPE.PHYSDEF_RATE:
			case AbnormalStatus.TYPE.MAGICDEF_RATE:
				// 衰弱・毒・燃焼・自動回復・呪い・物理防御・魔法防御はデータを持つ
				break;

			// Every other abnormal type is ignored and not stored.
			default:
				// 判定しない
				return;
			}

			BuffList.Add(inBP);
		}
	}

	// ゲージ減少率加算
	public override void AddDropGaugeRate(float inDiff) {
		// The rate grows only if it was positive after Initialize and is capped at 1, e.g. 0.4
		// plus 0.3 gives 0.7, 0.9 plus 0.3 gives 1, and a rate of 0 never changes.
		if (dropGaugeRate > 0f) {
			dropGaugeRate = Mathf.Min(1f, dropGaugeRate + inDiff);
		}
	}

	// 指定されたエフェクトの表示設定
	public override void SetEffect( CharEffectController.EFFECT_TYPE inType, bool inVisible )
	{
		if( effectController != null )
		{
			effectController.SetEffect( inType, inVisible );
		}
	}

	// 親が表示中かどうか
	public override bool IsVisible() {
		return parentCharController.IsVisible();
	}
	
	// 全てのエフェクトを非表示にする
	public void HideAllEffects()
	{
		if (effectController != null)
		{
			effectController.SetEffect(false);
		}
	}

	// ダメージ処理（実際のダメージ量取得のため）
	public override bool ReceiveDamage(float inBasePower, float inAddPower, float inPowerCoefficient, DAMAGE_TYPE inType, float inCriticalCoefficient, float inSynergyCoefficient, float inReduceRate, float inHitRate, float inAttackScale, UnitBase inAttackedUnit, bool isSkill, ref bool bCritical)
	{
		// The HP taken before the hit decides how the damage is forwarded to the owner.
		int prevHp = Hp;
		bool damaged = base.ReceiveDamage(inBasePower, inAddPower, inPowerCoefficient, inType, inCriticalCoefficient, inSynergyCoefficient, inReduceRate, inHitRate, inAttackScale, inAttackedUnit, isSkill, ref bCritical);
		if (damaged) {
			if (prevHp <= 0) {
				// 既に死亡状態でヒット数増加せず
				parentCharController.ReceiveDamage(LastDamage, 0f, 1f, inType, 1f, 0f, 1f, 1f, 1f, inAttackedUnit, isSkill, ref bCritical);
			} else {
				// A living part only adds the damage to the owner's received-damage record.
				parentCharController.AddReceivedDamageToAction((int)LastDamage, isSkill);
			}
		}
		return damaged;
	}

	// 回復処理
	public override void ReceiveHeal(float inPower, float inSynergyCoefficient = 0.0f) {
		// Parts at zero HP and cursed parts receive no healing at all.
		if (Hp <= 0) {
			return;
		}

		// 呪いかかってたら回復しない
		if (abEffect.Check(AbnormalStatus.TYPE.CURSE)) {
			return;
		}

		base.ReceiveHeal(inPower, inSynergyCoefficient);
	}
	
	// 死亡状態になった時の親へのコールバック（Hp=0にだけで不可）
	public override void CallbackUnitDeath() {
		// 自身のモデルIDがあれば親に通知する
		if (param.modelId > 0) {
			parentCharController.SetPartsBreak(param.modelId, true);
		}

		// ロストエフェクト生成
		if (param.lostEffectName != string.Empty) {
			SetHitEffect(param.lostEffectName, true, Vector3.forward, param.effectOffsetY, 1f);
		}
		
		// 親にノックバックを設定
		BuffParameter buff = new BuffParameter();
		// A medium knockback debuff lasting that blow type's standard time is applied to the
		// owner.
		buff.category = BuffParameter.BUFF_CATEGORY.SKILL;
		buff.type = BuffParameter.PAEAMETER_TYPE.DEBUFF;
		buff.DurationTime = BlowParameter.type2Time(BlowParameter.BLOW_TYPE.MEDIUM);
		buff.blowParam = new BlowParameter(Vector3.forward, BlowParameter.BLOW_TYPE.MEDIUM);
		parentCharController.AddBlow(buff);

		// 失った場合の能力処理
		CheckAbilityForPartsLost();
		
		// 親がパーツロスト時処理を持っているかどうかを検査
		parentCharController.CheckAbilityOnAllPartsLost();

		// Only enemy-team parts roll. A rate of 1 always succeeds; otherwise a uniform draw must
		// fall below the rate, e.g. 0.25 succeeds about one time in four, and each opposing
		// formation then gets AddActionEnergy(1, 2.0f).
		if (belongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY) {
			// ゲージ増加 
			if (dropGaugeRate >= 1f || Random.Range(0f, 1f) < dropGaugeRate) {
				// 敵の陣形が持つ全てのキャラにゲージを溜める
				foreach (FormationController form in belongTeam.EnemyTeam.FormationList) {
					form.AddActionEnergy(1, 2.0f);
				}
				DispStoneEff = true;
			}
		}

		// 破壊で中断が発生するパーツなら中断する
		if (parentCharController.ActionSkill.IsActionNow && param.factorActionBreak) {
			// Raised only while the owner is acting and only for parts marked to break actions.
			occurActionBreak = true;
		}
	}

	// 状態異常のチェック
	public override void CheckAbnormalStatus(AbnormalParameter inAP, BuffParameter.BUFF_CATEGORY inCategory, BuffParameter.PAEAMETER_TYPE inBuffType, float inTimeScale = 1.0f, float inAddScale = 1f) {
		// 状態異常判定はパーツ個別で行う
		float rate = inAP.SuccessRate;
		// Resistance is indexed by the abnormal type's integer value, and types beyond the array
		// get none. E.g. success 0.8 minus resist 0.3 leaves 0.5, so the effect lands when the
		// draw is at most 0.5.
		if ((int) inAP.type < ResistRate.Length) {
			rate -= ResistRate[(int) inAP.type];
		}
		if (rate <= 0f) {
			return;
		}
		if (Random.Range(0f, 1f) > rate) {
			return;
		}
		base.CheckAbnormalStatus(inAP, inCategory, inBuffType, inTimeScale, inAddScale);
	}

	#endregion 公開メソッド

	
	#region 非公開メソッド

	// バフ効果確認
	void BuffCheck()
	{
		// A fresh effect set is built on every call and replaces abEffect, so an effect disappears
		// as soon as its buff leaves the list.
		AbnormalEffects after = new AbnormalEffects();
		after.initParam();
		
		List<AbnormalParameter> undefList = new List<AbnormalParameter>();
		
		foreach (BuffParameter buff in buffList) {
			// Every buff, including skipped ones, is marked effective; BuffCountDown ticks and
			// expires only effective buffs.
			buff.effective = true;

			if (buff.abnormalParam == null) {
				continue;
			}
			
			// 耐性、回復状態異常は別のBuffCheck処理で行うためスルー
			if (buff.abnormalParam.type == AbnormalStatus.TYPE.RESIST ||
				buff.abnormalParam.type == AbnormalStatus.TYPE.RECOVER) {
				continue;
			}
			
			// 回復マスクがあるなら時間を停止
			if ((recoverBuffMask & (1 << (int)buff.abnormalParam.type)) != 0) {
				buff.DurationTime = 0;
				continue;
			}
			
			// タイプで処理を分ける
			switch (buff.abnormalParam.type) {
			case AbnormalStatus.TYPE.CURSE:
			case AbnormalStatus.TYPE.WEAKNESS:
			case AbnormalStatus.TYPE.POISON:
			case AbnormalStatus.TYPE.BURN:
			case AbnormalStatus.TYPE.PHYSDEF_RATE:
			case AbnormalStatus.TYPE.MAGICDEF_RATE:
			case AbnormalStatus.TYPE.AUTO_HEAL:
				// Conditional buffs are deferred until all unconditional ones are gathered,
				// because their condition is tested against the collected types.
				if (buff.abnormalParam.conditionMask != 0) {
					// 条件を持つなら、発動条件の検査へ回す
					undefList.Add(buff.abnormalParam);
				} else {
					after.Update(buff.abnormalParam);
				}
				break;				
			}
		}

		foreach (AbnormalParameter ap in undefList) {
			// 自分以外が出しているバフは無効（ボスアクション中は味方から有効）
			int removedMask = ap.conditionMask & (~0x1FFFE20);
			if ((after.MaskedType & removedMask) != 0) {
				after.Update(ap);
			} else if ((ap.conditionMask & 0x1000) != 0 &&
				ap.conditionChar != null && ap.conditionChar.ActionSkill.IsBossAction() && ap.conditionChar.ActionSkill.IsActionPreparation) {
				after.Update(ap);
			}
		}

		// Abnormalに変化が発生した場合
		if (IsAvailable()) {
			List<CharBattleHUD.DispStatus> statusList = new List<CharBattleHUD.DispStatus>();
			if (after.Check(AbnormalStatus.TYPE.POISON) && !abEffect.Check(AbnormalStatus.TYPE.POISON)) {
				statusList.Add(CharBattleHUD.DispStatus.POISON);
			}
			if (after.Check(AbnormalStatus.TYPE.BURN) && !abEffect.Check(AbnormalStatus.TYPE.BURN)) {
				statusList.Add(CharBattleHUD.DispStatus.BURN);
			}
			if (after.Check(AbnormalStatus.TYPE.AUTO_HEAL) && !abEffect.Check(AbnormalStatus.TYPE.AUTO_HEAL)) {
				statusList.Add(CharBattleHUD.DispStatus.AUTO_HEAL);
			}
			if (after.Check(AbnormalStatus.TYPE.CURSE) && !abEffect.Check(AbnormalStatus.TYPE.CURSE)) {
				statusList.Add(CharBattleHUD.DispStatus.CURSE);
			}
			if (after.Check(AbnormalStatus.TYPE.WEAKNESS) && !abEffect.Check(AbnormalStatus.TYPE.WEAKNESS)) {
				statusList.Add(CharBattleHUD.DispStatus.WEAKNESS);
			}
			if (after.Check(AbnormalStatus.TYPE.PHYSDEF_RATE) && after.MultiplPhysicsDefence != abEffect.MultiplPhysicsDefence) {
				if (after.MultiplPhysicsDefence > abEffect.MultiplPhysicsDefence) {
					statusList.Add(CharBattleHUD.DispStatus.PHYSDEF_DOWN);
				} else if (after.MultiplPhysicsDefence < abEffect.MultiplPhysicsDefence) {
					statusList.Add(CharBattleHUD.DispStatus.PHYSDEF_UP);
				}
			}
			if (after.Check(AbnormalStatus.TYPE.MAGICDEF_RATE) && after.MultiplMagicDefence != abEffect.MultiplMagicDefence) {
				if (after.MultiplMagicDefence > abEffect.MultiplMagicDefence) {
					statusList.Add(CharBattleHUD.DispStatus.MAGICDEF_DOWN);
				} else if (after.MultiplMagicDefence < abEffect.MultiplMagicDefence) {
					statusList.Add(CharBattleHUD.DispStatus.MAGICDEF_UP);
				}
			}

			// Sorted by enum order so several notices raised together always appear in the same
			// sequence.
			statusList.Sort();
			foreach (CharBattleHUD.DispStatus status in statusList) {
				ReqGuiStatusDisp(status);
			}
		}
		
		abEffect = after;

		// The recover mask is consumed here, so recover buffs added after this call act on the
		// next check.
		recoverBuffMask = 0;
		
		// バフによるエフェクト表示変更
		if (IsVisible())
		{
			SetEffect(CharEffectController.EFFECT_TYPE.POISON, abEffect.Check(AbnormalStatus.TYPE.POISON));
			SetEffect(CharEffectController.EFFECT_TYPE.BURN, abEffect.Check(AbnormalStatus.TYPE.BURN));
			SetEffect(CharEffectController.EFFECT_TYPE.WEAKNESS, abEffect.Check(AbnormalStatus.TYPE.WEAKNESS));
		}
		else
		{
			// Hidden owners get all effects hidden, whatever the current abnormal state.
			HideAllEffects();
		}
	}

	// 状態異常を削除する
	public void BuffClear(bool isAll) {
		// A partial clear keeps only ABILITY category buffs, so ABILITY_WAVE buffs are removed
		// too; the index advances only past kept entries.
		if (isAll) {
			buffList.Clear();
		} else {
			int i = 0;
			while (i < buffList.Count) {
				BuffParameter checkBuff = buffList[i];
				if (checkBuff.category != BuffParameter.BUFF_CATEGORY.ABILITY) {
					buffList.RemoveAt(i);
				} else {
					++i;
				}
			}
		}
	}

	// バフ状態の更新
	private void BuffCountDown(float deltaTime) {
		float scale = 1f;
		// In PVP the damage scale comes from the opposing team's current formation coefficient.
		if (gameManager.GameType == GameManager.GAME_TYPE.PVP) {
			scale = belongTeam.EnemyTeam.CurrentFormation.PvpAttackScaleCoeff(true);
		}

		int i = 0;
		while (i < buffList.Count) {
			BuffParameter buff = buffList[i];

			if (!buff.effective) {
				++i;
				continue;
			}
			
			// Ticks happen only in battle state and only while the interval is positive.
			if (BelongFormation.FormState == FormationController.FORMATION_STATE.BATTLE && buff.Interval > 0) {
				buff.Interval -= deltaTime;
				if (buff.Interval <= 0.0f && buff.abnormalParam != null && buff.abnormalParam.ContinuousInterval > 0)
				{
					// 状態異常カウント
					AbnormalStatus.TYPE type = buff.abnormalParam.type;
					// The interval is increased rather than reset, so overshoot carries over, e.g.
					// -0.02 plus 1.0 gives 0.98.
					buff.Interval += buff.abnormalParam.ContinuousInterval;
					if (type == AbnormalStatus.TYPE.POISON) {
						// Damage is the buff's own Effect, or the owner's default rate when Effect
						// is not positive, times max HP, e.g. rate 0.05 and Mhp 2000 give 100
						// before scaling.
						ReceiveDamage((buff.abnormalParam.Effect > 0f ? buff.abnormalParam.Effect : PoisonDamageRate) * Mhp, DAMAGE_TYPE.MAGIC, scale, null, false);
					}
					else if (type == AbnormalStatus.TYPE.BURN) {
						ReceiveDamage((buff.abnormalParam.Effect > 0f ? buff.abnormalParam.Effect : BurnDamageRate) * Mhp, DAMAGE_TYPE.PHYSICS, scale, null, false);
					}
					else if (type == AbnormalStatus.TYPE.AUTO_HEAL) {
						float healPower = buff.abnormalParam.Effect * Mhp;
						if (gameManager.GameType == GameManager.GAME_TYPE.PVP) {
							// Auto-heal in PVP is scaled by this part's own formation coefficient
							// instead of the opposing one.
							healPower *= parentCharController.BelongFormation.PvpAttackScaleCoeff(true);
						}
						ReceiveHeal(healPower);
					}
					else if (type == AbnormalStatus.TYPE.WEAKNESS){
						ReceiveDamage((buff.abnormalParam.Effect > 0f ? buff.abnormalParam.Effect : WeaknessDamageRate) * Mhp, DAMAGE_TYPE.MAGIC, scale, null, false);
					}
				}
			}

			// Ability buffs never expire here and are removed only by BuffClear.
			if (buff.category == BuffParameter.BUFF_CATEGORY.ABILITY || buff.category == BuffParameter.BUFF_CATEGORY.ABILITY_WAVE) {
				++i;
				continue;
			}

			// Duration is clamped at 0, so a buff whose time runs out is removed on this same
			// pass.
			buff.DurationTime = Mathf.Max(0f, buff.DurationTime - deltaTime);

			if (buff.DurationTime <= 0)
			{
				buffList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
		
	}
	
	// 状態異常を持つか判定
	public override bool IsAbnormal(AbnormalStatus.TYPE inType) {
		bool check = false;
		// Only these four types are reported; any other type returns false even if it is active.
		switch (inType) {
		case AbnormalStatus.TYPE.CURSE:
		case AbnormalStatus.TYPE.WEAKNESS:
		case AbnormalStatus.TYPE.POISON:
		case AbnormalStatus.TYPE.BURN:
			check = abEffect.Check(inType);
			break;
		}
		return check;
	}

	// 指定した状態異常を持っているか判定
	public override bool IsAbnormal(AbnormalStatus.MaskedType inMask) {
		// The queried mask is limited to the constant's bits before testing against the current
		// effects.
		inMask &= (AbnormalStatus.MaskedType)0x12000003;

		return ((abEffect.MaskedType & (int)inMask) != 0);
	}
	
	// 失った場合のスキル処理
	void CheckAbilityForPartsLost()
	{
		// 生存中は何もしない
		if (Hp > 0) return;

		// スキル効果追加
		foreach (AbilitySkill ascAbility in lostAbilityList) {
			switch (ascAbility.type)
			{
			case AbilityParameter.TYPE.BUFF:	// バフ
				parentCharController.SetAbilityBuff(ascAbility, BuffParameter.BUFF_CATEGORY.ABILITY_WAVE);
				break;
			case AbilityParameter.TYPE.RESIST:	// 耐性
				AbnormalParameter setAbnormal = new AbnormalParameter(AbnormalStatus.TYPE.RESIST);
				setAbnormal.DurationTime = -1.0f;
				setAbnormal.Effect = ascAbility.effect;
				setAbnormal.recoverMask = ascAbility.resistMask;
				parentCharController.CheckAbnormalStatus(setAbnormal, BuffParameter.BUFF_CATEGORY.ABILITY_WAVE, BuffParameter.PAEAMETER_TYPE.BUFF);
				break;
			}
		}
	}
	
	#endregion 非公開メソッド

	#region CharControllerに移譲

	/// <summary>
	/// Attribute coefficients come entirely from the owner, so a part's own attribute is not used
	/// here.
	/// </summary>
	override public float CalcCoefAttackByAttr(CharController.ATTRIBUTE inAttr) {
		return parentCharController.CalcCoefAttackByAttr(inAttr);
	}
	override public float CalcCoefDefenceByAttr(CharController.ATTRIBUTE inAttr) {
		return parentCharController.CalcCoefDefenceByAttr(inAttr);
	}

	#endregion 
}
