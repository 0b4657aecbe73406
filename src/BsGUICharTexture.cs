/*
 * Shows the large image panel for one character. SetData fills in the name, version, level and
 * four promotion marks, and queues the image path. ProjectUpdate then steps through a small state
 * machine: it requests the asset bundle if it is neither loaded nor loading, waits for it, and
 * applies it to the texture. Every path this component starts loading is recorded, and hiding
 * through SetActive unloads all recorded bundles except the latest. SetActive with animation
 * defers deactivation until ProjectUpdate sees the out animation end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BsGUICharTexture : ProjectBehaviour
{
	// 定数
	private enum STEP
	{
		TEX_LOAD_REQUEST,		// テクスチャ読み込みリクエスト
		TEX_LOADING,			// テクスチャ読み込み中
		FINISH,					// 読み込み完了
	};

	// 変数
	private STEP step;
	private UITexture tex;
    /// <summary>
    /// Paths this component started loading, kept so they can be unloaded later.
    /// </summary>
    private List<string> TexPathList;
    private string lastTexPath;

    private Animation anim;
    private bool isOutAnim;

	// 初期化
	public override void Initialize()
	{
		gameObject.SetActive( false );

		step = STEP.FINISH;

		tex = transform.Find("CharImage").GetComponent<UITexture>();
		tex.mainTexture = null;
		// Each panel gets its own material built from the SRB/CardKira shader.
		tex.material = new Material(Shader.Find( "SRB/CardKira" ));
		tex.gameObject.SetActive( false );
		ProjectUtil.findObj(transform,"img_namebase").gameObject.SetActive(true);

		gameObject.gameObject.SetActive( false );

        TexPathList = new List<string>();
        lastTexPath = string.Empty;

        anim = GetComponent<Animation>();
        isOutAnim = false;

		return;
	}// function Initialize

    public void ProjectUpdate()
    {
        if (isOutAnim && anim.isPlaying == false)
        {
            SetActive(false, false);
            isOutAnim = false;
        }

        switch (step)
        {
            case STEP.TEX_LOAD_REQUEST:
                // Loads and records the path only when no load is finished or pending, so a
                // present path is not requested twice; the step advances either way.
                if(AssetUtil.CheckAssetBundleLoaded(lastTexPath) == false && AssetUtil.IsLoadingAssetBundle(lastTexPath) == false)
                {
                    AssetUtil.LoadAssetBundle(lastTexPath, AssetManager.OWNER.SceneBattleSelector, 10);
                    TexPathList.Add(lastTexPath);
                }

                step = STEP.TEX_LOADING;
                break;
            case STEP.TEX_LOADING:
                // テクスチャが読み込み終わった
                if (AssetUtil.CheckAssetBundleLoaded(lastTexPath))
                {
                    System.Object obj = AssetUtil.GetAssetBundle(lastTexPath);
                    CharUtil.setTex(tex, obj, null, null);
                    tex.gameObject.SetActive(true);
                    step = STEP.FINISH;
                }
                break;
        }

        return;
    }

	// アクティブ状態の設定
	public void SetActive( bool isActive,bool isAnim=true)
	{
        // フェード
        if (isAnim)
        {
            if (isActive)
            {
                gameObject.SetActive(true);
                // Show the image straight away only if its load has already finished.
                tex.gameObject.SetActive(step == STEP.FINISH);
                anim.Play("Sq_Chara_in");

                isOutAnim = false;
            }
            else
            {
                anim.Play("Sq_Chara_out");
                isOutAnim = true;
            }
        }
        else
        {
            gameObject.SetActive(isActive);
        }

		if( !isActive )
		{
			// テクスチャと、参照の開放を行う
			tex.gameObject.SetActive( false );
			tex.mainTexture = null;


            // 古いのを解放
            // 最新の1つ以外は解放
            for (int i = 0; i < TexPathList.Count; i++)
            {
                // Keeps lastTexPath loaded. RemoveAt followed by i-- re-checks the entry that
                // shifted into slot i; for example, [a, b, last] ends as [last], with a and b
                // unloaded.
                if (TexPathList[i] == lastTexPath)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(TexPathList[i]) == false)
                {
                    AssetUtil.UnloadAssetBundle(TexPathList[i], AssetManager.OWNER.SceneBattleSelector, true);
                }
                TexPathList.RemoveAt(i);

                i--;
            }
		}// if
        return;
	}// function SetActive

	// データをセットする
	public void SetData( CharData inData )
	{
		// 読み込みパスの計算
		string texPath = "Textures/CharImage/Scenario/card_scenario_" + inData.id.ToString("D4");

        // The id is padded to four digits, so id 37 gives card_scenario_0037; the load itself
        // happens in ProjectUpdate.
        lastTexPath = texPath;

        //ロードリクエスト
		tex.gameObject.SetActive( false );
		tex.mainTexture = null;
		CharUtil.setTex(tex, null, null, null);
		step = STEP.TEX_LOAD_REQUEST;

		// テキストの設定
		ProjectUtil.findObj(transform,"txt_heroname").GetComponent<UILabel>().text = inData.charName;

		if (string.IsNullOrEmpty( inData.variationName ) == false)
		{
			ProjectUtil.findObj(transform,"txt_version").gameObject.SetActive( true );
			ProjectUtil.findObj(transform,"txt_version").GetComponent<UILabel>().text = inData.variationName;
		}
		else
		{
			ProjectUtil.findObj(transform,"txt_version").gameObject.SetActive( false );
		}

		ProjectUtil.findObj(transform,"num_lv").GetComponent<UILabel>().text = inData.userData.level.ToString();

		// ロータスビジョン
		for (int i = 0; i < 4; i ++)
		{
			// memori01 to memori04 show as active for each index below promoteNum; for example,
			// promoteNum 2 lights 01 and 02.
			UISprite spr = ProjectUtil.findObj(transform,"memori" + (i+1).ToString("D2")).GetComponent<UISprite>();
			if (inData.userData.promoteNum > i)
			{
				spr.spriteName = "hero_rebirth_memori_act";
			}
			else
			{
				spr.spriteName = "hero_rebirth_memori_nor";
			}
		}// for
        return;
	}// function SetData
};// class BsGUICharTexture
