/*
 * Shows one of a fixed set of background images, chosen by TEX_TYPE and loaded from an asset
 * bundle through request, loading and finish steps that ProjectUpdate drives. SetData maps the
 * type to a path in TEXTURE_PATH and sets the request step, unless that type is already shown.
 * ProjectUpdate starts the load, records the path and assigns the bundle as mainTexture once it is
 * loaded. Hiding through SetActive unloads every recorded bundle except the current one.
 */
using UnityEngine;

public class ReGUICmnTexture : ProjectBehaviour
{
    private enum STEP
    {
        TEX_LOAD_REQUEST = 0,
        TEX_LOADING,
        FINISH,
    }
    private STEP step = STEP.FINISH;

    /// <summary>
    /// Indexed by (int)TEX_TYPE, so the entries must stay in enum order: NONE is 0, SUB is 1, EVENT
    /// is 2. An enum value without an entry makes SetData throw IndexOutOfRangeException.
    /// </summary>
    public static string[] TEXTURE_PATH = new string[]
    {
        "",
        "Textures/ScenarioRecollect/Recollect_heroquest",
        "Textures/ScenarioRecollect/recollect_event",
    };

    public enum TEX_TYPE
    {
        NONE = 0,
        SUB = 1,
        EVENT,
    }

    private UITexture tex = null;
    private System.Collections.Generic.List<string> TexPathList = null;
    private string lastTexPath = string.Empty;
    private Animation anim = null;
    private bool isOutAnim = false;

    /// <summary>
    /// Type of the last request; together with a non-null mainTexture it lets SetData skip a
    /// reload.
    /// </summary>
    private TEX_TYPE texType = TEX_TYPE.NONE;

    public override void Initialize()
    {
        this.gameObject.SetActive(false);
        step = STEP.FINISH;
        tex = GetComponent<UITexture>();
        tex.mainTexture = null;
        TexPathList = new System.Collections.Generic.List<string>();
        lastTexPath = string.Empty;
        anim = GetComponent<Animation>();
        isOutAnim = false;
        texType = TEX_TYPE.NONE;
    }

    public void ProjectUpdate()
    {
        if (isOutAnim && !anim.isPlaying)
        {
            SetActive(false, false);
            isOutAnim = false;
        }
        switch (step)
        {
            case STEP.TEX_LOAD_REQUEST:
                if (!AssetUtil.CheckAssetBundleLoaded(lastTexPath) && !AssetUtil.IsLoadingAssetBundle(lastTexPath))
                {
                    AssetUtil.LoadAssetBundle(lastTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
                    TexPathList.Add(lastTexPath);
                }
                step = STEP.TEX_LOADING;
                break;
            case STEP.TEX_LOADING:
                if (AssetUtil.CheckAssetBundleLoaded(lastTexPath))
                {
                    System.Object work = AssetUtil.GetAssetBundle(lastTexPath);
                    // A loaded object that is not a Texture makes this cast throw
                    // InvalidCastException.
                    tex.mainTexture = ((work == null) ? null : (Texture)work);
                    step = STEP.FINISH;
                }
                break;
            case STEP.FINISH:
                break;
        }
    }
    public void SetActive(bool isActive, bool isAnim = true)
    {
        if(isAnim)
        {
            if(isActive)
            {
                this.gameObject.SetActive(true);
                anim.Play("Recollect_Main_in");
                isOutAnim = false;
            }
            else
            {
                anim.Play("Recollect_Main_out");
                isOutAnim = true;
            }
        }
        else
        {
            this.gameObject.SetActive(isActive);
        }

        if(!isActive)
        {
            tex.mainTexture = null;
            for (int i = 0; i < TexPathList.Count; ) {
                if (TexPathList[i] == lastTexPath)
                {
                    //ひとつ前のテクスチャは破棄しない
                    i++;
                }
                else
                {
                    AssetUtil.UnloadAssetBundle(TexPathList[i], AssetManager.OWNER.SceneBattleSelector, true);
                    TexPathList.RemoveAt(i);
                }
            }
        }
    }
    public void SetData(TEX_TYPE inType)
    {
        // While the same type is still loading, mainTexture is null, so the request goes through
        // again. ProjectUpdate then sees the load in progress and starts no second one.
        if((tex.mainTexture != null) && (texType == inType))
        {
            //同じテクスチャなら何もしない
            return;
        }

        texType = inType;
        string texPath = TEXTURE_PATH[(int)texType];
        lastTexPath = texPath;
        // Clearing first keeps the old image from showing while the new one loads.
        tex.mainTexture = null;
        step = STEP.TEX_LOAD_REQUEST;
    }
}
