/*
 * Left panel that holds a story label and a BsGUICmnTexture component, which it adds to the
 * Cmn_Texture child and initializes itself. ProjectUpdate forwards to that component each frame
 * and completes a pending hide. SetStoryActive shows the texture exactly when the story is hidden.
 */
using UnityEngine;

public class ReGUILeftDisp : ProjectBehaviour
{
    //ダンジョン演出の兼ね合いで
    public static float DUNGEON_TEXT_POS_Y_TOP = 74.0f;
    public static float DUNGEON_TEXT_POS_Y_BOT = -210.0f;

    public struct KeySet
    {
        public UISprite spr;
        public UILabel label;
    }
    BsGUICmnTexture cmnTex = null;
    Animation anim = null;
    private bool isOutAnim = false;
    UILabel storyText = null;

    private enum STEP
    {
        TEX_LOAD_REQUEST = 0,
        TEX_LOADING,
        FINISH,
    }
    private STEP step = STEP.FINISH;
    private string lastTexPath = string.Empty;

    public override void Initialize()
    {
        this.gameObject.SetActive(false);
        cmnTex = base.gameObject.transform.Find("Cmn_Texture").gameObject.AddComponent<BsGUICmnTexture>();
        cmnTex.Initialize();
        storyText = ProjectUtil.findObj(transform, "txt_story").GetComponent<UILabel>();
        isOutAnim = false;
        step = STEP.FINISH;
        lastTexPath = string.Empty;
    }

    public void ProjectUpdate()
    {
        cmnTex.ProjectUpdate();
        // No clip is played here, and with anim unset the null check lets a hide request finish on
        // the next ProjectUpdate.
        if (isOutAnim && (anim == null || !anim.isPlaying))
        {
            isOutAnim = false;
            this.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// With isAnim, showing activates the object at once, while hiding only sets isOutAnim and
    /// leaves the deactivation to ProjectUpdate.
    /// </summary>
    public void SetActive(bool isActive, bool isAnim = true)
    {
        if (isAnim)
        {
            if (isActive)
            {
                this.gameObject.SetActive(true);
                isOutAnim = false;
            }
            else
            {
                isOutAnim = true;
            }
        }
        else
        {
            this.gameObject.SetActive(isActive);
        }
    }
    public BsGUICmnTexture CmnTextureInstance()
    {
        return cmnTex;
    }
    public void SetStoryActive(bool isActive)
    {
        cmnTex.SetActive(!isActive);
    }
    public void SetStoryText(string inText)
    {
        storyText.text = inText;
    }
    public void SetStoryTex(string inPath)
    {
        //同じものならテクスチャ再ロードは行わない
        if (lastTexPath == inPath && AssetUtil.CheckAssetBundleLoaded(lastTexPath))
        {
            return;
        }
        else
        {
            //テクスチャ読込は順番に任せる
            step = STEP.TEX_LOAD_REQUEST;
            lastTexPath = inPath;
        }
    }
}
