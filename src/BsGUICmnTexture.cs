/*
 * Shows a texture loaded from an asset bundle by path, plus an optional multiplayer info block
 * with a remaining-time label and a button that opens an event web page. SetData records a new
 * path, and ProjectUpdate requests the bundle, waits for it and sets it as the main texture.
 * ProjectUpdate also watches the common window's web jump state. On a guild ranking request it
 * opens a yes/no window and raises IsJumpRequest for other code to read and clear.
 * SetActive(false) drops the texture and unloads the bundles it requested.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BsGUICmnTexture : ProjectBehaviour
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
    private List<string> TexPathList;
    private string lastTexPath;

    // マルチ向けお知らせ
    private GameObject btnObj;
    /// <summary>
    /// Stays true until outside code resets it through IsJumpRequest.
    /// </summary>
    private bool isJumpRequest;         //遷移リクエストを送っている

    public bool IsJumpRequest
    {
        get { return isJumpRequest; }
        set { isJumpRequest = value; }
    }

    // 初期化
    public override void Initialize()
	{
		gameObject.SetActive( false );

		step = STEP.FINISH;

		tex = GetComponent<UITexture>();
		tex.mainTexture = null;

        TexPathList = new List<string>();
        lastTexPath = string.Empty;

        btnObj = ProjectUtil.findObj(transform, "Btn_pointinfo").gameObject;
        EventDelegate.Add(btnObj.GetComponent<UIButton>().onClick, ClickBtn);
	}// function Initialize

    public void ProjectUpdate()
    {
        switch (step)
        {
            case STEP.TEX_LOAD_REQUEST:
                // The path is recorded only when this component starts the load itself.
                if (AssetUtil.CheckAssetBundleLoaded(lastTexPath) == false && AssetUtil.IsLoadingAssetBundle(lastTexPath) == false)
                {
                    AssetUtil.LoadAssetBundle(lastTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
                    TexPathList.Add(lastTexPath);
                }
                step = STEP.TEX_LOADING;
                break;
            case STEP.TEX_LOADING:
                // テクスチャが読み込み終わった
                if (AssetUtil.CheckAssetBundleLoaded(lastTexPath))
                {
                    System.Object obj = AssetUtil.GetAssetBundle(lastTexPath);
                    // A null bundle leaves no texture; any other object is cast to Texture.
                    tex.mainTexture = obj == null ? null : (Texture)obj;
                    step = STEP.FINISH;
                }
                break;
        }

        //クエストをやっていたページからお知らせクリックでジャンプ
        if (CmnWindow.GetInstance().mWebJumpState == BsWebView.STATE.REQUEST_GUILD_RANKING)
        {
            CmnWindow.GetInstance().SetWindowContents(
                flag: false, 
                title: "null_title", 
                txt: "null_text", 
                type: CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, 
                anim: true);

            // Clear the state so the window opens only once per request.
            CmnWindow.GetInstance().mWebJumpState = BsWebView.STATE.NONE;

            //リクエスト中
            isJumpRequest = true;
        }

        return;
    }

	// アクティブ状態の設定
	public void SetActive( bool isActive )
	{
		gameObject.SetActive( isActive );

		if( !isActive )
		{
			// テクスチャと、参照の開放を行う
			tex.mainTexture = null;

            // With lastTexPath null, the loop below unloads and drops every recorded non-null
            // path, and the next SetData reloads even the same path.
            lastTexPath = null;
			step = STEP.FINISH;

            // 古いのを解放
            for (int i = 0;i < TexPathList.Count;i++)
            {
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

            return;
		}// if
	}// function SetActive

    // マルチ専用infoのアクティブセット
    public void SetActiveMulti( bool isActive )
    {
        ProjectUtil.findObj(transform,"MultiInfo").gameObject.SetActive(isActive);
    }

	// データをセットする
	public void SetData( string texPath )
	{
        //同じならセット終了
        if (lastTexPath == texPath) return;

        //パスを記録
        lastTexPath = texPath;

        //アタッチされているテクスチャを解放
		tex.mainTexture = null;
		// A repeat of the current path has already returned above and kept its texture; otherwise
		// the next ProjectUpdate starts the load.
		step = STEP.TEX_LOAD_REQUEST;

        return;
	}// function SetData

    // マルチ専用infoのデータセット
    public void SetDataMulti( string text,TimeSpan span,bool isEvent)
    {
        Transform info = ProjectUtil.findObj(transform,"MultiInfo");
        
        //開催時間を日時分に変更
        int d = (int)span.TotalDays;
        // Values are truncated to whole units: 1 day 5 hours gives 1日, 3 h 20 m gives 3時間 and 45
        // min gives 45分. Days are capped at 99.
        int h = (int)span.TotalHours;
        int m = (int)span.TotalMinutes;
        string timeText = string.Empty;
        if( d > 0)
        {
            d = Mathf.Clamp(d, 1, 99);
            timeText += d.ToString();
            timeText += "日";
        }
        else if( h > 0)
        {
            timeText += h.ToString();
            timeText += "時間";
        }
        else
        {
            timeText += m.ToString();
            timeText += "分";
        }

        ProjectUtil.findObj(info, "num_term").GetComponent<UILabel>().text = timeText;
        ProjectUtil.findObj(info, "txt_bossinfo").GetComponent<UILabel>().text = text;
        // The event info button is shown only for events.
        btnObj.SetActive(isEvent);
    }
    public void ClickBtn()
    {
        // A relative page path, opened with isDirectUrl false.
        string url = "qreventinfo/index.html";
        string title= "イベント告知";

        if(string.IsNullOrEmpty(title) == false)
        {
            SoundManager.Play("srb_se_click", false);
            CmnWindow.GetInstance().SetCmnWindowWebOpen(
                true, 
                url: url, 
                title: title, 
                isDirectUrl: false);
        }
        
        SoundManager.Play("srb_se_click", false);
    }
};// class BsGUICmnTexture
