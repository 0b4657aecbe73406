/*
 * Shows a chapter-clear congratulation with a title, an item or character card and one animated
 * image. StartCongratulation fills it, sets WAIT and activates the object. ProjectUpdate, called
 * by the owner, starts the animation and jingle, then waits for a touch. The first touch that
 * begins calls EndCongratulation, and once the animation stops the object is hidden and the state
 * returns to NONE.
 */
using UnityEngine;
using AEAuth3;

public class BsGUIEndCongratulation : ProjectBehaviour {
    private NGUIAEImage auth;
    private STATE state;
    private GameObject commingSoon;
    private UILabel tilte;
    private GameObject icon;

    public enum STATE{
        NONE = 0,
        WAIT,
        IN,
        OUT,
    }
    // Use this for initialization
    public override void Initialize () {
        // Hidden until StartCongratulation activates it, with the state left at NONE so
        // ProjectUpdate stays idle.
        gameObject.SetActive(false);
        auth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(transform, "Auth");
        state = STATE.NONE;
        commingSoon = transform.Find("txt_continued").gameObject;
        tilte = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_info");
    }
    /// <summary>
    /// WAIT is handled before the switch, so the state becomes IN and touches are checked in that
    /// same call.
    /// </summary>
    public void
    ProjectUpdate(
    ){
        if(state == STATE.WAIT){
            auth.playTime = 0.0f;
            auth.playOutTime = 4.0f;
            auth.Play();
            SoundManager.Play("srb_se_first_chapter_clear");
            state = STATE.IN;
        }
        switch(state){
            case STATE.IN:
                // Only the first touch is examined, and only its BEGAN phase ends the display, so
                // a held finger does not trigger it again.
                if(InputManager.GetTouchDataCount() > 0){
                    TouchData data = InputManager.GetTouchData(0);
                    if(data.phase == INPUT_PHASE.BEGAN){
                        EndCongratulation();
                    }
                }
                break;
            case STATE.OUT:
                // Waits for the animation to stop, with the out time set by EndCongratulation,
                // before hiding.
                if(!auth.IsPlaying()){
                    gameObject.SetActive(false);
                    state = STATE.NONE;
                }
                break;
        }
    }
    /// <summary>
    /// Sets playOutTime to 4.97 with looping off and moves to OUT, where ProjectUpdate hides the
    /// object once playback ends.
    /// </summary>
    public void
    EndCongratulation(
    ){
        auth.playOutTime = 4.97f;
        auth.playLoop = false;
        state = STATE.OUT;
    }
    /// <summary>
    /// Fills the title and icon, then resets the image's timing and sets WAIT. The animation and
    /// sound start on the next ProjectUpdate.
    /// </summary>
    public void
    StartCongratulation(
        string inTitleName,
        bool inCommingSoon,
        int inItemId
    ){
        tilte.text = inTitleName;
        UISprite item_icon = ProjectUtil.GetComponentFromObj<UISprite>(transform, "CardIcon");
        ItemModel item_model = ItemUtil.GetItemModel(inItemId);
        if(icon != null){
            Destroy(icon);
            icon = null;
        }
        if(ItemUtil.GetItemKind(inItemId) == ItemKind.CHARA){
            // The previous card is destroyed above, so CardIcon holds only this card.
            icon = AssetUtil.InstantiateAssetBundle("Card_Icon",transform);
            ProjectUtil.SetLayer(icon,LayerMask.NameToLayer("CmnWindow"));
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
            icon.transform.SetParent(item_icon.transform,false);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;

            CharBaseData charBaseData = item_model as CharBaseData;
            UserCharaData user_charaData = DataManager.GetUserCharadata(inItemId);
            // A character the player does not own is drawn from a default level 1 record with no
            // limit breaks.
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
        // These resets come before WAIT so that each start begins from time 0 without looping,
        // whatever the previous EndCongratulation set.
        auth.playTime = 0.0f;
        auth.playOutTime = 0.0f;
        auth.playLoop = false;
        state = STATE.WAIT;
        gameObject.SetActive(true);
    }
}
