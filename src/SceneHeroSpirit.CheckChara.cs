public partial class SceneHeroSpirit : AbstractScene {
  /// <summary>
  /// Brings the scene's cached hero, miko and PVP entries in line with the user data in
  /// DataManager, then rewrites the total power labels. Entries are only ever added to mHeroList,
  /// mMikoList and mPvpList here and never removed. Rebuilding an entry's data also sets the
  /// scene's dirty flags (mSortHero, mStatHero, mChgEquip, mSortMiko, mStatMiko, mSortPvp and
  /// others), which tell the rest of the scene what to refresh.
  /// </summary>
  private void checkChara() {
    System.Collections.Generic.IList<UserCharaData> dataList = DataManager.GetUserCharadata();
    // Key 0 holds a placeholder hero with every reference null and costnum -1. It is added on the
    // first call only, because ContainsKey guards it, and adding it sets mSortHero so the list is
    // sorted again with it included.
    if (!this.mHeroList.ContainsKey(0)) {
      SceneHeroSpirit.heroInfo info = new SceneHeroSpirit.heroInfo {
        user = null,
        data = null,
        filter = 0L,
        filter2 = 0,
        obj = null,
        card = null,
        tch = null,
        mark = null,
        equip = null,
        eqpitm = null,
        eqpex = null,
        eqpacs = null,
        eqpcol = null,
        eqpcolnew = null,
        simple = null,
        splskl = null,
        splacs = null,
        splcol = null,
        cost = null,
        acsrmv = null,
        deck = 0,
        current = false,
        touch = false,
        pos = 0.0f,
        promote = null,
        extra = null,
        wakeup = 0,
        accessory = null,
        acsopn = 0,
        acscst = new System.Collections.Generic.List<int>(),
        acsstn = new System.Collections.Generic.List<int>(),
        acseqp = 0,
        col = 0,
        costnum = -1,
        tblinf = null
      };
      this.mHeroList.Add(0, info);
      this.mSortHero = true;
    }
    if (dataList != null) {
      // Check compares the stored city parameters with the current ones before the field is
      // overwritten, so this order matters. When flag1 is true, every hero below is rebuilt,
      // because CharData is built from mCity.
      bool flag1 = this.mCity.Check(DataManager.mCityParam);
      this.mCity = DataManager.mCityParam;
      MstAccessoryConfig mstAccessoryConfig = CloneMstManager.GetInstance().GetMstAccessoryConfig();
      foreach (UserCharaData userCharaData in (System.Collections.Generic.IEnumerable<UserCharaData>) dataList) {
        SceneHeroSpirit.heroInfo heroInfo = (SceneHeroSpirit.heroInfo) null;
        // A charaId seen for the first time gets a blank entry with the same defaults as the
        // placeholder. The entry's user is still null at that point, so the test below rebuilds
        // it.
        if (!this.mHeroList.TryGetValue(userCharaData.charaId, out heroInfo)) {
          heroInfo = new SceneHeroSpirit.heroInfo {
            user = null,
            data = null,
            filter = 0L,
            filter2 = 0,
            obj = null,
            card = null,
            tch = null,
            mark = null,
            equip = null,
            eqpitm = null,
            eqpex = null,
            eqpacs = null,
            eqpcol = null,
            eqpcolnew = null,
            simple = null,
            splskl = null,
            splacs = null,
            splcol = null,
            cost = null,
            acsrmv = null,
            deck = 0,
            current = false,
            touch = false,
            pos = 0.0f,
            promote = null,
            extra = null,
            wakeup = 0,
            accessory = null,
            acsopn = 0,
            acscst = new System.Collections.Generic.List<int>(),
            acsstn = new System.Collections.Generic.List<int>(),
            acseqp = 0,
            col = 0,
            costnum = -1,
            tblinf = null
          };
          this.mHeroList.Add(userCharaData.charaId, heroInfo);
        }
        // A hero is rebuilt only when the city changed or the stored UserCharaData differs from
        // the current one by !=. An unchanged entry keeps its data, filters and accessory lists
        // from an earlier call.
        if (flag1 || heroInfo.user != userCharaData) {
          heroInfo.user = userCharaData;
          CharBaseData itemModel = ItemUtil.GetItemModel(heroInfo.user.charaId) as CharBaseData;
          // When no CharBaseData model exists for the charaId, data becomes null and all filter
          // and accessory work is skipped, so filter, filter2, wakeup and the accessory lists keep
          // the values they already had.
          if ((UnityEngine.Object) itemModel == (UnityEngine.Object) null) {
            heroInfo.data = (CharData) null;
          } else {
            heroInfo.data = new CharData(itemModel, heroInfo.user, this.mCity, null, true);
            // Both masks are cleared before any bits are ORed in, so flags from an earlier build
            // of this hero can't remain. filter holds most categories, and filter2 holds the
            // attribute copies and the accessory categories.
            heroInfo.filter = 0L;
            heroInfo.filter2 = 0;
            // Each of the three attributes sets its own bit in both masks. Any other attribute
            // value leaves both masks without an attribute bit.
            if (heroInfo.data.attribute == CharController.ATTRIBUTE.RED) {
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.ten);
              heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.ten2);
            } else if (heroInfo.data.attribute == CharController.ATTRIBUTE.GREEN) {
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.chi);
              heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.chi2);
            } else if (heroInfo.data.attribute == CharController.ATTRIBUTE.BLUE) {
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.jin);
              heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.jin2);
            }
            // Sex and position each add at most one bit. A value that matches neither branch adds
            // nothing, so that hero won't match either option of that filter.
            if (heroInfo.data.sex == CharController.SEX.MAN)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.men);
            else if (heroInfo.data.sex == CharController.SEX.WOMAN)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.women);
            if (heroInfo.data.position == CharController.POSITION.FRONT)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.front);
            else if (heroInfo.data.position == CharController.POSITION.BACK)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.back);
            // The main and sub classes both OR into the same job01/job02/job03 bits. A hero whose
            // main class is ATTACKER and whose sub class is HEALER therefore carries both job01
            // and job03. A class flagged as not proper adds nothing.
            if (heroInfo.data.mainProperClass.isProper) {
              if (heroInfo.data.mainProperClass.proper == MediumData.MATCHING_CLASS.ATTACKER)
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.job01);
              else if (heroInfo.data.mainProperClass.proper == MediumData.MATCHING_CLASS.TANKER)
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.job02);
              else if (heroInfo.data.mainProperClass.proper == MediumData.MATCHING_CLASS.HEALER)
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.job03);
            }
            if (heroInfo.data.subProperClass.isProper) {
              if (heroInfo.data.subProperClass.proper == MediumData.MATCHING_CLASS.ATTACKER)
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.job01);
              else if (heroInfo.data.subProperClass.proper == MediumData.MATCHING_CLASS.TANKER)
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.job02);
              else if (heroInfo.data.subProperClass.proper == MediumData.MATCHING_CLASS.HEALER)
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.job03);
            }
            // Each of the five rarities maps to one bit. A rarity outside these five leaves the
            // hero with no rarity bit.
            if (heroInfo.data.rarelity == CharController.RARELITY.SSR)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.SSR);
            else if (heroInfo.data.rarelity == CharController.RARELITY.SR)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.SR);
            else if (heroInfo.data.rarelity == CharController.RARELITY.R)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.R);
            else if (heroInfo.data.rarelity == CharController.RARELITY.UC)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.UC);
            else if (heroInfo.data.rarelity == CharController.RARELITY.C)
              heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.C);
            // Collects skill type names from the soul arts, the action skill and the first auto
            // attack. After the ability scan they decide the atk and magic bits, so at most three
            // names are added.
            System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>();
            // GetSkill returns a GameObject for the soul arts action. Its SoulArtsParameter
            // components are read for type names and abnormal status effects, and the object is
            // destroyed afterwards.
            UnityEngine.GameObject skill1 = CharBattleUtil.GetSkill(heroInfo.data.soulArts.actionObjectName);
            SoulArtsParameter[] components1 = skill1.GetComponents<SoulArtsParameter>();
            if (components1 != null && components1.Length > 0) {
              string str1 = (string) null;
              // str1 takes each non-empty type name in turn until it holds one containing "atack",
              // and after that it is never replaced. For the names "magic_a", "atack_b",
              // "magic_c", it goes from magic_a to atack_b and stays there, so a single "atack"
              // component is enough for the atk bit.
              for (int index = 0; index < components1.Length; ++index) {
                string skillTypeName = components1[index].GetSkillTypeName();
                if (!string.IsNullOrEmpty(skillTypeName) && (string.IsNullOrEmpty(str1) || !str1.Contains("atack")))
                  str1 = skillTypeName;
                // Only BUFF components add status bits. A named abnormal type sets its plain flag.
                // RECOVER reads recoverMask into the "2" flags, and RESIST reads the same mask
                // into the "3" flags.
                if (components1[index].actionType == SoulArtsParameter.TYPE.BUFF) {
                  AbnormalStatus.TYPE buffType = components1[index].buffType;
                  int recoverMask = components1[index].recoverMask;
                  if (buffType == AbnormalStatus.TYPE.POISON)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.poison);
                  else if (buffType == AbnormalStatus.TYPE.BURN)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.fire);
                  else if (buffType == AbnormalStatus.TYPE.STUN)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stun);
                  else if (buffType == AbnormalStatus.TYPE.FREEZE)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.freeze);
                  else if (buffType == AbnormalStatus.TYPE.STONE)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stone);
                  else if (buffType == AbnormalStatus.TYPE.DARKNESS)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.dark);
                  else if (buffType == AbnormalStatus.TYPE.SEAL)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.block);
                  else if (buffType == AbnormalStatus.TYPE.CHARM)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.heart);
                  else if (buffType == AbnormalStatus.TYPE.CURSE)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.curse);
                  else if (buffType == AbnormalStatus.TYPE.TRAP)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.trap);
                  else if (buffType == AbnormalStatus.TYPE.SILENT)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.silent);
                  else if (buffType == AbnormalStatus.TYPE.WEAKNESS)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.weakness);
                  else if (buffType == AbnormalStatus.TYPE.ILLUSION)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.illusion);
                  else if (buffType == AbnormalStatus.TYPE.INSTANT_DEATH)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.instant_death);
                  else if (buffType == AbnormalStatus.TYPE.RECOVER) {
                    // recoverMask is tested bit by bit: 1, 2, 4, 8, 16, 64, 128 and 256, then 2^25
                    // through 2^30. Bit 32 and the bits from 512 to 2^24 are not tested. For
                    // example, a mask of 3 sets poison2 and fire2, and a mask of 33554432 sets
                    // only curse2.
                    if ((recoverMask & 1) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.poison2);
                    if ((recoverMask & 2) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.fire2);
                    if ((recoverMask & 4) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stun2);
                    if ((recoverMask & 8) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.freeze2);
                    if ((recoverMask & 16) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stone2);
                    if ((recoverMask & 64) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.dark2);
                    if ((recoverMask & 128) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.block2);
                    if ((recoverMask & 256) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.heart2);
                    if ((recoverMask & 33554432) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.curse2);
                    if ((recoverMask & 67108864) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.trap2);
                    if ((recoverMask & 134217728) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.silent2);
                    if ((recoverMask & 268435456) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.weakness2);
                    if ((recoverMask & 536870912) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.illusion2);
                    if ((recoverMask & 1073741824) != 0)
                      heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.instant_death2);
                  } else if (buffType == AbnormalStatus.TYPE.RESIST) {
                    SoulArtsParameter.TARGET target = components1[index].target;
                    // A RESIST effect counts only when it targets the caster or friends. The same
                    // recoverMask bit layout as in the RECOVER branch is then mapped onto the "3"
                    // flags.
                    if (target == SoulArtsParameter.TARGET.SELF || target == SoulArtsParameter.TARGET.FRIEND_ALL || target == SoulArtsParameter.TARGET.FRIEND_WITHOUT_SELF || target == SoulArtsParameter.TARGET.FRIEND_RANDOM) {
                      if ((recoverMask & 1) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.poison3);
                      if ((recoverMask & 2) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.fire3);
                      if ((recoverMask & 4) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stun3);
                      if ((recoverMask & 8) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.freeze3);
                      if ((recoverMask & 16) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stone3);
                      if ((recoverMask & 64) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.dark3);
                      if ((recoverMask & 128) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.block3);
                      if ((recoverMask & 256) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.heart3);
                      if ((recoverMask & 33554432) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.curse3);
                      if ((recoverMask & 67108864) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.trap3);
                      if ((recoverMask & 134217728) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.silent3);
                      if ((recoverMask & 268435456) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.weakness3);
                      if ((recoverMask & 536870912) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.illusion3);
                      if ((recoverMask & 1073741824) != 0)
                        heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.instant_death3);
                    }
                  }
                }
              }
              // Only the one name chosen for str1 is added, however many components the soul arts
              // object has.
              if (!string.IsNullOrEmpty(str1))
                stringList.Add(str1);
            }
            // The temporary skill object is destroyed as soon as its components have been read, so
            // each rebuild doesn't leave objects behind in the scene.
            UnityEngine.Object.Destroy((UnityEngine.Object) skill1);
            // SSR and SR heroes read the action skill's Ext object name, and the other rarities
            // read the plain name. When there is no action skill, an empty name is passed to
            // GetSkill.
            bool flag2 = heroInfo.data.rarelity == CharController.RARELITY.SSR || heroInfo.data.rarelity == CharController.RARELITY.SR;
            UnityEngine.GameObject skill2 = CharBattleUtil.GetSkill(heroInfo.data.actionSkill == null ? string.Empty : (flag2 ? heroInfo.data.actionSkill.actionObjectNameExt : heroInfo.data.actionSkill.actionObjectName));
            // setAbnormalFilter returns abnormal status bits for the action skill object, and they
            // are merged into filter. Its ActionParamBase type name, if there is one, joins the
            // name list.
            heroInfo.filter |= this.setAbnormalFilter(skill2);
            ActionParamBase component1 = skill2.GetComponent<ActionParamBase>();
            if ((UnityEngine.Object) component1 != (UnityEngine.Object) null) {
              string typeName = component1.GetSkillTypeName();
              if (!string.IsNullOrEmpty(typeName))
                stringList.Add(typeName);
            }
            UnityEngine.Object.Destroy((UnityEngine.Object) skill2);
            // Only the first entry of autoAttackList is looked at, and it always uses the Ext
            // object name whatever the rarity. An empty list passes an empty name.
            CharBaseData.ActionData actionData = heroInfo.data.autoAttackList.Count > 0 ? heroInfo.data.autoAttackList[0] : (CharBaseData.ActionData) null;
            skill2 = CharBattleUtil.GetSkill(actionData == null ? string.Empty : actionData.actionObjectNameExt);
            heroInfo.filter |= this.setAbnormalFilter(skill2);
            ActionParamBase component2 = skill2.GetComponent<ActionParamBase>();
            if ((UnityEngine.Object) component2 != (UnityEngine.Object) null) {
              string typeName = component2.GetSkillTypeName();
              if (!string.IsNullOrEmpty(typeName))
                stringList.Add(typeName);
            }
            UnityEngine.Object.Destroy((UnityEngine.Object) skill2);
            // Each ability's object is scanned for RESIST AbilityParameter components. Their
            // resistMask uses the same bit layout as the soul arts masks and sets the "3" flags
            // without any target check. The object is destroyed after each ability.
            foreach (CharBaseData.AbilityData ability in heroInfo.data.abilityList) {
              UnityEngine.GameObject skill3 = CharBattleUtil.GetSkill(ability.actionObjectName);
              AbilityParameter[] components2 = skill3.GetComponents<AbilityParameter>();
              for (int index = 0; index < components2.Length; ++index) {
                if (components2[index].type == AbilityParameter.TYPE.RESIST) {
                  int resistMask = components2[index].resistMask;
                  if ((resistMask & 1) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.poison3);
                  if ((resistMask & 2) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.fire3);
                  if ((resistMask & 4) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stun3);
                  if ((resistMask & 8) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.freeze3);
                  if ((resistMask & 16) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.stone3);
                  if ((resistMask & 64) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.dark3);
                  if ((resistMask & 128) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.block3);
                  if ((resistMask & 256) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.heart3);
                  if ((resistMask & 33554432) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.curse3);
                  if ((resistMask & 67108864) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.trap3);
                  if ((resistMask & 134217728) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.silent3);
                  if ((resistMask & 268435456) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.weakness3);
                  if ((resistMask & 536870912) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.illusion3);
                  if ((resistMask & 1073741824) != 0)
                    heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.instant_death3);
                }
              }
              UnityEngine.Object.Destroy((UnityEngine.Object) skill3);
            }
            // Each collected name can set one bit, and "atack" is tested before "magic". One name
            // containing "atack" and another containing "magic" give the hero both atk and magic.
            foreach (string str in stringList) {
              if (str.Contains("atack"))
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.atk);
              else if (str.Contains("magic"))
                heroInfo.filter |= this.filterMask(SceneHeroSpirit.FILTER.magic);
            }
            // A level below maxLevel sets not, and anything else sets max. Likewise an isAllExtra
            // of 0 sets not2, and any other value sets max2.
            heroInfo.filter |= heroInfo.data.userData.level < heroInfo.data.maxLevel ? this.filterMask(SceneHeroSpirit.FILTER.not) : this.filterMask(SceneHeroSpirit.FILTER.max);
            heroInfo.filter |= heroInfo.data.userData.isAllExtra == 0 ? this.filterMask(SceneHeroSpirit.FILTER.not2) : this.filterMask(SceneHeroSpirit.FILTER.max2);
            // wakeup is a sort key in three ranges. With promoteNum below 4 it is promoteNum*10
            // plus the number of true promoteItem entries, so promoteNum 2 with 3 items gives 23.
            // Otherwise, when extras aren't complete, it is 100000 plus the five extra params, so
            // a sum of 7 gives 100007. With every extra done it is 200000.
            if (heroInfo.data.userData.promoteNum < 4) {
              heroInfo.wakeup = heroInfo.data.userData.promoteNum * 10;
              for (int index = 0; index < heroInfo.data.userData.promoteItem.Length; ++index) {
                if (heroInfo.data.userData.promoteItem[index])
                  ++heroInfo.wakeup;
              }
            } else if (heroInfo.data.userData.isAllExtra == 0) {
              heroInfo.wakeup = 100000 + heroInfo.data.userData.extraHpParam + heroInfo.data.userData.extraPAtkParam + heroInfo.data.userData.extraMAtkParam + heroInfo.data.userData.extraPDefParam + heroInfo.data.userData.extraMDefParam;
            } else
              heroInfo.wakeup = 200000;
            // Accessory counters and lists start again on every rebuild. New lists are created
            // instead of cleared, so a list handed out earlier keeps its old contents.
            heroInfo.acsopn = heroInfo.acseqp = 0;
            heroInfo.acscst = new System.Collections.Generic.List<int>();
            heroInfo.acsstn = new System.Collections.Generic.List<int>();
            // Walks each accessory slot. A sealed slot appends -1 to both lists and doesn't count
            // as open. An open slot raises acsopn and, if something is equipped there, adds that
            // item's starRare to acseqp.
            for (int index = 0; index < heroInfo.data.EquipAccessoryCategory.Length; ++index) {
              int num1 = -1;
              int num2 = -1;
              if (!heroInfo.data.userData.isAccessoryEquipSeal[index]) {
                ++heroInfo.acsopn;
                ItemAccessory itemModel1 = ItemUtil.GetItemModel(heroInfo.data.userData.equipAccessory[index]) as ItemAccessory;
                if (itemModel1 != null) {
                  heroInfo.acseqp += itemModel1.starRare;
                  // num1 is the recovery item count from GetRecoveryItemNum with false. The call
                  // with true is made only when num1 is above 0, and num2 is 0 otherwise. An empty
                  // open slot keeps -1 for both.
                  num1 = mstAccessoryConfig.GetRecoveryItemNum(itemModel1, false);
                  num2 = num1 > 0 ? mstAccessoryConfig.GetRecoveryItemNum(itemModel1, true) : 0;
                }
                // An open slot sets the filter2 bit for its category. A category outside the six
                // cases hits continue, which skips the two Add calls, so that slot gets no entry
                // in acscst or acsstn. When that happens, list positions no longer line up with
                // slot indexes.
                switch (heroInfo.data.EquipAccessoryCategory[index]) {
                  case ItemAccessory.Category.JEWEL:
                    heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.jewel);
                    break;
                  case ItemAccessory.Category.NECKLACE:
                    heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.necklace);
                    break;
                  case ItemAccessory.Category.RING:
                    heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.ring);
                    break;
                  case ItemAccessory.Category.AMULET:
                    heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.amulet);
                    break;
                  case ItemAccessory.Category.ARTIFACT:
                    heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.artifact);
                    break;
                  case ItemAccessory.Category.LEGACY:
                    heroInfo.filter2 |= this.filterMask2(SceneHeroSpirit.FILTER2.legacy);
                    break;
                  default:
                    continue;
                }
              }
              heroInfo.acscst.Add(num1);
              heroInfo.acsstn.Add(num2);
            }
            // Member slot objects are named with a number. A slot whose name parses to this hero's
            // charaId is renamed "0000", which parses as 0, so it no longer matches this hero.
            // int.Parse throws if a slot name isn't numeric.
            foreach (SceneHeroSpirit.memberInfo memberInfo in this.mMemberInfo) {
              if ((UnityEngine.Object) memberInfo.obj != (UnityEngine.Object) null && int.Parse(memberInfo.obj.name) == heroInfo.data.userData.charaId)
                memberInfo.obj.name = "0000";
            }
            // The sort, stat and equipment dirty flags are set for every rebuilt hero, not only
            // when a value actually changed. Reaching promoteNum 4 also sets mPeep.
            this.mSortHero = true;
            this.mStatHero = true;
            this.mChgEquip = true;
            if (heroInfo.data.userData.promoteNum >= 4)
              this.mPeep = true;
            // col ends up as the largest colorType listed for this charaId. It stays 0 when there
            // is no list or every colorType is 0 or below.
            System.Collections.Generic.List<MstCharaColor> mstCharaColor = CloneMstManager.GetInstance().GetMstCharaColor(heroInfo.data.userData.charaId);
            heroInfo.col = 0;
            if (mstCharaColor != null) {
              foreach (MstCharaColor mstCharaColor1 in mstCharaColor) {
                if (heroInfo.col < mstCharaColor1.colorType)
                  heroInfo.col = mstCharaColor1.colorType;
              }
            }
          }
        }
      }
    }
    System.Collections.Generic.IList<UserMediumData> userMediumdata = DataManager.GetUserMediumdata();
    // Key 0 holds a placeholder miko with null references. It is added on the first call only and
    // sets mSortMiko.
    if (!this.mMikoList.ContainsKey(0)) {
      SceneHeroSpirit.mikoInfo mikoInfo = new SceneHeroSpirit.mikoInfo {
        user = null,
        data = null,
        obj = null,
        card = null,
        tch = null,
        mark = null,
        current = false,
        touch = false,
        pos = 0.0f
      };
      this.mMikoList.Add(0, mikoInfo);
      this.mSortMiko = true;
    }
    if (userMediumdata != null) {
      foreach (UserMediumData userMediumData in (System.Collections.Generic.IEnumerable<UserMediumData>) userMediumdata) {
        SceneHeroSpirit.mikoInfo mikoInfo = (SceneHeroSpirit.mikoInfo) null;
        // A new miko sets both mSortMiko and mStatMiko. For an existing entry, a changed user only
        // swaps user and data and sets no flag.
        if (!this.mMikoList.TryGetValue(userMediumData.charaId, out mikoInfo)) {
          mikoInfo = new SceneHeroSpirit.mikoInfo {
            user = null,
            data = null,
            obj = null,
            card = null,
            tch = null,
            mark = null,
            current = false,
            touch = false,
            pos = 0.0f
          };
          this.mMikoList.Add(userMediumData.charaId, mikoInfo);
          this.mSortMiko = true;
          this.mStatMiko = true;
        }
        if (mikoInfo.user != userMediumData) {
          mikoInfo.user = userMediumData;
          // When the model found for the charaId isn't a MediumData, the as cast leaves data null.
          mikoInfo.data = ItemUtil.GetItemModel(userMediumData.charaId) as MediumData;
        }
      }
    }
    // longList records every dbid in the current PVP data, and the pruning loop below checks
    // entries against it.
    System.Collections.Generic.List<UserPvpMediumData> allDataList = DataManager.GetPvpMediumManager().GetAllDataList();
    System.Collections.Generic.List<long> longList = new System.Collections.Generic.List<long>();
    // Key 0L holds a placeholder PVP entry parented to mCardStock. Its user stays null, so the
    // pruning loop always skips it.
    if (!this.mPvpList.ContainsKey(0L)) {
      SceneHeroSpirit.pvpInfo pvpInfo = new SceneHeroSpirit.pvpInfo {
        user = null,
        data = null,
        obj = null,
        card = null,
        mrk = null,
        crnt = null,
        sel = null,
        selcol = null,
        disable = 0,
        parent = this.mCardStock,
        filter = 0,
        art = 0,
        own = 0
      };
      this.mPvpList.Add(0L, pvpInfo);
      this.mSortPvp = true;
    }
    if (allDataList != null) {
      foreach (UserPvpMediumData userPvpMediumData in allDataList) {
        longList.Add(userPvpMediumData.dbid);
        SceneHeroSpirit.pvpInfo pvpInfo = (SceneHeroSpirit.pvpInfo) null;
        // PVP entries are keyed by dbid, not by charaId, so two copies of the same medium get two
        // separate entries.
        if (!this.mPvpList.TryGetValue(userPvpMediumData.dbid, out pvpInfo)) {
          pvpInfo = new SceneHeroSpirit.pvpInfo {
            user = null,
            data = null,
            obj = null,
            card = null,
            mrk = null,
            crnt = null,
            sel = null,
            selcol = null,
            disable = 0,
            parent = this.mCardStock,
            filter = 0,
            art = 0,
            own = 0
          };
          this.mPvpList.Add(userPvpMediumData.dbid, pvpInfo);
        }
        // A changed user resets filter, art and own to 0 and rebuilds them, then sets mSortPvp.
        // When GetPvpMediumData returns null, all three stay 0.
        if (pvpInfo.user != userPvpMediumData) {
          pvpInfo.user = userPvpMediumData;
          pvpInfo.data = userPvpMediumData.GetPvpMediumData();
          pvpInfo.filter = 0;
          pvpInfo.art = 0;
          pvpInfo.own = 0;
          if ((UnityEngine.Object) pvpInfo.data != (UnityEngine.Object) null) {
            if (pvpInfo.data.rarelity == CharController.RARELITY.SSR)
              pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.SSR);
            else if (pvpInfo.data.rarelity == CharController.RARELITY.SR)
              pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.SR);
            else if (pvpInfo.data.rarelity == CharController.RARELITY.R)
              pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.R);
            else if (pvpInfo.data.rarelity == CharController.RARELITY.UC)
              pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.UC);
            else if (pvpInfo.data.rarelity == CharController.RARELITY.C)
              pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.C);
            // Entries with almighty soul arts get only their rarity bit. The filterId, cryptId and
            // ability counts are skipped, so art and own stay 0 for them.
            if (!pvpInfo.data.IsAlmightySoulArts()) {
              // filterId values 2000 through 2008 each map to their own flag. Any other filterId
              // falls into etc, so every non-almighty entry carries exactly one of these flags.
              if (pvpInfo.data.filterId == 2000)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.ruche);
              else if (pvpInfo.data.filterId == 2001)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.midhia);
              else if (pvpInfo.data.filterId == 2002)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.ranasha);
              else if (pvpInfo.data.filterId == 2003)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.merumeru);
              else if (pvpInfo.data.filterId == 2004)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.sakuya);
              else if (pvpInfo.data.filterId == 2005)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.aina);
              else if (pvpInfo.data.filterId == 2006)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.sierunoeru);
              else if (pvpInfo.data.filterId == 2007)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.neve);
              else if (pvpInfo.data.filterId == 2008)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.rororia);
              else
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.etc);
              // cryptId values 1 through 5 map to beast_1 through beast_5. Every other value,
              // including 0 and negatives, maps to beast_6.
              if (pvpInfo.user.cryptId == 1)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.beast_1);
              else if (pvpInfo.user.cryptId == 2)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.beast_2);
              else if (pvpInfo.user.cryptId == 3)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.beast_3);
              else if (pvpInfo.user.cryptId == 4)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.beast_4);
              else if (pvpInfo.user.cryptId == 5)
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.beast_5);
              else
                pvpInfo.filter |= this.filterMaskPvp(SceneHeroSpirit.FILTER_PVP.beast_6);
              // art is the equipNum for this rarity, and own counts the slots among the first art
              // slots that hold an ability id above 0. A missing list or a short list counts as
              // empty slots, so equipNum 3 with abilityList ids {5, 0} gives art 3 and own 1.
              MstPvpMediumRarity pvpMediumRarity = DataManager.GetPvpMediumManager().GetPvpMediumRarity(pvpInfo.data.rarelity);
              if (pvpMediumRarity != null) {
                pvpInfo.art = pvpMediumRarity.equipNum;
                for (int index = 0; index < pvpInfo.art; ++index) {
                  UserPvpMediumData.AbilityData abilityData = pvpInfo.user.abilityList != null && pvpInfo.user.abilityList.Length > index ? pvpInfo.user.abilityList[index] : new UserPvpMediumData.AbilityData();
                  if (abilityData.id > 0)
                    ++pvpInfo.own;
                }
              }
            }
          }
          this.mSortPvp = true;
        }
      }
    }
    // Entries whose user or data is null are skipped, and that includes the placeholder. A locked
    // entry that still exists is removed from both material selections. An entry whose dbid is
    // gone is cleared out of every selection and slot.
    foreach (SceneHeroSpirit.pvpInfo pvpInfo in this.mPvpList.Values) {
      if (pvpInfo.user != null && !((UnityEngine.Object) pvpInfo.data == (UnityEngine.Object) null)) {
        if (longList.Contains(pvpInfo.user.dbid)) {
          if (pvpInfo.user.lockFlag) {
            // Removing a locked entry from mPvpMatNo also sets mPvpTakeSlotR back to 0. Removing
            // it from mPvpMatTmp only marks the list for sorting.
            if (this.mPvpMatNo.Contains(pvpInfo.user.dbid)) {
              this.mPvpMatNo.Remove(pvpInfo.user.dbid);
              this.mSortPvp = true;
              this.mPvpTakeSlotR = 0;
            }
            if (this.mPvpMatTmp.Contains(pvpInfo.user.dbid)) {
              this.mPvpMatTmp.Remove(pvpInfo.user.dbid);
              this.mSortPvp = true;
            }
          }
        } else {
          // When the dbid that disappeared was the base selection, its level-up and left take
          // slots are reset together with it.
          if ((long) this.mPvpBaseNo == pvpInfo.user.dbid) {
            this.mPvpBaseNo = 0L;
            this.mPvpLvupSlot = 0;
            this.mPvpTakeSlotL = 0;
          }
          if ((long) this.mPvpBaseTmp == pvpInfo.user.dbid)
            this.mPvpBaseTmp = 0L;
          if (this.mPvpMatNo.Contains(pvpInfo.user.dbid))
            this.mPvpMatNo.Remove(pvpInfo.user.dbid);
          if (this.mPvpMatTmp.Contains(pvpInfo.user.dbid))
            this.mPvpMatTmp.Remove(pvpInfo.user.dbid);
          if (this.mPvpSort.Contains(pvpInfo.user.dbid))
            this.mPvpSort.Remove(pvpInfo.user.dbid);
          if ((long) this.mChgPvp == pvpInfo.user.dbid)
            this.mChgPvp = 0L;
          // The entry stays in mPvpList with a null user and null data, so later calls skip it.
          // The card's info is also cleared so it doesn't keep pointing at the removed data.
          pvpInfo.user = (UserPvpMediumData) null;
          pvpInfo.data = (PvpMediumData) null;
          if ((UnityEngine.Object) pvpInfo.card != (UnityEngine.Object) null)
            pvpInfo.card.info = (UserPvpMediumData) null;
          this.mSortPvp = true;
        }
      }
    }
    // The total power is formatted with group separators and split into three labels from the
    // right. With a comma separator, 12345678 becomes "12,345,678", giving "678", then "345,",
    // then "12,". The separator characters count toward each chunk's length.
    string s1 = DataManager.GetTotalHeroPower().ToString("#,0");
    // A string shorter than 4 characters goes entirely into mAllPower1, and the other two labels
    // become empty. For example, 999 gives "999", "" and "".
    if (s1.Length < 4) {
      this.mAllPower1.text = s1;
      s1 = string.Empty;
    } else {
      this.mAllPower1.text = s1.Substring(s1.Length - 3);
      s1 = s1.Substring(0, s1.Length - 3);
    }
    // The next part takes the last 4 characters of what remains. For 1000, "1,000" leaves "1,",
    // which is shorter than 5, so mAllPower2 shows "1," and mAllPower3 is empty.
    if (s1.Length < 5) {
      this.mAllPower2.text = s1;
      s1 = string.Empty;
    } else {
      this.mAllPower2.text = s1.Substring(s1.Length - 4);
      s1 = s1.Substring(0, s1.Length - 4);
    }
    this.mAllPower3.text = s1;
  }
}
