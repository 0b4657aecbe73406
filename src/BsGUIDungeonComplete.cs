/*
 * Shows a dungeon-complete reward panel: a dungeon name, an item or character card, a stack count
 * and a pair of front/back animated images driven through a small state machine. StartComplete
 * fills the panel, sets WAIT and activates the object. ProjectUpdate, which the owner must call
 * repeatedly, starts the intro, then restarts the animation in loop mode once the first play ends.
 * Tapping the front image calls EndComplete, which sets OUT. ProjectUpdate then waits for both
 * images to stop before destroying the card icon and hiding the panel.
 */
using UnityEngine;
using AEAuth3;

public class BsGUIDungeonComplete : ProjectBehaviour
{
    private NGUIAEImage front;
    private NGUIAEImage back;
    /// <summary>
    /// Stays NONE until StartComplete runs, so ProjectUpdate does nothing while the panel is idle.
    /// </summary>
    private BS_COMP_STATE state;
    private GameObject icon;

    public enum BS_COMP_STATE{
        NONE = 0,
        WAIT,
        IN_LOOP,
        OUT,
    }
    // Use this for initialization
    public override void Initialize () {
        // Starts hidden; StartComplete is what activates the panel.
        gameObject.SetActive(false);
        // Removes the two named children under WindowAll from this panel's hierarchy.
        ProjectUtil.destroyObj(transform.Find("WindowAll"), "Challange");
        ProjectUtil.destroyObj(transform.Find("WindowAll"), "GuildMission");
        front = ProjectUtil.GetComponentFromObj<NGUIAEImage>(transform, "Auth_Front");
        back = ProjectUtil.GetComponentFromObj<NGUIAEImage>(transform, "Auth_Back");
        /// ボタンアクション追加.
        EventDelegate.Add( front.gameObject.AddComponent<UIButton> ().onClick, this.ClickButton );
        state = BS_COMP_STATE.NONE;
        // The stack count and its base stay hidden until StartComplete sees a count above 1.
        ProjectUtil.findObj(transform,"num_stack").gameObject.SetActive(false);
        ProjectUtil.findObj(transform,"ItemIcon").Find("base").gameObject.SetActive(false);
        // Only a character reward creates a separate icon object, so null here means there is
        // nothing to destroy on close.
        icon = null;
    }
    /// <summary>
    /// WAIT is handled first so the same call can move into IN_LOOP and reach the IN_LOOP check in
    /// that frame.
    /// </summary>
    public void
    ProjectUpdate(
    ){
        if(state == BS_COMP_STATE.WAIT){
            // Intro run: both images start at time 0 with playOutTime 3.0 and looping off, as
            // StartComplete left it.
            front.playTime = back.playTime = 0.0f;
            front.playOutTime = back.playOutTime = 3.0f;
            front.Play();
            back.Play();
            SoundManager.Play("srb_se_configuration_jingle");
            state = BS_COMP_STATE.IN_LOOP;
        }
        switch(state){
            case BS_COMP_STATE.IN_LOOP:
                // Only front is checked; back has the same settings, so it is restarted at the
                // same time.
                if(!front.IsPlaying()){
                    front.playLoop = back.playLoop = true;
                    front.playInTime = back.playInTime = 2.0f;
                    front.Play();
                    back.Play();
                }
                break;
            case BS_COMP_STATE.OUT:
                // Waits for both images so that neither is cut off when the object is deactivated.
                if(!front.IsPlaying() && !back.IsPlaying()){
                    // The card icon is destroyed here, after the closing animation, rather than in
                    // EndComplete, so the card stays visible while the panel closes.
                    if(icon != null){
                        ProjectUtil.destroyObj(icon);
                    }
                    gameObject.SetActive(false);
                    state = BS_COMP_STATE.NONE;
                }
                break;
        }
    }
    /**
     * ボタンが押されたときの処理
     */
    public void ClickButton()
    {
        EndComplete ();
    }
    /// <summary>
    /// Runs from the front image's UIButton. With looping off and playOutTime 3.5, the IN_LOOP
    /// restart no longer happens and the OUT branch hides the panel once playback ends.
    /// </summary>
    public void
    EndComplete(
    ){
        front.playOutTime = back.playOutTime = 3.5f;
        front.playLoop = back.playLoop = false;
        state = BS_COMP_STATE.OUT;
    }
    /// <summary>
    /// Fills the labels and icon, then resets both images' timing and sets WAIT. The animation
    /// itself starts on the next ProjectUpdate call.
    /// </summary>
    public void
    StartComplete(
        string inDungeonName,
        int inItemId,
        int inItemNum
    )
    {
        ProjectUtil.findObj(transform,"txt_dungeonname").GetComponent<UILabel>().text = inDungeonName;
        UISprite item_icon = ProjectUtil.GetComponentFromObj<UISprite>(transform, "ItemIcon");
        ItemModel item_model = ItemUtil.GetItemModel(inItemId);
        ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_itemname").text = item_model.GetItemName();
        // A character reward gets a full card prefab, and any other item gets a sprite set through
        // ItemIcon.
        if(ItemUtil.GetItemKind(inItemId) == ItemKind.CHARA){
            icon = AssetUtil.InstantiateAssetBundle("Card_Icon",transform);
            ProjectUtil.SetLayer(icon,LayerMask.NameToLayer("CmnWindow"));
            // The layer and a depth offset of 200 make the card render with the common-window UI
            // above the panel's own widgets.
            ProjectUtil.OffsetDepth(icon.transform,200);
            ProjectUtil.destroyObj(icon.transform,"wakeup");
            ProjectUtil.destroyObj(icon.transform,"txt_lv");
            ProjectUtil.destroyObj(icon.transform,"num_lv");
            ProjectUtil.destroyObj(icon.transform,"Auth_Limitover_color");
            ProjectUtil.destroyObj(icon.transform,"Auth_Limitover");
            ProjectUtil.destroyObj(icon.transform,"fnt_get");
            ProjectUtil.destroyObj(icon.transform,"gacha_info");
            ProjectUtil.destroyObj(icon.transform,"AcceInfo");
            ProjectUtil.destroyObj(icon.transform,"SkllLv");
            ProjectUtil.destroyObj(icon.transform,"mark_explus");
            // Passing false keeps the card's local values, and the next two lines reset position
            // and scale to sit exactly on ItemIcon.
            icon.transform.SetParent(ProjectUtil.findObj(transform,"ItemIcon"),false);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;

            CharBaseData charBaseData = item_model as CharBaseData;
            UserCharaData user_charaData = DataManager.GetUserCharadata(inItemId);
            // When the player does not own the character, a level 1 record with no limit breaks
            // and six cleared promote flags is built so the card can still be drawn.
            if(user_charaData == null){
                user_charaData = new UserCharaData ();
                user_charaData.charaId = inItemId;
                user_charaData.level = 1;
                user_charaData.limitOverNum = 0;
                user_charaData.promoteItem = new bool[6] ;
                user_charaData.promoteNum = 0 ;
            }
            CityRateParam cityRateParam;
            cityRateParam = new CityRateParam ();
            cityRateParam.Clear ();
            CharData charData = new CharData (charBaseData, user_charaData, cityRateParam, null, true);
            // キャラのカード表示.
            ProjectUtil.findObj(icon.transform, "Card").gameObject.AddComponent<CharCardIcon>().info = charData;
        }else{
            ItemIcon.setItemIcon(item_icon.transform, item_model);
        }
        GameObject num_stack = ProjectUtil.findObj(transform,"num_stack").gameObject;
        GameObject base_obj = ProjectUtil.findObj(transform,"ItemIcon").Find("base").gameObject;
        // A count of 1, or 0 and below, hides the label and its base. For example, 5 shows "5".
        if(inItemNum > 1){
            num_stack.GetComponent<UILabel>().text = inItemNum.ToString();
            num_stack.SetActive(true);
            base_obj.SetActive(true);
        }else{
            num_stack.SetActive(false);
            base_obj.SetActive(false);
        }
        front.playTime = back.playTime = 0.0f;
        front.playOutTime = back.playOutTime = 0.0f;
        front.playLoop = back.playLoop = false;
        state = BS_COMP_STATE.WAIT;
        gameObject.SetActive(true);
    }
}
