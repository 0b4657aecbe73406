/*
 * Guild ranking list that reuses a small pool of row objects. SetData creates real rows for the
 * first LOAD_NUM entries and pads objs with nulls, so objs has one slot per ranked guild. When
 * CurrentIndex changes, Update takes rows from slots outside the window around CurrentIndex and
 * moves them into the empty slots inside it, repositioning and refilling each through
 * SetRankingData. Scroll buttons set a speed that decays every frame, and a touch cancels it.
 */
using System.Collections.Generic;

/// <summary>
/// ギルドランキング ギルドリスト用 スクロールビュー
/// </summary>
public class GuildRankingGuild : FitsScrollView
{
  /// <summary>
  /// The pool window: 2 rows behind the current index, 5 ahead, plus the current row, for 8 in all.
  /// </summary>
  public static int LOAD_NUM_BACK = 2;

  public static int LOAD_NUM_FORWARD = 5;

  public static int LOAD_NUM = LOAD_NUM_BACK + LOAD_NUM_FORWARD + 1;

  private List<GuildBaseData> dataList;

  public List<UnityEngine.GameObject> Objs { get { return objs; } }

  // スクロール速度調整
  public float buttonSpeed = 80.0f;
  public float buttonBrakeRate = 0.2f;

  // ランキングタイプ
  public enum RANK_TYPE
  {
    FLOOR,  // 到達階層ランキング
    LEVEL,  // 総合レベルランキング
    POWER,  // 絆力ランキング
    EVENT,  // 共闘祭ptランキング
  }

  public void Initialize(UnityEngine.Camera inCamera, UIScrollBar inBar)
  {
    base.Initialize(inCamera, inBar);
    oldCurrentIndex = 0;
    buttonNowSpeed = 0.0f;
    buttonSign = 1.0f;
  }

  public void Update()
  {
    base.Update();

    // Recycling is needed only when there are more entries than pooled rows.
    if(objs.Count > LOAD_NUM)
    {
      int pagingDiff = CurrentIndex - oldCurrentIndex;
      if(pagingDiff != 0)
      {
        // 最低ライン
        int firstIndex = CurrentIndex - LOAD_NUM_BACK;
        if(firstIndex < 0)
          firstIndex = 0;
        // 最高ライン
        int lastIndex = firstIndex + LOAD_NUM;
        if(lastIndex > objs.Count)
        {
          lastIndex = objs.Count;
          firstIndex = lastIndex - LOAD_NUM;
        }

        List<UnityEngine.GameObject> listEmptyObjects = new List<UnityEngine.GameObject>();
        // When moving forward, rows before the window are freed; when moving back, rows at or past
        // its end are freed.
        if( pagingDiff > 0)
        {
          for(int index=0; index<objs.Count; ++index)
          {
            if(index >= firstIndex)
            {
              break;
            }
            if(objs[index] == null)
            {
              continue;
            }
            listEmptyObjects.Add(objs[index]);
            objs[index] = null;
          }
        }
        else
        {
          for(int index=objs.Count-1; index>=0; --index)
          {
            if(index < lastIndex)
            {
              break;
            }
            if(objs[index] == null)
            {
              continue;
            }
            listEmptyObjects.Add(objs[index]);
            objs[index] = null;
          }
        }
        // Freed rows fill the window's null slots and are placed at y = -GetOffset() * index, so
        // with an offset of 100 the row at index 9 sits at y -900.
        for(int index=firstIndex; index<(firstIndex + LOAD_NUM); ++index)
        {
          if(listEmptyObjects.Count <= 0)
          {
            break;
          }
          if(objs[index] != null)
          {
            continue;
          }
          objs[index] = listEmptyObjects[listEmptyObjects.Count-1];
          UnityEngine.Vector3 offsetVec = UnityEngine.Vector3.zero;
          offsetVec.y = -GetOffset() * (index);
          objs[index].transform.localPosition = offsetVec;
          listEmptyObjects.RemoveAt(listEmptyObjects.Count-1);
          this.SetRankingData(index);
        }
        oldCurrentIndex = CurrentIndex;
      }
    }

    //ボタン操作か、タッチ操作かを判定して、ボタン操作の場合はスクロールさせる
    if (touchData != null)
    {
      buttonNowSpeed = 0;
    }

    if (buttonNowSpeed > 0)
    {
      float value = panel.transform.localPosition.y;
      value += buttonNowSpeed * buttonSign;
      SetPosition(value);
      // The speed loses buttonBrakeRate of itself each frame, 80 then 64 then 51.2 and so on. It
      // stops once it drops below one unit per frame.
      buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
      if (buttonNowSpeed < 1)
      {
        buttonNowSpeed = 0;
      }
    }
  }

  /// <summary>
  /// ギルドデータをセットします
  /// </summary>
  public void SetData(List<GuildBaseData> inData, UnityEngine.GameObject inBaseObj, RANK_TYPE inType)
  {
    dataList = inData;
    rankType = inType;
    for(int onceObjectIndex = 0; onceObjectIndex < dataList.Count; ++onceObjectIndex)
    {
      if(onceObjectIndex < LOAD_NUM)
      {
        UnityEngine.GameObject newEntityObject = UnityEngine.Object.Instantiate(inBaseObj) as UnityEngine.GameObject;
        Add(newEntityObject);
        SetRankingData(onceObjectIndex);
      }
      else
      {
        objs.Add(null);
      }
    }
    CalcActiveObjNum();
  }

