/*
 * Drives a background made of two UITexture layers and an Animation. Textures picked by
 * TEXTURE_TYPE are fetched once in Initialize and assigned at once. Textures given by path are
 * assigned at once if their bundle is loaded; otherwise a small step machine in ProjectUpdate
 * requests the bundle and assigns it when ready. ProjectUpdate therefore has to keep being called
 * after SetTexture(string) for a deferred texture to appear.
 */
using UnityEngine;

public class ReGUIBgAnime : ProjectBehaviour
{

    public enum TEXTURE_TYPE
    {
        NONE,
        CHARQUEST
    }

    public enum ANIMATION_TYPE
    {
        CMN_FADE = 0,
    }

    private enum STEP 
    {
        TEX_LOAD_REQUEST=0,
        TEX_LOADING,
        FINISH
    }

    /// <summary>
    /// Indexed by TEXTURE_TYPE value, so its order must match the enum; the NONE entry is never
    /// loaded.
    /// </summary>
    public static string[] TEXTURE_PATH = new string[] 
                        {
                            //NONE
                            string.Empty,

                            //CHARQUEST
                            "Textures/BattleSelector/Bg/Bg_charquest",
                        };


    /// <summary>
    /// Indexed by ANIMATION_TYPE value.
    /// </summary>
    public static string[] ANIME_NAME = new string[]
                        {
                             "Bg_cmn_fade",
                        };

    STEP step;

    Animation anim;
    UITexture bg01;
    UITexture bg02;
    Object[] textures;

    string lastTexPath;
    bool isTex01;

	public override void Initialize()
	{
		this.gameObject.SetActive(true);

        anim = this.GetComponent<Animation>();
        bg01 = this.transform.Find("Bg01").gameObject.GetComponent<UITexture>();
        bg02 = this.transform.Find("Bg02").gameObject.GetComponent<UITexture>();

        // Sized to the enum count and filled from index 1, so index 0 stays null and
        // SetTexture(NONE, ...) clears the layer.
        textures = new Texture2D[System.Enum.GetNames(typeof(TEXTURE_TYPE)).Length];
        for (int i = 1; i < textures.Length; i++)
        {
            textures[i] = AssetUtil.GetAssetBundle( TEXTURE_PATH[i] );
        }

        // Stays idle until SetTexture(string) starts a deferred load.
        step = STEP.FINISH;
        lastTexPath = string.Empty;
        isTex01 = true;
	}

    public void ProjectUpdate()
    {
        switch (step)
        {
            case STEP.TEX_LOAD_REQUEST:
                // A load is started only if the bundle is neither loaded nor already loading, but
                // the step advances either way.
                if (!AssetUtil.CheckAssetBundleLoaded(lastTexPath) && !AssetUtil.IsLoadingAssetBundle(lastTexPath))
                {
                    AssetUtil.LoadAssetBundle(lastTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
                }
                step = STEP.TEX_LOADING;
                break;
                
            case STEP.TEX_LOADING:
                // Waits across frames until the bundle is loaded, then fills the layer chosen when
                // the load was requested; a null asset clears it.
                if (AssetUtil.CheckAssetBundleLoaded(lastTexPath))
                {
                    object loadObj = AssetUtil.GetAssetBundle(lastTexPath);

                    UITexture bg = isTex01 ? bg01 : bg02;
                    bg.mainTexture = (loadObj != null) ? (Texture)loadObj : null;

                    step = STEP.FINISH;
                }
                break;

            default:
                break;
        }
    }

    public void SetAnimation(ANIMATION_TYPE inType)
    {
        anim.Play( ANIME_NAME[(int)inType] );
    }

    public void SetTexture(TEXTURE_TYPE inType, bool is01)
    {
        if( is01 )
        {
            bg01.mainTexture = textures[(int)inType] as Texture2D;
        }
        else
        {
            bg02.mainTexture = textures[(int)inType] as Texture2D;
        }
    }

    public void SetTexture(string inPath, bool is01)
    {
        // A null or empty path leaves the textures and the load state unchanged.
        if( string.IsNullOrEmpty( inPath ) )
        {
            return;
        }
            
        lastTexPath = inPath;

        if( AssetUtil.CheckAssetBundleLoaded( lastTexPath ) )
        {
            if( is01 )
            {
                bg01.mainTexture = AssetUtil.GetAssetBundle( lastTexPath ) as Texture2D;
            }
            else
            {
                bg02.mainTexture = AssetUtil.GetAssetBundle( lastTexPath ) as Texture2D;
            }
        }
        else
        {
            // Only one deferred load is tracked, so a later call replaces lastTexPath and isTex01;
            // the target layer is blanked until the load finishes.
            step = STEP.TEX_LOAD_REQUEST;

            isTex01 = is01;
            if( is01 )
            {
                bg01.mainTexture = null;
            }
            else
            {
                bg02.mainTexture = null;
            }
        }
    }
}
