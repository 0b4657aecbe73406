/*
 * Builds the scenario recollection screen from the GUI_ScenarioRecollect bundle plus a separate
 * skip button, and hands out its panel components lazily. Each Get...Incetance getter adds its
 * component to a named child and initializes it on the first call, passing shared panels in
 * through the other getters so every panel sees the same texture, story and title instances.
 * ProjectUpdate updates each panel that is active in the hierarchy, hides the root during the hero
 * and miko info scenes and while a movie plays, and resets the shared confirmation window after a
 * button press. MovieDisp is handed to the mode select and skip panels as the callback that starts
 * and stops movies.
 */
using UnityEngine;

public class ReGUIManager
{
    RePhaseManager phaseManager = null;

    GameObject rootObj = null;
    GameObject modeSelectObj = null;
    GameObject charListObj = null;
    GameObject chapterListObj = null;
    GameObject questListObj = null;
    Camera mainCamera = null;
    Transform leftChapterTrf = null;
    GameObject bgObj = null;
    GameObject baseBgObj = null;
    GameObject movieSkipObj = null;

    ReGUIModeSelect modeSelect = null;
    ReGUICharList charList = null;
    ReGUIChapterList chapterList = null;
    ReGUIQuestList questList = null;

    ReGUIMainTexture mainTexture = null;
    ReGUICharTexture charTexture = null;
    ReGUICmnTexture cmnTexture = null;
    ReGUITitle title = null;
    ReGUIStory story = null;
    ReGUIBgAnime bgAnime = null;

    ReGUISkip skip = null;

    /// <summary>
    /// Set only by MovieDisp; ProjectUpdate reads it each frame to keep the root hidden during
    /// playback.
    /// </summary>
    bool isMoviePlaying = false;

    /// <summary>
    /// 各オブジェクト生成
    /// </summary>
    public void Initialize(RePhaseManager inPhaseManager)
    {
        // Must run before any getter or ProjectUpdate, since they all use the objects found here.
        // A child missing from the prefab makes the lookup lines throw NullReferenceException.
        phaseManager = inPhaseManager;

        //アセットからロード
        rootObj = AssetUtil.InstantiateAssetBundle("GUI_ScenarioRecollect");
        movieSkipObj = AssetUtil.InstantiateAssetBundle("Cmn_Btn_Skip");
        movieSkipObj.name = "movieSkipObj";
        // Parenting the skip button beside rootObj keeps it outside the root, so it stays visible
        // while the root is hidden for a movie.
        movieSkipObj.transform.SetParent(rootObj.transform.parent);

        mainCamera = rootObj.transform.Find("UICamera").GetComponent<Camera>();
        modeSelectObj = rootObj.transform.Find("RecollectTop").gameObject;
        charListObj = rootObj.transform.Find("Hero_All").gameObject;
        chapterListObj = rootObj.transform.Find("Right_Selector_Chapter").gameObject;
        questListObj = rootObj.transform.Find("Right_Selector_Quest").gameObject;
        leftChapterTrf = rootObj.transform.Find("Left_Chapter");

        bgObj = rootObj.transform.Find("BgAll").gameObject;
        baseBgObj = rootObj.transform.Find("Bg_Default").gameObject;
        

        //全てのオブジェクトをONにする
        //OFFにすると処理が走らないので、見えないだけにしておく
        rootObj.SetActive(true);
    }

    public void ProjectUpdate()
    {
        //更新
        if (GetModeSelectIncetance().gameObject.activeInHierarchy)
        {
            GetModeSelectIncetance().ProjectUpdate();
        }
        if (GetChapterListIncetance().gameObject.activeInHierarchy)
        {
            GetChapterListIncetance().ProjectUpdate();
        }
        if (GetQuestListIncetance().gameObject.activeInHierarchy)
        {
            GetQuestListIncetance().ProjectUpdate();
        }
        if (GetCharListIncetance().gameObject.activeInHierarchy)
        {
            GetCharListIncetance().ProjectUpdate();
        }
        if (GetBgAnimeIncetance().gameObject.activeInHierarchy)
        {
            GetBgAnimeIncetance().ProjectUpdate();
        }
        if (GetMainTextureIncetance().gameObject.activeInHierarchy)
        {
            GetMainTextureIncetance().ProjectUpdate();
        }
        if (GetCharTextureIncetance().gameObject.activeInHierarchy)
        {
            GetCharTextureIncetance().ProjectUpdate();
        }
        if (GetCmnTextureIncetance().gameObject.activeInHierarchy)
        {
            GetCmnTextureIncetance().ProjectUpdate();
        }
        if (GetTitleIncetance().gameObject.activeInHierarchy)
        {
            GetTitleIncetance().ProjectUpdate();
        }
        if (GetStoryIncetance().gameObject.activeInHierarchy)
        {
            GetStoryIncetance().ProjectUpdate();
        }
        if (GetSkipIncetance().gameObject.activeInHierarchy)
        {
            GetSkipIncetance().ProjectUpdate();
        }

        //マイルームシーンの間はすべて非表示にする(BackKeyPhaseに入った時点で表示状態が変わるので、ここで判定を行う)
        bool isOff = false;
        // Each scene counts only once Fade is false; for example, with SceneHeroInfo live and no
        // fade, isOff becomes true.
        isOff |= SceneManager.GetInstance().IsLiveScene(typeof(SceneHeroInfo)) && !SceneManager.GetInstance().Fade;
        isOff |= SceneManager.GetInstance().IsLiveScene(typeof(SceneMikoInfo)) && !SceneManager.GetInstance().Fade;
        isOff |= isMoviePlaying;
        // activeSelf equal to isOff means the root is out of step, for example active while isOff
        // is true, so the root is switched only then and not every frame.
        if (rootObj.activeSelf == isOff)
        {
            rootObj.SetActive(!isOff);
        }

        //第二回週年記念イベントに伴い外部SNSコネクトポップアップを表示した際に閉じる前で
        //ボタンを押すとフリーズしてしまう不具合があったので対応
        if (CmnWindow.GetInstance().isActive())
        {
            // While the window is up, any OK or NO press is followed here by a call with false as
            // the first argument and placeholder title and text.
            if (CmnWindow.GetInstance().BtnOK || CmnWindow.GetInstance().BtnNO)
            {
                CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
            }
        }
    }