  /// <summary>
  /// 再生成
  /// </summary>
  public void AllRankingUpdate()
  {
    if (objs == null)
    {
      return;
    }

    for(int updateIndex = 0; updateIndex < objs.Count; ++updateIndex)
    {
      // アクティブなオブジェクトがない場合は処理を送る
      if(objs[updateIndex] == null)
      {
        continue;
      }
      // オブジェクトを更新
      SetRankingData(updateIndex);
    }
  }

  // ランキング更新
  void SetRankingData(int index)
  {
    if (objs.Count <= index)
    {
      return;
    }
    //更新オブジェクトがアクティブか
    if(objs[index] == null)
    {
      return;
    }

    UnityEngine.Transform current = objs[index].transform;

    GuildBaseData entityData = dataList[index];

    // ギルド名
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_guildname").text = entityData.guildName;
    // ギルドレベル
    ProjectUtil.GetComponentFromObj<UILabel>(current, "num_glv").text = entityData.guildTotalLevel.ToString();

    // ギルマス名
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_master").text = entityData.masterName;
    // ギルマスアイコン
    var charData = ItemUtil.GetItemModel(entityData.masterHeroId) as CharBaseData;
    ProjectUtil.GetComponentFromObj<CharCardIcon>(ProjectUtil.findObj(current, "Card_Icon"), "Card"
      ).info = (charData == null) ? null : new CharData(charData, new UserCharaData(), new CityRateParam(), null, true);

    // ギルドコメント
    string wkComment = string.Empty;
    switch (rankType)
    {
    case RANK_TYPE.FLOOR:
    case RANK_TYPE.LEVEL:
      wkComment = entityData.guildComment;
      break;

    case RANK_TYPE.POWER:
      wkComment = "合計総英霊力　";
      wkComment += entityData.totalHerowPower.ToString("#,0");
      break;

    case RANK_TYPE.EVENT:
      wkComment = "合計共闘祭pt　";
      wkComment += entityData.totalQrEventPoint.ToString("#,0");
      break;
    }
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_comment").text = wkComment;
    // 活動方針
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_policy").text = GuildBaseData.getActivityPolicyStr(entityData.activityPolicy);
    // 入会設定
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_approval").text = GuildBaseData.getGuildApprovalRuleStr(entityData.approvalRule);
    // ギルド人数
    ProjectUtil.GetComponentFromObj<UILabel>(current, "num_member").text = entityData.memberNum.ToString() + "/30";

    // 未使用のため、非表示。
    // ギルドチャット情報ボタン
    UnityEngine.GameObject wkInfo = ProjectUtil.findObj(current, "Btn_Info").gameObject;
    wkInfo.SetActive(false);

    // ギルドランキング表記
    ProjectUtil.GetComponentFromObj<UILabel>(current, "num_score").text = entityData.towerTotalClearFloor.ToString();

    // 1位バナー表示
    UnityEngine.GameObject wkTop = ProjectUtil.findObj(current, "mark_topguild").gameObject;
    wkTop.SetActive(entityData.isTowerRankingEmblem);

    // 自ギルド表示
    UnityEngine.GameObject wkMe = ProjectUtil.findObj(current, "mark_you").gameObject;
    GuildBaseData selfData = DataManager.getGuildBasicManager().getJoinGuildBaseData();
    wkMe.SetActive(selfData != null && selfData.publicId == entityData.publicId);

    // ランキング順位メダル表示対応
    string wkSpriteName = string.Empty;

    switch(index)
    {
    // 1位
    case 0:
      wkSpriteName = "ranking_medal_01";
      break;

    // 2位
    case 1:
      wkSpriteName = "ranking_medal_02";
      break;

    // 3位
    case 2:
      wkSpriteName = "ranking_medal_03";
      break;

    default:
      wkSpriteName = string.Empty;
      break;
    }

    ProjectUtil.GetComponentFromObj<UISprite>(current, "img_top3").spriteName = wkSpriteName;
    ProjectUtil.GetComponentFromObj<UILabel>(current, "num_rank").text = (index + 1).ToString();
  }

  /// <summary>
  ///スクロールボタン用、スクロール速度セット
  /// </summary>
  public void SetScrollUD(bool isD)
  {
    isFitsNow = false;
    buttonNowSpeed = buttonSpeed;
    buttonSign = isD ? -1.0f : 1.0f;
  }

  // アクティブなオブジェクト数を計算
  public override void CalcActiveObjNum()
  {
    activeObjNum = objs.Count;

    if (bar != null)
    {
      bar.barSize = 1.0f / activeObjNum;
    }
  }

  // スクロールインデックスを指定
  public override void SetPositionIndex(int inIndex)
  {
    // 移動方向に応じてカレントのインデックスを1つずらして設定し、更新を行う
    oldCurrentIndex = (inIndex < oldCurrentIndex) ? inIndex + 1 : inIndex - 1;
    base.SetPositionIndex(inIndex);
  }

  /// <summary>
  /// Current button scroll speed, cleared when it drops below 1 or on touch.
  /// </summary>
  private float buttonNowSpeed;
  /// <summary>
  /// +1 or -1, set by SetScrollUD.
  /// </summary>
  private float buttonSign;
  /// <summary>
  /// CurrentIndex as of the last recycle pass; Update compares against it.
  /// </summary>
  private int oldCurrentIndex;
  private RANK_TYPE rankType;
}
