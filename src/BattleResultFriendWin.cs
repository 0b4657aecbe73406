/*
 * After a battle, shows a panel that offers to send a friend request to the user in a
 * FriendUserData. The panel bar shows the user's name, level and comment, plus a user title and a
 * character card icon. Initialize(FriendUserData, GameManager) must run before Open, which decides
 * whether the panel appears at all. The caller then calls ProjectUpdate each frame and polls
 * IsEnd. The Proc field drives the flow: OPEN waits for yes or no, REQUEST sends the request, WAIT
 * shows a confirmation dialog, RESULT waits for its OK, and EXIT closes the panel.
 */
using UnityEngine;



public class BattleResultFriendWin : ProjectBehaviour
{

    /// <summary>
    /// NONE means idle or finished; IsEnd reports true only in this state.
    /// </summary>
    private enum Proc
    {
        NONE = 0,
        OPEN,
        REQUEST,
        WAIT,
        RESULT,
        EXIT
    }


    private Proc proc;


    private FriendUserData friendData;

    /// <summary>
    /// Asset instances owned by this panel; Dest destroys them and nulls the fields, so a second
    /// Dest call does nothing.
    /// </summary>
    private GameObject userTitleObj;
    private GameObject cardIconObj;

    private GameManager gameManager;

    public BattleResultFriendWin()
    {
    }


    public override void Initialize()
    {
        EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(base.gameObject, "Btn_yes").onClick, new EventDelegate.Callback(ClickYes));
        EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(base.gameObject, "Btn_no").onClick, new EventDelegate.Callback(ClickNo));

        proc = Proc.NONE;
    }

    /// <summary>
    /// With null data the bar is left unfilled, and Open later refuses to show the panel.
    /// </summary>
    public void Initialize(FriendUserData inFriendData, GameManager inGameManager)
    {
        Initialize();
        gameManager = inGameManager;

        friendData = inFriendData;

        if (friendData != null)
        {
            Transform cmnBtn = base.transform.Find("Cmn_Btn_FriendBar");
            var nameLabel = ProjectUtil.GetComponentFromObj<UILabel>(cmnBtn, "txt_friendname");
            nameLabel.text = friendData.userName;
            var levelLabel = ProjectUtil.GetComponentFromObj<UILabel>(cmnBtn, "num_level");
            levelLabel.text = friendData.userLevel.ToString();
            var commentLabel = ProjectUtil.GetComponentFromObj<UILabel>(cmnBtn, "txt_comment");
            commentLabel.text = friendData.comment;
            userTitleObj = AssetUtil.InstantiateAssetBundle("UserTitle", null);
            if (userTitleObj != null)
            {
                // Passing false keeps the asset's local position and scale under the new parent
                // instead of its world placement.
                userTitleObj.transform.SetParent(cmnBtn.Find("UserTitle"), false);
                var controlUserTitle = userTitleObj.GetComponent<ControlUserTitle>();
                controlUserTitle.SetNickNameID(friendData.frontNicknameId, friendData.backNicknameId, friendData.setNicknameId);
            }

            cmnBtn.Find("txt_login").gameObject.SetActive(false);
            cmnBtn.Find("num_login").gameObject.SetActive(false);

            cardIconObj = AssetUtil.InstantiateAssetBundle("Card_Icon", null);
            if (cardIconObj != null)
            {
                // Removes the "fnt_get" and "gacha_info" children from the icon before it is
                // attached to the bar.
                ProjectUtil.destroyObj(cardIconObj.transform, "fnt_get");
                ProjectUtil.destroyObj(cardIconObj.transform, "gacha_info");
                CharData charData = new CharData(ItemUtil.GetItemModel(friendData.charaData.charaId) as CharBaseData, friendData.charaData, DataManager.mCityParam, null, false);
                Transform iconTransform = cardIconObj.transform;
                iconTransform.SetParent(cmnBtn.Find("icon_chara"), false);

                var charIcon = ProjectUtil.findObj( iconTransform, "Card").gameObject.AddComponent<CharCardIcon>();
                charIcon.info = charData;
            }

        }
    }

    /// <summary>
    /// Proc.NONE has no case, so once finished this method does nothing.
    /// </summary>
    public void ProjectUpdate(float deltaTime)
    {
        switch (proc)
        {
            case Proc.OPEN:
                if (InputManager.GetBackButtonDown())
                {
                    ClickNo();
                }
                break;

            case Proc.REQUEST:
                // Hiding the object triggers OnDisable, which releases the title and icon assets
                // before the request is sent.
                base.gameObject.SetActive(false);

                if (friendData != null)
                {
                    DataManager.SetFriendOfferRequest(friendData.friendId);
                }

                proc = Proc.WAIT;
                break;

            case Proc.WAIT:
                // WAIT runs for one frame, so the dialog is set up once and then polled in RESULT.
                CmnWindow.GetInstance().SetWindowContents(true, "フレンド申請", "フレンド申請をおこないました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                proc = Proc.RESULT;
                break;

            case Proc.RESULT:
                if (CmnWindow.GetInstance().BtnOK)
                {
                    // Closes the common window and returns to NONE, so IsEnd becomes true.
                    CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
                    proc = Proc.NONE;
                }
                break;

            case Proc.EXIT:
                // Closes without sending any request; OnDisable frees the assets here too.
                base.gameObject.SetActive(false);
                proc = Proc.NONE;
                break;
        }
    }

    // 解放
    private void Dest()
    {
        if (userTitleObj != null)
        {
            AssetUtil.DestroyAssetBundle(userTitleObj);
            userTitleObj = null;
        }

        if (cardIconObj != null)
        {
            AssetUtil.DestroyAssetBundle(cardIconObj);
            cardIconObj = null;
        }
    }

    public bool IsEnd()
    {
        return proc == Proc.NONE;
    }

    /// <summary>
    /// Returns false and frees the assets when nothing should be shown; true means the caller must
    /// keep polling IsEnd.
    /// </summary>
    public bool Open()
    {
        // チュートリアル中、データ無し、フレンド済みなら出ない
        if (gameManager.IsTutorial || friendData == null)
        {
            Dest();
            return false;
        }
        if (friendData.isFriend)
        {
            Dest();
            return false;
        }

        base.gameObject.SetActive(true);
        proc = Proc.OPEN;
        return true;
    }

    private void ClickYes()
    {
        // フレンド申請
        if (proc == Proc.OPEN)
        {
            proc = Proc.REQUEST;
            SoundManager.Play("srb_se_decide", false, null, false);
        }
    }

    private void ClickNo()
    {
        // 戻る
        if (proc == Proc.OPEN)
        {
            proc = Proc.EXIT;
            SoundManager.Play("srb_se_cancel", false, null, false);
        }
    }

    /// <summary>
    /// Unity calls this whenever the object is deactivated, so every SetActive(false) path releases
    /// the assets.
    /// </summary>
    private void OnDisable()
    {
        Dest();
    }
}