    public ReGUIModeSelect GetModeSelectIncetance()
    {
        if(modeSelect == null)
        {
            modeSelect = modeSelectObj.AddComponent<ReGUIModeSelect>();
            //Initializeに実体取るとメソッドが限定的になる(インスタンスだけ作る)
            modeSelect.Initialize(phaseManager, GetMainTextureIncetance(), MovieDisp);
        }
        return modeSelect;
    }
    public ReGUICharList GetCharListIncetance()
    {
        if(charList == null)
        {
            charList = charListObj.AddComponent<ReGUICharList>();
            charList.Initialize(phaseManager, mainCamera);
        }
        return charList;
    }
    public ReGUIChapterList GetChapterListIncetance()
    {
        if(chapterList == null)
        {
            chapterList = chapterListObj.AddComponent<ReGUIChapterList>();
            // These getters create the shared panels if needed, so the chapter and quest lists
            // receive the same instances.
            chapterList.Initialize(phaseManager, GetMainTextureIncetance(), GetCharTextureIncetance(), GetCmnTextureIncetance(), GetStoryIncetance(), mainCamera);
        }
        return chapterList;
    }
    public ReGUIQuestList GetQuestListIncetance()
    {
        if(questList == null)
        {
            questList = questListObj.AddComponent<ReGUIQuestList>();
            questList.Initialize(phaseManager, GetCharTextureIncetance(), GetCmnTextureIncetance(), GetStoryIncetance(), GetTitleIncetance(), mainCamera);
        }
        return questList;
    }

    public ReGUIMainTexture GetMainTextureIncetance()
    {
        if(mainTexture == null)
        {
            mainTexture = leftChapterTrf.Find("Main_Texture").gameObject.AddComponent<ReGUIMainTexture>();
            mainTexture.Initialize();
        }
        return mainTexture;
    }
    public ReGUICmnTexture GetCmnTextureIncetance()
    {
        if(cmnTexture == null)
        {
            cmnTexture = leftChapterTrf.Find("Cmn_Texture").gameObject.AddComponent<ReGUICmnTexture>();
            cmnTexture.Initialize();
        }
        return cmnTexture;
    }
    public ReGUICharTexture GetCharTextureIncetance()
    {
        if (charTexture == null)
        {
            charTexture = leftChapterTrf.Find("Char").gameObject.AddComponent<ReGUICharTexture>();
            charTexture.Initialize();
        }
        return charTexture;
    }
    public ReGUITitle GetTitleIncetance()
    {
        if(title == null)
        {
            title = leftChapterTrf.Find("ChapterTitle").gameObject.AddComponent<ReGUITitle>();
            title.Initialize();
        }
        return title;
    }
    public ReGUIStory GetStoryIncetance()
    {
        if (story == null)
        {
            story = leftChapterTrf.Find("Story").gameObject.AddComponent<ReGUIStory>();
            story.Initialize();
        }
        return story;
    }
    public ReGUIBgAnime GetBgAnimeIncetance()
    {
        if (bgAnime == null)
        {
            bgAnime = bgObj.AddComponent<ReGUIBgAnime>();
            bgAnime.Initialize();
        }
        return bgAnime;
    }
    /// <summary>
    /// OPテロップスキップ機能
    /// </summary>
    public ReGUISkip GetSkipIncetance()
    {
        if (skip == null)
        {
            skip = movieSkipObj.AddComponent<ReGUISkip>();
            skip.Initialize(MovieDisp);
        }
        return skip;
    }
    public enum MovieType
    {
        OP,
        ENDING,
        ENDING2
    }
    /// <summary>
    /// Uses the skip field directly, so GetSkipIncetance must have run first, which the getter
    /// calls in ProjectUpdate ensure; otherwise this throws NullReferenceException.
    /// </summary>
    public void MovieDisp(bool inDisp, MovieType inMovieType)
    {
        if (inDisp)
        {
            isMoviePlaying = true;
            rootObj.SetActive(false);
            skip.SetActive(true);
            string path = null;
            // Only the three MovieType values set a path; any other leaves it null, so the BGM
            // stops but nothing plays.
            switch (inMovieType)
            {
                case MovieType.OP:
                    path = AssetManager.MOVIE_OPENING;
                    break;
                case MovieType.ENDING:
                    path = AssetManager.MOVIE_ENDING;
                    break;
                case MovieType.ENDING2:
                    path = AssetManager.MOVIE_ENDING2;
                    break;
            }

            SoundManager.StopBGM();
            if (path != null)
            {
                MovieController.Play(path);
            }
        }
        else
        {
            // Ending a movie restores the root, hides the skip button, restarts the fixed menu BGM
            // and stops playback. Clearing isMoviePlaying keeps ProjectUpdate from hiding the root
            // again.
            isMoviePlaying = false;
            rootObj.SetActive(true);
            skip.SetActive(false);
            SoundManager.PlayBGM("srb_bgm010");
            MovieController.Stop();
        }
    }
}
