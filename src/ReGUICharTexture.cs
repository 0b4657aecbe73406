/*
 * Shows a character portrait panel whose image is loaded from an asset bundle by a three-step
 * state machine that ProjectUpdate advances. SetData builds the bundle path from the character id,
 * clears the image, fills the name and variation labels and sets the request step. ProjectUpdate
 * then starts the load if needed, records the path and polls until the bundle can be applied with
 * CharUtil.setTex. SetActive plays the in and out clips, and every hide unloads the bundles this
 * panel loaded except the current one. ProjectUpdate must run each frame, both for loading and to
 * finish an animated hide.
 */
using UnityEngine;

public class ReGUICharTexture : ProjectBehaviour
{
    private enum STEP
    {
        TEX_LOAD_REQUEST = 0,
        TEX_LOADING,
        FINISH,
    }
    /// <summary>
    /// Starts at FINISH so ProjectUpdate does no loading until SetData asks for it.
    /// </summary>
    private STEP step = STEP.FINISH;

    private UITexture tex = null;
    /// <summary>
    /// Holds the paths whose load this panel started itself, and hiding unloads them. A bundle that
    /// was already loaded or loading elsewhere is never added here, so it is never unloaded here.
    /// </summary>
    private System.Collections.Generic.List<string> TexPathList = null;
    private string lastTexPath = string.Empty;
    private Animation anim = null;
    private bool isOutAnim = false;

    public override void Initialize()
    {
        this.gameObject.SetActive(false);
        step = STEP.FINISH;
        tex = transform.Find("CharImage").GetComponent<UITexture>();
        tex.mainTexture = null;
        tex.material = new Material(Shader.Find("SRB/CardKira"));

        //情報の枠を装着
        ProjectUtil.findObj(transform, "img_namebase").gameObject.SetActive(true);

        gameObject.gameObject.SetActive(false);
        TexPathList = new System.Collections.Generic.List<string>();
        lastTexPath = string.Empty;
        anim = GetComponent<Animation>();
        isOutAnim = false;
    }

    public void ProjectUpdate()
    {
        // An animated hide only plays the out clip; once the clip stops, the object is deactivated
        // and the unload pass in SetActive runs again.
        if (isOutAnim && !anim.isPlaying)
        {
            SetActive(false, false);
            isOutAnim = false;
        }
        switch (step)
        {
            case STEP.TEX_LOAD_REQUEST:
                // A load is started only when the bundle is neither loaded nor loading, so
                // repeated requests for one path lead to one load and one list entry.
                if (!AssetUtil.CheckAssetBundleLoaded(lastTexPath) && !AssetUtil.IsLoadingAssetBundle(lastTexPath))
                {
                    //キャラテクスチャ読込
                    AssetUtil.LoadAssetBundle(lastTexPath, AssetManager.OWNER.SceneBattleSelector, 10);
                    TexPathList.Add(lastTexPath);
                }
                // Moves on even when no load was started, so an already loaded bundle is applied
                // on the next update.
                step = STEP.TEX_LOADING;
                break;
            case STEP.TEX_LOADING:
                // Polls every frame, and the step stays here until the bundle reports loaded.
                if (AssetUtil.CheckAssetBundleLoaded(lastTexPath))
                {
                    System.Object work = AssetUtil.GetAssetBundle(lastTexPath);
                    CharUtil.setTex(tex, work, null, null);
                    step = STEP.FINISH;
                }
                break;
            case STEP.FINISH:
                break;
        }
    }
    public void SetActive(bool isActive, bool isAnim = true)
    {
        if (isAnim)
        {
            if (isActive)
            {
                this.gameObject.SetActive(true);
                anim.Play("Recollect_CharaInfo_in");
                isOutAnim = false;
            }
            else
            {
                anim.Play("Recollect_CharaInfo_out");
                isOutAnim = true;
            }
        }
        else
        {
            this.gameObject.SetActive(isActive);
        }

        if (!isActive)
        {
            tex.mainTexture = null;
            // The index only advances past a kept entry, because RemoveAt shifts the next entry
            // into i. With [A, B, C] and current path B, A is removed, B is kept at 0 and C is
            // removed at 1, leaving [B].
            for (int i = 0; i < TexPathList.Count; ) {
                if (TexPathList[i] == lastTexPath)
                {
                    //ひとつ前のテクスチャは破棄しない
                    i++;
                }
                else
                {
                    if (!string.IsNullOrEmpty(TexPathList[i]))
                    {
                        AssetUtil.UnloadAssetBundle(TexPathList[i], AssetManager.OWNER.SceneBattleSelector, true);
                    }
                    TexPathList.RemoveAt(i);
                }
            }
        }
    }
    public void SetData(CharData inData)
    {
        // D4 pads the id to at least four digits, so id 7 gives card_scenario_0007.
        string texPath = "Textures/CharImage/Scenario/card_scenario_" + inData.id.ToString("D4");
        lastTexPath = texPath;
        tex.mainTexture = null;

        CharUtil.setTex(tex, null, null, null);
        // Calling SetData again before the load finishes only retargets lastTexPath; a load
        // already started stays listed until the next hide unloads it.
        step = STEP.TEX_LOAD_REQUEST;

        ProjectUtil.findObj(transform, "txt_heroname").GetComponent<UILabel>().text = inData.charName;

        // The version label is shown only when the variation name is non-empty.
        if(!string.IsNullOrEmpty(inData.variationName))
        {
            ProjectUtil.findObj(transform, "txt_version").gameObject.SetActive(true);
            ProjectUtil.findObj(transform, "txt_version").GetComponent<UILabel>().text = inData.variationName;
        }
        else
        {
            ProjectUtil.findObj(transform, "txt_version").gameObject.SetActive(false);
        }
    }
}
