/*
 * Member ranking list with the same 8-row pooling as the guild list: SetData creates rows for the
 * first entries and pads objs with nulls, and Update moves rows into the window around
 * CurrentIndex and refills them. The score type comes from the integer text on the base row's
 * txt_score label, which SetData replaces with a heading; SetRankingData then picks the score
 * field by that type.
 */
using System.Collections.Generic;

/// <summary>
/// ギルドランキング メンバーリスト用 スクロールビュー
/// </summary>
public class GuildRankingMember : FitsScrollView
{
  public static int LOAD_NUM_BACK = 2;

  public static int LOAD_NUM_FORWARD = 5;

  public static int LOAD_NUM = LOAD_NUM_BACK + LOAD_NUM_FORWARD + 1;

  private List<FriendUserData> dataList;

  public List<UnityEngine.GameObject> Objs { get { return objs; } }

  // スクロール速度調整
  public float buttonSpeed = 80.0f;
  /// <summary>
  /// Each frame the speed loses this fraction of itself.
  /// </summary>
  public float buttonBrakeRate = 0.2f;

  public void Initialize(UnityEngine.Camera inCamera, UIScrollBar inBar)
  {
    base.Initialize(inCamera, inBar);
    oldCurrentIndex = 0;
    buttonNowSpeed = 0.0f;
    buttonSign = 1.0f;
    typ = 0; // 0:到達階数, 1:素材投与数, 2:タワーレベル
  }

  public void Update()
  {
    base.Update();

    // Window example with 20 entries: CurrentIndex 19 gives 17 to 25, which is clamped back to 12
    // to 20.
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
        // Moving forward frees rows before the window; moving back frees rows at or after its end.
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
        // The last freed row goes to the first empty slot, at y = -GetOffset() * index.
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
      buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
      if (buttonNowSpeed < 1)
      {
        buttonNowSpeed = 0;
      }
    }
  }

  /// <summary>
  /// int.Parse throws if the label text is not an integer. The heading is written on the base
  /// object before it is cloned, so every row inherits it. A type other than 0 to 2 gives an empty
  /// heading.
  /// </summary>
  public void SetData(List<FriendUserData> inData, UnityEngine.GameObject inBaseObj)
  {
    dataList = inData;

    UILabel wkLabel = ProjectUtil.GetComponentFromObj<UILabel>(inBaseObj, "txt_score");
    typ = int.Parse(wkLabel.text);
    if(typ == 0)
    {
      wkLabel.text = "到達階数";
    }
    else if(typ == 1)
    {
      wkLabel.text = "素材投与数";
    }
    else if(typ == 2)
    {
      wkLabel.text = "タワーレベル";
    }
    else
    {
      wkLabel.text = string.Empty;
    }
    // Only the first 8 entries get real rows; the rest are null slots, so objs has one slot per
    // member.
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
    if(objs.Count <= index)
    {
      return;
    }
    //更新オブジェクトがアクティブか
    if(objs[index] == null)
    {
      return;
    }

    UnityEngine.Transform current = objs[index].transform;

    FriendUserData entityData = dataList[index];

    // ユーザーアイコン
    UserCharaData charaData = (entityData.guildData != null) ? entityData.guildData.dispCharaData : entityData.charaData;
    var charData = ItemUtil.GetItemModel(charaData.charaId) as CharBaseData;
    ProjectUtil.GetComponentFromObj<CharCardIcon>(ProjectUtil.findObj(current, "icon_chara"), "Card"
      ).info = (charData == null) ? null : new CharData(charData, charaData, DataManager.mCityParam, null, true);

    // ユーザータイトル
    ControlUserTitle userTitle = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(current, "UserTitle"));
    userTitle.SetNickNameID(
      entityData.frontNicknameId, entityData.backNicknameId, entityData.setNicknameId);

    // ユーザーネーム・コメント
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_comment").text = (entityData.guildData != null) ?
      entityData.guildData.guildComment : entityData.comment;
    ProjectUtil.GetComponentFromObj<UILabel>(current, "txt_friendname").text = entityData.userName;
    // フレンドレベル
    ProjectUtil.GetComponentFromObj<UILabel>(current, "num_level").text = entityData.userLevel.ToString();

    // The score stays 0 when there is no guild data or the type is outside 0 to 2.
    int typHosei = 0;
    if(entityData.guildData != null)
    {
      if(typ == 0)
      {
        typHosei = entityData.guildData.towerClearFloor;
      }
      else if(typ == 1)
      {
        typHosei = entityData.guildData.inFacilityItemNum;
      }
      else if(typ == 2)
      {
        typHosei = entityData.guildData.guildLevel;
      }
    }
    // スコア
    ProjectUtil.GetComponentFromObj<UILabel>(current, "num_score").text =typHosei.ToString();

    // 自分の場合の目印表示
    UnityEngine.GameObject markYou = ProjectUtil.findObj(current, "mark_you").gameObject;
    // The own-user marker is shown when the row's friendId matches the signed-in user.
    markYou.SetActive(entityData.friendId == DataManager.GetUserData().friendId);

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

  private float buttonNowSpeed;
  private float buttonSign;
  private int oldCurrentIndex;
  /// <summary>
  /// Score type read in SetData: 0, 1 or 2; any other value shows a score of 0.
  /// </summary>
  private int typ;
}
