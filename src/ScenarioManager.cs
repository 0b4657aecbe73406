/*
 * Loads a scenario asset and preloads the sounds, backgrounds and characters its rows refer to. It
 * then runs the scenario frame by frame through ProjectUpdate. Initialize must succeed before
 * ProjectUpdate is called. Rows of the current seat run in order through DoOrder and DoOrderParts
 * until a row sets a wait in waitParam. While a wait is set, InputUpdate sends each frame to the
 * matching Input method. That method ends the wait with GoNextIndex and ResetParam, and row
 * execution then resumes. The row cursor, wait state, voice playback and auto-advance timer are
 * fields shared by all these methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// シナリオ管理クラス
/// </summary>
public class ScenarioManager
{
    //**************************************************
    //定数定義
    //**************************************************

    /// <summary>
    /// 読み込み状態
    /// </summary>
    enum STEP
    {
        /// <summary>
        /// First step: it holds until the current scene's asset bundles are no longer loading, and
        /// then registers the cue sheets.
        /// </summary>
        None,


        /// <summary>
        /// Rows run in this step. ProjectUpdate leaves None with step++, so Update must come
        /// directly after None.
        /// </summary>
        Update
    };

    //**************************************************
    //非公開メンバ
    //**************************************************

    /// <summary>
    /// シナリオゲームオブジェクト
    /// </summary>
    private ScenarioData scenarioData;    //シナリオゲームオブジェクト
    /// <summary>
    /// Index into scenarioData.seatDatas. Together with rowIndex it is the cursor to the next row
    /// to run. When the last row of the last seat has advanced, seatIndex equals the seat count.
    /// </summary>
    private int seatIndex;
    /// <summary>
    /// Index into RowDatas of the seat at seatIndex. JUMP and SELECT rows move it directly, and
    /// GoNextIndex moves it forward.
    /// </summary>
    private int rowIndex;                 //動作行

    /// <summary>
    /// Shared wait state. DoOrder* methods set type and flags, and the Input* method chosen by type
    /// clears them with ResetParam.
    /// </summary>
    private WaitParam waitParam;          //動作待ちパラメータ
    /// <summary>
    /// Character index shown at each POSITION_TYEP slot, or -1 when the slot is empty. DoOrderChara
    /// writes it, and DoOrderText reads it to shade the characters who are not speaking.
    /// </summary>
    private int[] dispCharaIndex;         //表示キャラ

    private ScenarioGUIManager guiManager;//GUI管理スクリプト
    /// <summary>
    /// Playback of the most recent voice. It is stopped before a new voice plays and when text or
    /// narration advances.
    /// </summary>
    private CriAtomExPlayback lastVoice;  //ボイスプレイバック
    /// <summary>
    /// The voice name that PlayVoice replays when it is called without a name. If it is empty, the
    /// auto-advance timer can start without waiting for a voice to finish.
    /// </summary>
    private string lastVoiceName;         //再生中ボイス名
    /// <summary>
    /// Only this last sound effect can be stopped by an SE row with value 0.
    /// </summary>
    private CriAtomExPlayback lastSe;     //効果音プレイバック

    /// <summary>
    /// One dictionary per seat that maps the row index of each TEXT or NARRATION row to its 1-based
    /// order among those rows. It drives the progress gauge.
    /// </summary>
    private List<Dictionary<int, int>> textIndexList; //文章番号リスト
    /// <summary>
    /// Copied each frame from the auto toggle in the GUI.
    /// </summary>
    private bool isAuto;                  //オートONフラグ
    /// <summary>
    /// True while the auto-advance countdown is running. The text and narration waits share it.
    /// </summary>
    private bool isAutoCount;             //オートカウントフラグ
    /// <summary>
    /// Seconds left in the auto countdown. It is decremented in InputText and InputNarration.
    /// </summary>
    private float autoWaitTime;           //オートカウント秒数
    /// <summary>
    /// The value autoWaitTime is reset to each time a countdown starts.
    /// </summary>
    private float autoWaitStartTime;      //オートカウント開始時秒数設定値

    /// <summary>
    /// Created by an AUTH row only when that row asks for it, and destroyed by InputAuth when
    /// playback ends.
    /// </summary>
    private GameObject authStageObj;      //アクストオブジェクト（背景生成用）
    private GameObject authSkyObj;        //アクストオブジェクト（空生成用）

    /// <summary>
    /// Holds a STEP value as an int.
    /// </summary>
    private int step;

    /// <summary>
    /// Recomputed every frame in ProjectUpdate. Without a key press, a true value makes text and
    /// narration complete and advance.
    /// </summary>
    private bool isFast;                  //高速実行フラグ

    //**************************************************
    //公開プロパティ
    //**************************************************

    /// <summary>
    /// シナリオ情報取得
    /// </summary>
    public ScenarioData ScenarioData
    {
        get
        {
            return this.scenarioData;
        }
    }

    /// <summary>
    /// 現在の座席番号取得
    /// </summary>
    public int SeatIndex
    {
        // Seat whose rows are currently running.
        get
        {
            return this.seatIndex;
        }
    }

    //**************************************************
    //メンバ関数定義
    //**************************************************

    /// <summary>
    /// ロード
    /// </summary>
    public bool Initialize(string id, ScenarioGUIManager inGuiManager)
    {
        // Instantiates the scenario asset by id. Failure here or a missing ScenarioData component
        // makes Initialize return false, with the rest of the state not set up.
        GameObject tmpObj = AssetUtil.InstantiateAssetBundle(id);
        if (tmpObj == null)
        {
            Debug.LogError("シナリオ用オブジェクトが見つかりません(ScenarioManager.cs)");
            return false;
        }

        this.scenarioData = tmpObj.GetComponent<ScenarioData>();
        if (this.scenarioData == null)
        {
            Debug.LogError("シナリオ用コンポーネントが見つかりません(ScenarioManager.cs)");
            return false;
        }

        //キューシートリストかロード
        if (scenarioData.cueSheetList != null)
        {
            foreach (string name in this.scenarioData.cueSheetList)
            {
                // Empty entries and the literal "none" mean no cue sheet, so they are skipped here
                // and again in ProjectUpdate.
                if (!String.IsNullOrEmpty(name) && name != ("none"))
                {
                    // Only loads the sound data for the current scene type. The cue sheet itself
                    // is registered in ProjectUpdate after bundle loading finishes.
                    AssetUtil.LoadSound(name, SceneManager.GetInstance().Scene.GetType());
                }
            }
        }

        //テキスト番号リストとBGM、BG読み込み
        this.textIndexList = new List<Dictionary<int, int>>();
        // One pass per seat. It preloads the BGM and BG assets its rows use and numbers its text
        // rows. For example, rows [BG, TEXT, SE, NARRATION] give the map {1:1, 3:2}.
        for (int i = 0; i < this.scenarioData.seatDatas.Count; ++i)
        {
            Dictionary<int, int> textDic = new Dictionary<int, int>();

            //1から番号を振る
            int textNum = 1;

            //番号を格納する
            ScenarioSheetData data = scenarioData.seatDatas[i];
            for (int j = 0; j < data.RowDatas.Count; ++j)
            {
                ScenarioRowData order = data.RowDatas[j];

                //BGM
                if (order.orderType == ScenarioConstans.ORDER_TYEP.BGM)
                {
                    if (order.intParam[0] != 0)
                    {
                        // BGM value 0 means stop, which DoOrderBgm handles without an asset, so
                        // nothing is preloaded for it.
                        AssetUtil.LoadSound(ScenarioConstans.BgmName[order.intParam[0]], SceneManager.GetInstance().Scene.GetType());
                    }
                }
                //BG
                else if (order.orderType == ScenarioConstans.ORDER_TYEP.BG)
                {
                    // Preloads the bundle named in strParam[1], the same name DoOrderBg later
                    // passes to dispBg.
                    AssetUtil.LoadAssetBundle(order.strParam[1], SceneManager.GetInstance().Scene.GetType());
                }
                //テキスト
                else if (order.orderType == ScenarioConstans.ORDER_TYEP.TEXT
                    || order.orderType == ScenarioConstans.ORDER_TYEP.NARRATION)
                {
                    // The key is the row index j, so DoOrderText and DoOrderNarration can look up
                    // the current rowIndex directly. Add throws if a key repeats, but j is unique
                    // within a seat.
                    textDic.Add(j, textNum);
                    ++textNum;
                }
            }

            // textIndexList gets its own copy of the seat's map, made from textDic.
            this.textIndexList.Add(new Dictionary<int, int>(textDic));

            // The seat's outline text has the user-name placeholder replaced once, at load time.
            scenarioData.seatDatas[i].outLineText = this.ChangeTag(scenarioData.seatDatas[i].outLineText);
        }

        //キャラクターの読み込み情報を取得
        foreach (ScenarioCharData data in this.scenarioData.charDatas)
        {
            // Preloads the bundle for each character listed in the scenario, whether or not a CHAR
            // row uses it.
            AssetUtil.LoadAssetBundle(data.dataPath, SceneManager.GetInstance().Scene.GetType());
        }

        //値初期化
        this.seatIndex = 0;
        this.rowIndex = 0;

        this.waitParam = new WaitParam();
        this.waitParam.ResetParam();

        // One slot per POSITION_TYEP value. Each slot starts at -1, meaning no character is shown
        // there.
        this.dispCharaIndex = new int[System.Enum.GetNames(typeof(ScenarioConstans.POSITION_TYEP)).Length];
        for (int i = 0; i < this.dispCharaIndex.Length; ++i)
        {
            this.dispCharaIndex[i] = -1;
        }

        this.guiManager = inGuiManager;
        this.lastVoice = new CriAtomExPlayback();
        this.lastSe = new CriAtomExPlayback();

        this.step = (int)STEP.None;

        //高速化
        this.isFast = false;

        //オート
        this.isAuto = false;
        this.isAutoCount = false;
        this.autoWaitTime = 0;
        // The auto countdown starts from the first entry of AUTO_WAIT_TIME_RATE.
        this.autoWaitStartTime = ScenarioConstans.AUTO_WAIT_TIME_RATE[0];

        this.authStageObj = null;
        this.authSkyObj = null;

        return true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public bool ProjectUpdate(float deltaTime)
    {
        // Returns true when the scenario has finished or was skipped, and false while it should
        // keep being called.
        switch (this.step)
        {
            case (int)STEP.None:
                // Cue sheets and voice sheets are registered only after no asset bundle is loading
                // for the current scene type, so the loads started in Initialize are complete.
                if (!AssetUtil.IsLoadingAssetBundle(SceneManager.GetInstance().Scene.GetType()))
                {
			        // Sound
			        if (scenarioData.cueSheetList != null)
			        {
				        foreach (string name in scenarioData.cueSheetList)
				        {
					        if (!String.IsNullOrEmpty(name) && name != ("none"))
					        {
						        SoundManager.LoadCueSheet(name);
					        }
				        }
			        }

			        // VOICE
			        if (scenarioData.authCueList != null)
			        {
				        foreach (int num in scenarioData.authCueList)
				        {
					        // Each voice cue number is padded to four digits. For example, 12
					        // becomes "cv_0012".
					        SoundManager.LoadCueSheet("cv_" + string.Format("{0:D4}", num));
				        }
			        }

                    // Advances to Update on the frame after loading completes.
                    this.step++;
                }
                break;

            case (int)STEP.Update:
                // Auto mode follows the GUI toggle every frame, so the player can switch it at any
                // time.
                this.isAuto = this.guiManager.GetAutoIncetance().IsOn;
                
                //シナリオからのスキップが可能か
                if (!this.scenarioData.ImpossibleSkip)
                {
                    //スキップ可能ならスキップボタンを押せるようにする
                    this.guiManager.GetSkipIncetance().SetActive(true);

                    //終了するなら処理を終了する
                    if (this.guiManager.GetOutLineIncetance().IsSkip)
                    {
                        return true;
                    }
                    // A skip from the outline or the log ends the scenario at once; these checks
                    // run only when the scenario allows skipping.
                    if (this.guiManager.GetLogIncetance().IsSkip)
                    {
                        return true;
                    }
                }
                
                //高速化判定
                this.isFast = false;
                // Either Control key, or a long touch on the text or narration window, turns fast
                // mode on for this frame. A SELECT wait then turns it off again, so fast mode
                // cannot pick a choice.
                this.isFast |= Input.GetKey(KeyCode.RightControl);
                this.isFast |= Input.GetKey(KeyCode.LeftControl);
                this.isFast |= this.guiManager.GetTextWindowIncetance().GetIsLongTouch();
                this.isFast |= this.guiManager.GetNarrationIncetance().GetIsLongTouch();

                //セレクト待ってる時は高速化は早めに切る
                this.isFast &= (this.waitParam.type != ScenarioConstans.ORDER_TYEP.SELECT);

                //キー入力
                this.InputUpdate(deltaTime);

                //表示を切り替える
                bool isDispFast = isFast;
                // The fast indicator is hidden in auto mode, because InputText takes the auto
                // branch whenever no key is pressed, and then isFast has no effect.
                isDispFast &= !this.guiManager.GetAutoIncetance().IsOn;
                this.guiManager.GetFastDispIncetance().SetActive(isDispFast);

                //時間経過処理
                if (this.waitParam.IsAnyWait())
                {
                    // InputUpdate runs before this check, so input is handled even while waiting.
                    // Only row execution is held back until the wait is cleared.
                    break;
                }
                
                //アウトライン中はなにもしない
                if (this.guiManager.GetOutLineIncetance().IsDisp || this.guiManager.GetLogIncetance().gameObject.activeInHierarchy)
                {
                    // Rows are paused while the outline is displayed or the log window is active.
                    break;
                }

                //データ更新処理
                if (this.DoOrder())
                {
                    // DoOrder returns true as long as rows remained when it was called. This holds
                    // even if it ran the last one, so the end is reported on the next frame.
                    break;
                }
                // DoOrder found no row left, so the scenario has finished.
                return true;
        }

        return false;
    }

    /// <summary>
    /// キー入力更新
    /// </summary>
    /// <param name="deltaTime"></param>
    private void InputUpdate(float deltaTime)
    {
        // Dispatches on the current wait type. Any other type, including an empty wait, receives
        // no input handling.
        switch (this.waitParam.type)
        {
            case ScenarioConstans.ORDER_TYEP.SELECT:
                this.InputSelect();
                break;

            case ScenarioConstans.ORDER_TYEP.TEXT:
                this.InputText(deltaTime);
                break;

            case ScenarioConstans.ORDER_TYEP.WAIT:
                this.InputWait(deltaTime);
                break;

            case ScenarioConstans.ORDER_TYEP.NARRATION:
                this.InputNarration(deltaTime);
                break;

            case ScenarioConstans.ORDER_TYEP.AUTH:
                this.InputAuth(deltaTime);
                break;

            case ScenarioConstans.ORDER_TYEP.MOVIE:
                this.InputMovie(deltaTime);
                break;
        }
    }

    /// <summary>
    /// 実行などのインデックスが残っているか判定
    /// </summary>
    /// <returns></returns>
    private bool RestAnyOrder()
    {
        // The seat check comes first so that seatDatas is never indexed past its end. The && stops
        // evaluation before the row count is read.
        if (this.scenarioData.seatDatas.Count > seatIndex
            && scenarioData.seatDatas[this.seatIndex].RowDatas.Count > rowIndex)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指示処理
    /// </summary>
    /// <returns></returns>
    private bool DoOrder()
    {
        // Runs rows one after another in a single frame until a row needs to wait or no rows
        // remain.
        bool isNext = false;

        while (true)
        {
            //設定された座席番号が座席数を超える場合は終了する
            if (!this.RestAnyOrder())
            {
                break;
            }
            // Set once any row is found, so the caller can tell "ran something" apart from
            // "already at the end".
            isNext = true;

            //データの割り当て
            if (this.scenarioData.seatDatas.Count <= this.seatIndex)
            {
                break;
            }

            // Rows run in this order: execute the row, then ask whether it stops, then move on. A
            // stopping row therefore leaves rowIndex on itself, and its Input method advances past
            // it later.
            ScenarioRowData data = this.scenarioData.seatDatas[this.seatIndex].RowDatas[this.rowIndex];

            this.DoOrderParts(data);

            //止めるか
            if (this.IsStopOrder(data))
            {
                break;
            }

            // A JUMP row has already set rowIndex to its target, so this step resumes on the row
            // after the target. For example, a jump to 10 continues at row 11.
            this.GoNextIndex();
        }

        // True if at least one row existed when the loop started.
        return isNext;
    }

    /// <summary>
    /// 処理を止めるか
    /// </summary>
    /// <param name="data">行データ</param>
    /// <returns>true:のときに処理を終了</returns>
    private bool IsStopOrder(ScenarioRowData data)
    {
        bool isStop = false;

        switch (data.orderType)
        {
            case ScenarioConstans.ORDER_TYEP.TEXT:
                // A TEXT row stops only if it has text and is not a hide-window row (intParam[4]
                // == 0). These are the same conditions under which DoOrderText sets a wait.
                if (data.strParam[0] != string.Empty && data.intParam[4] == 0)
                {
                    isStop = true;
                }
                break;

            case ScenarioConstans.ORDER_TYEP.AUTH:
                // An AUTH row stops only when it actually started playback and set its wait.
                isStop = (this.waitParam.type == ScenarioConstans.ORDER_TYEP.AUTH);
                break;

            case ScenarioConstans.ORDER_TYEP.MOVIE:
            case ScenarioConstans.ORDER_TYEP.SELECT:
            case ScenarioConstans.ORDER_TYEP.WAIT:
                // These rows always set a wait in DoOrderParts, so execution must stop here.
                isStop = true;
                break;

            case ScenarioConstans.ORDER_TYEP.NARRATION:
                // Empty narration shows nothing to wait for, so execution continues without
                // stopping.
                if (data.strParam[0] != string.Empty)
                {
                    isStop = true;
                }
                break;
        }

        return isStop;
    }

    /// <summary>
    /// それぞれの処理
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderParts(ScenarioRowData data)
    {
        switch (data.orderType)
        {
            //処理なし（飛び先に使おうとしたら何もしない）
            case ScenarioConstans.ORDER_TYEP.LABEL:
                // A LABEL is only a jump target and has no effect.
                break;

            //飛び先の行の座席と行を指定して実行
            case ScenarioConstans.ORDER_TYEP.JUMP:
                // DoOrderJump sets rowIndex to the target. DoOrder's following GoNextIndex then
                // moves one row further.
                this.DoOrderJump(data);
                break;

            case ScenarioConstans.ORDER_TYEP.SELECT:
                this.DoOrderSelect(data);
                break;

            //テキスト：テキスト動作
            case ScenarioConstans.ORDER_TYEP.TEXT:
                this.DoOrderText(data);
                break;

            //BG：背景読み込み
            case ScenarioConstans.ORDER_TYEP.BG:
                this.DoOrderBg(data);
                break;

            //キャラ：キャラ読み込み
            case ScenarioConstans.ORDER_TYEP.CHAR:
                this.DoOrderChara(data);
                break;

            //フィルタエフェクト
            case ScenarioConstans.ORDER_TYEP.EFFECT:
                this.DoOrderEffect(data);
                break;

            //全体エフェクト
            case ScenarioConstans.ORDER_TYEP.ALL_EFFECT:
                this.DoOrderAllEffect(data);
                break;

            //BGM
            case ScenarioConstans.ORDER_TYEP.BGM:
                this.DoOrderBgm(data);
                break;

            //Se(なり続けると止める処理が出来ないので、最後に再生したものだけ止める。)
            case ScenarioConstans.ORDER_TYEP.SE:
                this.DoOrderSe(data);
                break;

            //WAIT
            case ScenarioConstans.ORDER_TYEP.WAIT:
                this.DoOrderWait(data);
                break;

            case ScenarioConstans.ORDER_TYEP.ALL_FADE:
                this.DoOrderAllFade(data);
                break;

            //チビモード切り替え
            case ScenarioConstans.ORDER_TYEP.MODE_CHANGE:
                this.DoOrderModeChange(data);
                break;

            //カラフル指定
            case ScenarioConstans.ORDER_TYEP.COLORFUL:
                this.DoOrderColorful(data);
                break;

            //全体アニメ指示
            case ScenarioConstans.ORDER_TYEP.ALL_ANIME:
                this.DoOrderAllAnime(data);
                break;

            //ウィンドウアニメ指示
            case ScenarioConstans.ORDER_TYEP.WINDOW_ANIME:
                this.DoOrderWindowAnime(data);
                break;

            //背景追加エフェクト指定
            case ScenarioConstans.ORDER_TYEP.BG_EFFECT:
                this.DoOrderBgEffect(data);
                break;

            //ナレーション
            case ScenarioConstans.ORDER_TYEP.NARRATION:
                this.DoOrderNarration(data);
                break;
                
            //場所名
            case ScenarioConstans.ORDER_TYEP.PLACE_NAME:
                this.DoOrderPlaceName(data);
                break;

            //アクスト
            case ScenarioConstans.ORDER_TYEP.AUTH:
                this.DoOrderAuth(data);
                break;

            //ムービー再生
            case ScenarioConstans.ORDER_TYEP.MOVIE:
                this.DoOrderMovie(data);
                break;
        }
    }

    /// <summary>
    /// 次のインデックスに進める
    /// </summary>
    private void GoNextIndex()
    {
        //設定された座席が無い場合はエラー回避用に存在しない行を返す
        if (this.scenarioData.seatDatas.Count <= this.seatIndex)
        {
            return;
        }
        //末尾行かを判定
        if (scenarioData.seatDatas[this.seatIndex].RowDatas.Count > this.rowIndex + 1)
        {
            // Still inside the current seat, so the cursor moves to the next row.
            this.rowIndex++;
        }
        else
        {
            //末尾行→次の座席の末尾行というように進めていく
            this.seatIndex++;
            // After a seat's last row, execution continues at row 0 of the next seat. Moving past
            // the final seat makes RestAnyOrder false, which ends the scenario.
            rowIndex = 0;
        }
    }

    /// <summary>
    /// 一括行作成
    /// </summary>
    /// <returns>追加された終了時点での行の長さ</returns>
    public int MakeSkipLog()
    {
        // The value returned is this count, read before the skipped lines are added.
        int logCnt = this.guiManager.GetLogIncetance().GetLogNum();

        //行を一行進めて行く
        int nextRowIndex = 0;
        // During a pending SELECT, logging starts at the SELECT row itself, so its choice is
        // logged. Otherwise the current row was already logged when it ran, so logging starts at
        // the following row.
        if (this.waitParam.isWaitInput
            && this.waitParam.type == ScenarioConstans.ORDER_TYEP.SELECT)
        {
            nextRowIndex = this.rowIndex;
        }
        else
        {
            nextRowIndex = this.rowIndex + 1;
        }

        //設定された座席が無い場合はエラー回避用に存在しない行を返す
        if (this.scenarioData.seatDatas.Count <= this.seatIndex)
        {
            return logCnt;
        }

        // Only the current seat is logged. The loop follows jumps and always takes the first
        // choice's branch.
        for (; nextRowIndex < this.scenarioData.seatDatas[this.seatIndex].RowDatas.Count; ++nextRowIndex)
        {
            ScenarioRowData data = this.scenarioData.seatDatas[this.seatIndex].RowDatas[nextRowIndex];

            switch (data.orderType)
            {
                //テキスト
                case ScenarioConstans.ORDER_TYEP.TEXT:

                    string nameStr = string.Empty;
                    if (data.intParam[0] >= 0)
                    {
                        // A negative character index means the line has no speaker name.
                        nameStr = scenarioData.charDatas[data.intParam[0]].dispName;
                    }

                    string textStr = data.strParam[0];

                    //オートログテキスト作成
                    textStr = this.ChangeTag(textStr);

                    // "none" marks a line without voice. It is replaced in the row data itself, so
                    // every later reader sees null.
                    if (data.strParam[1] == "none")
                    {
                        data.strParam[1] = null;
                    }

                    this.guiManager.GetLogIncetance().AddText(nameStr, textStr, data.strParam[1]);
                    break;

                //選択肢
                case ScenarioConstans.ORDER_TYEP.SELECT:
                    this.guiManager.GetLogIncetance().AddSelect(data.strParam[0]);
                    // Follows the first choice's target. The loop's ++ then moves to the row after
                    // it, just as DoOrder does when it resumes after a jump.
                    nextRowIndex = data.intParam[2];
                    break;

                //ナレーション
                case ScenarioConstans.ORDER_TYEP.NARRATION:
                    if (data.strParam[1] == "none")
                    {
                        data.strParam[1] = null;
                    }
                    this.guiManager.GetLogIncetance().AddNaration(data.strParam[0], data.strParam[1]);
                    break;

                //飛び先指示
                case ScenarioConstans.ORDER_TYEP.JUMP:
                    // Same jump rule as during play: the row after intParam[1] is logged next.
                    nextRowIndex = data.intParam[1];
                    break;
            }
        }

        // Returns the log count as it was before the skipped lines were appended, not the count
        // after.
        return logCnt;
    }

    /// <summary>
    /// Puts the player's name in place of the fixed placeholder run in the text. The name is
    /// wrapped in the colour-style tags "[199900]" and "[-]". The fixed default name is used
    /// instead when the memories mode is open, when there is no user data, or when the user's name
    /// is empty.
    /// </summary>
    private string ChangeTag(string inText)
    {
        string str = inText;

        //ユーザーネーム(本名/ニックネーム)対処
        string userName = "アレン";
        if (!DataManager.GetCloseModeState().IsOpenMemories()
            && DataManager.GetUserData() != null
            && !string.IsNullOrEmpty(DataManager.GetUserData().name))
        {
            userName = DataManager.GetUserData().name;
        }

        //イベントデータの決められた文字列をユーザー名に変換 ※※※※※※※※※※
        str = str.Replace("※※※※※※※※※※", "[199900]" + userName + "[-]");

		// Returns the text with every placeholder occurrence replaced; text without the
		// placeholder comes back unchanged.
		return str;
    }

    #region 各行の表示処理

    /// <summary>
    /// 指定行に飛ぶ
    /// </summary>
    private void DoOrderJump(ScenarioRowData data, int index = -1)
    {
        // An explicit index (from InputSelect) takes priority over the row's intParam[1]. Callers
        // always follow this with GoNextIndex.
        if (index >= 0)
        {
            this.rowIndex = index;
        }
        else if(data != null)
        {
            // Only rowIndex changes, so a jump stays within the current seat.
            this.rowIndex = data.intParam[1];
        }
    }
    
    /// <summary>
    /// セレクト開始
    /// </summary>
    private void DoOrderSelect(ScenarioRowData data)
    {
        //選択肢開始
        this.guiManager.GetSelectIncetance().StartSelect(data.strParam[0], data.strParam[1], data.floatParam[0] > 0 ? true : false);
        // The SELECT wait keeps both choices' target rows and texts, so InputSelect can jump and
        // log the chosen one after the GUI reports it.
        this.waitParam.type = ScenarioConstans.ORDER_TYEP.SELECT;
        this.waitParam.isWaitInput = true;

        //選んだ選択肢の飛び先を記録しておく
        this.waitParam.jumpRows[0] = data.intParam[2];
        // jumpRows and jumpText index 0 and 1 match the first and second choice strings passed to
        // StartSelect.
        this.waitParam.jumpRows[1] = data.intParam[3];
        this.waitParam.jumpText[0] = data.strParam[0];
        this.waitParam.jumpText[1] = data.strParam[1];
    }

    /// <summary>
    /// セレクトの入力待ち
    /// </summary>
    private void InputSelect()
    {
        // Returns at once unless a SELECT is waiting for input.
        if (!this.waitParam.isWaitInput)
        {
            return;
        }


        //選択情報を取得
        int checkCode = this.guiManager.GetSelectIncetance().SelectedRow;
        // A negative SelectedRow means nothing has been chosen yet. Otherwise the value picks the
        // jumpRows and jumpText entry.
        if (checkCode >= 0)
        {
            // Jumps to the chosen target. GoNextIndex then resumes on the row after it.
            this.DoOrderJump(null, this.waitParam.jumpRows[checkCode]);

            this.guiManager.GetLogIncetance().AddSelect(this.waitParam.jumpText[checkCode]);

            // Waits are reset only after the jump and advance, so DoOrder in this same frame can
            // already run the chosen branch.
            this.GoNextIndex();
            this.waitParam.ResetParam();
            return;
        }
    }

    /// <summary>
    /// 文章表示
    /// </summary>
    private void DoOrderText(ScenarioRowData data)
    {
        // A positive intParam[4] only hides the text window. No wait is set, and IsStopOrder lets
        // execution continue.
        if (data.intParam[4] > 0)
        {
            this.guiManager.GetTextWindowIncetance().gameObject.SetActive(false);
            return;
        }
        // Otherwise the window is shown again before the line is displayed.
        this.guiManager.GetTextWindowIncetance().gameObject.SetActive(true);

        string nameStr = string.Empty;
        // intParam[0] is the speaker's index into charDatas; a negative value means no speaker
        // name is shown.
        if (data.intParam[0] >= 0)
        {
            nameStr = scenarioData.charDatas[data.intParam[0]].dispName;
        }

        //内容変換
		string textStr = data.strParam[0];
		
		//用語等置き換え
		textStr = this.ChangeTag(textStr);

        // intParam[1] and intParam[2] are cast to the text effect and text size without a range
        // check.
        this.guiManager.GetTextWindowIncetance().dispText(nameStr, textStr, (ScenarioConstans.TEXT_EFFECT_TYPE)data.intParam[1], (ScenarioConstans.TEXT_SIZE_TYPE)data.intParam[2]);

        if (data.strParam[1] == "none")
        {
            data.strParam[1] = null;
        }

        // A voice exists only if strParam[1] is still non-empty after the "none" conversion. The
        // voice button is shown or hidden to match.
        bool isVoice = !String.IsNullOrEmpty(data.strParam[1]);

        if (isVoice)
        {
            // 音声再生
            this.PlayVoice(data.strParam[1]);
        }

        this.guiManager.GetTextWindowIncetance().SetActiveVoiceButton(isVoice, data.strParam[1]);

        // The line goes into the log as it is displayed, with the user name already replaced.
        this.guiManager.GetLogIncetance().AddText(nameStr, textStr, data.strParam[1]);

        //色変更
        if (data.intParam[3] == 1 && data.intParam[0] >= 0)
        {
            //他の人はカゲ色に
            for (int i = 0; i < System.Enum.GetNames(typeof(ScenarioConstans.POSITION_TYEP)).Length; ++i)
            {
                // When intParam[3] is 1, every slot showing the speaker gets normal colour and all
                // other slots, empty ones included, get shadow.
                if (this.dispCharaIndex[i] == data.intParam[0])
                {
                    this.guiManager.GetGuiCharManagerIncetance().SetColorEffect((ScenarioConstans.POSITION_TYEP)i, ScenarioConstans.CHAR_EFFECT_COLOR_TYPE.NORMAL);
                }
                else
                {
                    this.guiManager.GetGuiCharManagerIncetance().SetColorEffect((ScenarioConstans.POSITION_TYEP)i, ScenarioConstans.CHAR_EFFECT_COLOR_TYPE.SHADOW);
                }
            }
		}

        //話進度を表示
        float nowRate = 1.0f;
        // A seat with no text rows shows a full gauge.
        if (this.textIndexList[seatIndex].Count > 0)
        {
            // Progress is this row's 1-based text order divided by the seat's total text rows. For
            // example, the third of four gives 3/4 = 0.75.
            nowRate = (float)this.textIndexList[this.seatIndex][this.rowIndex] / (float)this.textIndexList[this.seatIndex].Count;
        }
        this.guiManager.GetGaugeIncetance().SetFillAmount(nowRate);

        // Empty text sets no wait, which matches IsStopOrder letting such a row continue.
        if (data.strParam[0] != string.Empty)
        {
            //待ち状態へ行き先をキャッシュする
            this.waitParam.type = ScenarioConstans.ORDER_TYEP.TEXT;
            this.waitParam.isWaitInput = true;
            this.waitParam.isWaitDispText = true;
        }
    }

    /// <summary>
    /// テキストの入力待ち
    /// </summary>
    /// <param name="deltaTime"></param>
    private void InputText(float deltaTime)
    {
        // Returns at once once both the typing wait and the input wait are over.
        if (!this.waitParam.isWaitDispText && !this.waitParam.isWaitInput)
        {
            return;
        }

        // Typing counts as finished when the window stops displaying. After that the next marker
        // is shown.
        if (!this.guiManager.GetTextWindowIncetance().isDisplayingNow())
        {
            this.waitParam.isWaitDispText = false;
        }
        this.guiManager.GetTextWindowIncetance().SetDispNext(!waitParam.isWaitDispText);

        // Return, keypad Enter or a touch on the window counts as one press.
        bool flag = false;
        flag |= Input.GetKeyDown(KeyCode.Return);
        flag |= Input.GetKeyDown(KeyCode.KeypadEnter);
        flag |= this.guiManager.GetTextWindowIncetance().GetTouch();

        if (isAuto && !flag)
        {
            //最初に入った時にスタートタイマーを起動する
            //秒数が経過したら、オートにする

            if (isAutoCount)
            {
                // The countdown uses TimeManager.DeltaTime, not the deltaTime parameter. For
                // example, starting from 1.5 with 0.5 s frames, it falls below zero on the fourth
                // frame.
                autoWaitTime -= TimeManager.DeltaTime;

                //時間経過したら全て飛ばして次の行へ
                if (autoWaitTime < 0)
                {
                    // When time is up, the code falls through to the press handling below, as if
                    // the player had pressed.
                    isAutoCount = false;
                    autoWaitTime = 0;
                }
                else
                {
                    //時間経過が終わってなければ何もしない
                    return;
                }
            }
            else
            {
                //最初のガードは文字列が終わって無いとき
                if (!this.waitParam.isWaitDispText)
                {
                    //二つ目のガードは、ボイス再生中
                    if (string.IsNullOrEmpty(lastVoiceName) || lastVoice.GetStatus() == CriAtomExPlayback.Status.Removed)
                    {
                        // The countdown starts only after typing is finished and the last voice is
                        // gone, or when no voice name is set.
                        isAutoCount = true;
                        autoWaitTime = autoWaitStartTime;
                    }
                }
                // In auto mode, a frame without a press never advances directly; it only starts or
                // continues the timer.
                return;
            }
        }
        else if (!flag && !isFast)
        {
            //スキップしない時は早めに抜ける。した時は全てスキップ(解除)
            return;
        }

        //フラグが停止したら時間はゼロに
        isAutoCount = false;
        // Any press, fast frame or expired timer cancels the countdown, so the next line starts
        // its own.
        autoWaitTime = 0;

        //表示中のテキストがあればそれを全て表示する
        if (this.waitParam.isWaitDispText)
        {
            // The first press during typing only completes the text. A second press, or the next
            // fast frame, advances.
            this.guiManager.GetTextWindowIncetance().dispFull();
            this.waitParam.isWaitDispText = false;
        }
        //表示結果待ちだったら、次に行く
        else if (this.waitParam.isWaitInput)//待ち状態を抜け出すときに次の行へ行くように
        {
            // Moving past the TEXT row here lets DoOrder run the following rows in the same frame,
            // once ResetParam has cleared the wait.
            this.GoNextIndex();
            this.waitParam.ResetParam();
            this.guiManager.GetTextWindowIncetance().SetDispNext(false);
            // Stops the line's voice so that it does not carry over into the next row.
            SoundManager.Stop(this.lastVoice);
        }
    }

	/// <summary>
	/// 背景表示
	/// </summary>
	private void DoOrderBg(ScenarioRowData data)
	{
		// The background image is set even when the effect value below is out of range.
		this.guiManager.GetBgDispIncetance().dispBg(data.strParam[1]); //先に画像を読み込んで
		bool flag = true;
		int length = System.Enum.GetNames(typeof(ScenarioConstans.BG_EFFECT_TYPE)).Length;
		// The effect is applied only when intParam[0] lies within BG_EFFECT_TYPE. intParam[1] is
		// cast to a speed without a check.
		flag &= (data.intParam[0] >= 0 && data.intParam[0] < length);
		if (flag)
		{
			//エフェクトを割り当て
			this.guiManager.GetBgDispIncetance().setEffect((ScenarioConstans.BG_EFFECT_TYPE)data.intParam[0], (ScenarioConstans.SPEED_TYEP)data.intParam[1]);
		}
	}
	
    /// <summary>
    /// キャラ表示
    /// </summary>
    private void DoOrderChara(ScenarioRowData data)
    {
		//エフェクトを割り当て
		this.guiManager.GetGuiCharManagerIncetance().DispChar((ScenarioConstans.POSITION_TYEP)data.intParam[2], scenarioData.charDatas[data.intParam[0]].dataPath);
        bool flag = true;
        int length = System.Enum.GetNames(typeof(ScenarioConstans.CHAR_EFFECT_TYPE)).Length;
        // intParam[0] is the character index, [1] the effect, [2] the position and [3] the speed.
        // Only the effect is range-checked; the slot is then recorded in dispCharaIndex.
        flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
        if (flag)
        {
			//エフェクトを割り当て
			this.guiManager.GetGuiCharManagerIncetance().SetCharEffect((ScenarioConstans.POSITION_TYEP)data.intParam[2], (ScenarioConstans.CHAR_EFFECT_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[3]);
        }

        //表示中のキャラのインデックスを記憶しておく
        this.dispCharaIndex[data.intParam[2]] = data.intParam[0];
    }

    /// <summary>
    /// intParam[0] chooses the layer: OVER uses the over-effect set, and any other value uses the
    /// under-effect set. intParam[1] is the effect, [2] the position, [3] the speed, and [4] the
    /// EFFECT_POS, used for under effects only.
    /// </summary>
    private void DoOrderEffect(ScenarioRowData data)
    {
        // An out-of-range effect value in intParam[1] is ignored silently.
        if (data.intParam[0] == (int)ScenarioConstans.EFFECT_LAYER_TYPE.OVER)
        {
            bool flag = true;
            int length = System.Enum.GetNames(typeof(ScenarioConstans.OVER_EFFECT_TYPE)).Length;
            flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
            if (flag)
            {
            //エフェクトを割り当て
            this.guiManager.GetEffectManagerIncetance().
                        SetOverEffect((ScenarioConstans.POSITION_TYEP)data.intParam[2], (ScenarioConstans.OVER_EFFECT_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[3]);
            }
        }
        else
        {
            bool flag = true;
            int length = System.Enum.GetNames(typeof(ScenarioConstans.UNDER_EFFECT_TYPE)).Length;
            flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
            if (flag)
            {
				//エフェクトを割り当て
				this.guiManager.GetEffectManagerIncetance().
					SetUnderEffect((ScenarioConstans.POSITION_TYEP)data.intParam[2], (ScenarioConstans.UNDER_EFFECT_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[3], (ScenarioConstans.EFFECT_POS)data.intParam[4]);
			}
        }
    }

    /// <summary>
    /// Whole-screen variant: intParam[0] is the layer, [1] the effect type (range-checked) and [2]
    /// the speed. No position is involved.
    /// </summary>
    private void DoOrderAllEffect(ScenarioRowData data)
    {
        if (data.intParam[0] == (int)ScenarioConstans.EFFECT_LAYER_TYPE.OVER)
        {
            bool flag = true;
            int length = System.Enum.GetNames(typeof(ScenarioConstans.ALL_OVER_EFFECT_TYPE)).Length;
            flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
            if (flag)
            {
				//エフェクトを割り当て
				this.guiManager.GetAllEffectIncetance().
					SetOverEffect((ScenarioConstans.ALL_OVER_EFFECT_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[2]);
            }
        }
        else
        {
            bool flag = true;
            int length = System.Enum.GetNames(typeof(ScenarioConstans.ALL_UNDER_EFFECT_TYPE)).Length;
            flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
            if (flag)
            {
				//エフェクトを割り当て
				this.guiManager.GetAllEffectIncetance().
					SetUnderEffect((ScenarioConstans.ALL_UNDER_EFFECT_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[2]);
			}
        }
    }

    /// <summary>
    /// アニメーション中の枠。
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderWindowAnime(ScenarioRowData data)
    {
        // Only values inside WINDOW_TYPE start a window animation; other values do nothing.
        bool flag = true;
        int length = System.Enum.GetNames(typeof(ScenarioConstans.WINDOW_TYPE)).Length;
        flag &= (data.intParam[0] >= 0 && data.intParam[0] < length);
        if (flag)
        {
			//エフェクトを割り当て
			this.guiManager.GetWindowAnimeIncetance().
				SetAnime((ScenarioConstans.WINDOW_TYPE)data.intParam[0]);
        }
    }

    /// <summary>
    /// Adds an extra background effect; intParam[0] outside BG_ADD_EFFECT_TYPE is ignored.
    /// </summary>
    private void DoOrderBgEffect(ScenarioRowData data)
    {
        bool flag = true;
        int length = System.Enum.GetNames(typeof(ScenarioConstans.BG_ADD_EFFECT_TYPE)).Length;
        flag &= (data.intParam[0] >= 0 && data.intParam[0] < length);
        if (flag)
        {
			//エフェクトを割り当て
			this.guiManager.GetBgDispIncetance().
				SetAddEffect((ScenarioConstans.BG_ADD_EFFECT_TYPE)data.intParam[0]);
        }
    }

    /// <summary>
    /// 音を鳴らす
    /// </summary>
    private void DoOrderBgm(ScenarioRowData data)
    {
        // intParam[0] must be a valid BGM_TYPE index, otherwise the row is ignored. Value 0 means
        // stop.
        int length = System.Enum.GetNames(typeof(ScenarioConstans.BGM_TYPE)).Length;

        //読み込める値か判断
        if (!(data.intParam[0] >= 0 && data.intParam[0] < length))
        {
            return;
        }

        //停   止
        if (data.intParam[0] == 0)
        {
            //一応ストップ
            SoundManager.StopBGM();
        }
        //再生
        else if (data.intParam[1] == 0)
        {
            // intParam[1] selects the mode: 0 plays at once, 1 crossfades, and 2 fades out. The
            // fade time comes from BgmSpeed[intParam[2]], and any other mode does nothing.
            SoundManager.PlayBGM(ScenarioConstans.BgmName[data.intParam[0]]);
        }
        //クロスフェード再生
        else if (data.intParam[1] == 1)
        {
            // Crossfade playback uses BgmSpeed[intParam[2]] as its fade value.
            SoundManager.PlayBGM(ScenarioConstans.BgmName[data.intParam[0]], 0, ScenarioConstans.BgmSpeed[data.intParam[2]], 0);
        }
        //停止(フェードあり)
        else if (data.intParam[1] == 2)
        {
            // Fade-out stop; unlike value 0, this takes a speed.
            SoundManager.StopBGM(ScenarioConstans.BgmSpeed[data.intParam[2]]);
        }
    }

    /// <summary>
    /// Out-of-range values do nothing. 0 stops the last effect, and any other value plays the
    /// effect and replaces lastSe.
    /// </summary>
    private void DoOrderSe(ScenarioRowData data)
    {
        int length = System.Enum.GetNames(typeof(ScenarioConstans.SE_TYPE)).Length;

        //読み込める値か判断
        if (!(data.intParam[0] >= 0 && data.intParam[0] < length))
        {
        }
        //停止(現在鳴っているやつ全部止める方法が見つからず。)
        else if (data.intParam[0] == 0)
        {
            // Only the playback kept in lastSe stops; earlier effects keep playing.
            SoundManager.Stop(this.lastSe);
        }
        //音を鳴らす
        else
        {
            // The new playback replaces lastSe, so an older one can no longer be stopped by a row.
            this.lastSe = SoundManager.Play(ScenarioConstans.SeName[data.intParam[0]]);
        }
    }

    private void DoOrderWait(ScenarioRowData data)
    {
        // A WAIT row holds execution for floatParam[0] seconds, counted down in InputWait.
        this.waitParam.type = ScenarioConstans.ORDER_TYEP.WAIT;
        this.waitParam.waitTime = data.floatParam[0];
    }

    private void InputWait(float deltaTime)
    {
        // The countdown runs only while time is left.
        if (this.waitParam.waitTime <= 0)
        {
            return;
        }

        // For example, 1.0 s at 60 frames per second finishes after about 60 frames.
        this.waitParam.waitTime -= deltaTime;
        // The moment time runs out, the cursor moves on and the wait clears, so later rows can run
        // in this frame.
        if (this.waitParam.waitTime <= 0)
        {
            //次に行く
            this.GoNextIndex();
            this.waitParam.ResetParam();
            return;
        }
    }

    /// <summary>
    /// Same layout as DoOrderAllEffect: intParam[0] is the layer, [1] the fade type (range-checked)
    /// and [2] the speed.
    /// </summary>
    private void DoOrderAllFade(ScenarioRowData data)
    {
        if (data.intParam[0] == (int)ScenarioConstans.EFFECT_LAYER_TYPE.OVER)
        {
            bool flag = true;
            int length = System.Enum.GetNames(typeof(ScenarioConstans.ALL_OVER_FADE_TYPE)).Length;
            flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
            if (flag)
            {
                //エフェクトを割り当て
                this.guiManager.GetAllFadeIncetance().
                    SetOverFade((ScenarioConstans.ALL_OVER_FADE_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[2]);
            }
        }
        else
        {
            bool flag = true;
            int length = System.Enum.GetNames(typeof(ScenarioConstans.ALL_UNDER_FADE_TYPE)).Length;
            flag &= (data.intParam[1] >= 0 && data.intParam[1] < length);
            if (flag)
            {
                //エフェクトを割り当て
                this.guiManager.GetAllFadeIncetance().
                    SetUnderFade((ScenarioConstans.ALL_UNDER_FADE_TYPE)data.intParam[1], (ScenarioConstans.SPEED_TYEP)data.intParam[2]);
            }
        }
    }

    /// <summary>
    /// モードチェンジ
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderModeChange(ScenarioRowData data)
    {
        // intParam[0] is cast to MODE_TYPE without a range check.
        this.guiManager.GetGuiCharManagerIncetance().ChangeMode((ScenarioConstans.MODE_TYPE)data.intParam[0]);
    }

    /// <summary>
    /// カラフル
    /// </summary>
    private void DoOrderColorful(ScenarioRowData data)
    {
        // Values outside COLORFUL_TYPE are ignored.
        bool flag = true;
        int length = System.Enum.GetNames(typeof(ScenarioConstans.COLORFUL_TYPE)).Length;
        flag &= (data.intParam[0] >= 0 && data.intParam[0] < length);
        if (flag)
        {
            //エフェクトを割り当て
            this.guiManager.GetColorfulIncetance().SetColorful((ScenarioConstans.COLORFUL_TYPE)data.intParam[0]);
        }
    }

    /// <summary>
    /// 全体アニメーション
    /// </summary>
    private void DoOrderAllAnime(ScenarioRowData data)
    {
        // Values outside ALL_ANIME_TYPE are ignored.
        bool flag = true;
        int length = System.Enum.GetNames(typeof(ScenarioConstans.ALL_ANIME_TYPE)).Length;
        flag &= (data.intParam[0] >= 0 && data.intParam[0] < length);
        if (flag)
        {
            //エフェクトを割り当て
            this.guiManager.GetAllAnimeIncetance().SetAnime((ScenarioConstans.ALL_ANIME_TYPE)data.intParam[0]);
        }
    }

    /// <summary>
    /// ナレーション
    /// </summary>
    private void DoOrderNarration(ScenarioRowData data)
    {
        // The narration window is shown here and hidden again only when InputNarration advances.
        this.guiManager.GetNarrationIncetance().gameObject.SetActive(true);

        string textStr = data.strParam[0];

		//用語等置き換え
		textStr = this.ChangeTag(textStr);

        // Narration has no speaker, effect or size parameters; only the text with the name
        // replaced is shown.
        this.guiManager.GetNarrationIncetance().dispText(textStr);

        if (data.strParam[1] == "none")
        {
            data.strParam[1] = null;
        }

        // Voice handling follows DoOrderText, except that narration shows no voice button.
        bool isVoice = !String.IsNullOrEmpty(data.strParam[1]);

        if (isVoice)
        {
            this.PlayVoice(data.strParam[1]);
        }

        // The log receives the converted text.
        this.guiManager.GetLogIncetance().AddNaration(textStr, data.strParam[1]);

        //話進度を表示
        float nowRate = 1.0f;
        // Uses the same gauge formula as text rows, because Initialize numbered NARRATION rows
        // together with TEXT rows.
        if (this.textIndexList[seatIndex].Count > 0)
        {
            nowRate = (float)this.textIndexList[this.seatIndex][this.rowIndex] / (float)this.textIndexList[this.seatIndex].Count;
        }
        this.guiManager.GetGaugeIncetance().SetFillAmount(nowRate);

        // Empty narration sets no wait, matching IsStopOrder.
        if (data.strParam[0] != string.Empty)
        {
            //待ち状態へ行き先をキャッシュする
            this.waitParam.type = ScenarioConstans.ORDER_TYEP.NARRATION;
            this.waitParam.isWaitInput = true;
            this.waitParam.isWaitDispText = true;
        }
    }

    /// <summary>
    /// ナレーションの入力待ち
    /// </summary>
    /// <param name="deltaTime"></param>
    private void InputNarration(float deltaTime)
    {
        // Same flow as InputText, but it drives the narration window.
        if (!this.waitParam.isWaitDispText && !this.waitParam.isWaitInput)
        {
            return;
        }

        // Typing counts as finished once the narration window stops displaying; no next marker is
        // used here.
        if (!this.guiManager.GetNarrationIncetance().isDisplayingNow())
        {
            this.waitParam.isWaitDispText = false;
        }

        // A press is Return, keypad Enter or a touch on the narration window.
        bool flag = false;
        flag |= Input.GetKeyDown(KeyCode.Return);
        flag |= Input.GetKeyDown(KeyCode.KeypadEnter);
        flag |= this.guiManager.GetNarrationIncetance().GetTouch();

        //ナレーションは常にオートで進める
        bool isAutoNarration = true;

        // Narration always takes the auto path when nothing is pressed, whatever the auto toggle
        // says. isFast is checked only in the branch below.
        if (isAutoNarration && !flag)
        {
            //最初に入った時にスタートタイマーを起動する
            //秒数が経過したら、オートにする

            if (isAutoCount)
            {
                // Shares isAutoCount and autoWaitTime with InputText; the only wait active is the
                // current one, so they do not clash.
                autoWaitTime -= TimeManager.DeltaTime;

                //時間経過したら全て飛ばして次の行へ
                if (autoWaitTime < 0)
                {
                    isAutoCount = false;
                    autoWaitTime = 0;
                }
                else
                {
                    //時間経過が終わってなければ何もしない
                    return;
                }
            }
            else
            {
                //最初のガードは文字列が終わって無いとき
                if (!this.waitParam.isWaitDispText)
                {
                    //二つ目のガードは、ボイス再生中
                    if (string.IsNullOrEmpty(lastVoiceName) || lastVoice.GetStatus() == CriAtomExPlayback.Status.Removed)
                    {
                        // The timer starts only after typing is done and no voice is playing.
                        isAutoCount = true;
                        autoWaitTime = autoWaitStartTime;
                    }
                }
                // The frame that starts or checks the guards never advances.
                return;
            }
        }
        else if (!flag && !isFast)
        {
            //スキップしない時は早めに抜ける。した時は全てスキップ(解除)
            return;
        }

        //フラグが停止したら時間はゼロに
        isAutoCount = false;
        // Any press or expired timer resets the countdown.
        autoWaitTime = 0;

        //表示中のテキストがあればそれを全て表示する
        if (this.waitParam.isWaitDispText)
        {
            // The first press completes the narration text.
            this.guiManager.GetNarrationIncetance().dispFull();
            this.waitParam.isWaitDispText = false;
        }
        //表示結果待ちだったら、次に行く
        else if (this.waitParam.isWaitInput)//待ち状態を抜け出すときに次の行へ行くように
        {
            // Hides the narration window before advancing, so the next row starts with it closed.
            this.guiManager.GetNarrationIncetance().gameObject.SetActive(false);
            this.GoNextIndex();
            this.waitParam.ResetParam();
            SoundManager.Stop(this.lastVoice);
        }
    }

    /// <summary>
    /// 場所名
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderPlaceName(ScenarioRowData data)
    {
        // Place names also get the user-name replacement before display.
        string textStr = data.strParam[0];

		//用語等置き換え
		textStr = this.ChangeTag(textStr);
        // intParam[0] is cast to the place-name event type without a check.
        this.guiManager.GetPlaceNameIncetance().dispText(textStr, (ScenarioConstans.PLACE_NAME_EVENT_TYPE)data.intParam[0]);
    }

    /// <summary>
    /// オートウェート既定値設定
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderAutoWaitTime(ScenarioRowData data)
    {
        this.autoWaitStartTime = ScenarioConstans.AUTO_WAIT_TIME_RATE[data.intParam[0]];
    }

    /// <summary>
    /// アクスト
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderAuth(ScenarioRowData data)
    {
        //アイテムあるか
        ItemModel baseData = ItemUtil.GetItemModel(data.intParam[0]);
        // If the item, its character data, the skill object or the SoulArtsCode is missing, the
        // row does nothing and sets no wait. Play then runs straight on, because IsStopOrder does
        // not stop here without the wait.
        if (baseData == null)
        {
            // intParam[0] is the item id. The same number also forms the character asset path
            // below.
            return;
        }

        // Only an item whose model is a CharBaseData has the soulArts data needed here.
        CharBaseData charData = baseData as CharBaseData;
        if (charData == null)
        {
            return;
        }

        //ぴゅあぴゅあアクセス
        GameObject skillObj = CharBattleUtil.GetSkill(charData.soulArts.actionObjectName);
        // The skill object named by the character's soulArts provides the SoulArtsCode whose
        // authName is played.
        if (skillObj == null)
        {
            return;
        }
        // Once this check passes, playback is set up and the AUTH wait is always set.
        SoulArtsCode skillCode = skillObj.GetComponent<SoulArtsCode>();
        if (skillCode == null)
        {
            return;
        }

        //背景生成フラグが有効化されているか
        if (data.intParam[1] > 0)
        {
            //バンドル初期化
            this.authStageObj = AssetUtil.InstantiateAssetBundle(
                ScenarioConstans.AUTH_STAGE_NAME[data.intParam[1]]);
        }

        //空生成フラグが有効化されているか
        if (data.intParam[2] > 0)
        {
            //バンドル初期化
            this.authSkyObj = AssetUtil.InstantiateAssetBundle(
                ScenarioConstans.AUTH_SKY_NAME[data.intParam[2]]);

            //アクストレイヤー変更
            ProjectUtil.SetLayer(this.authSkyObj, LayerMask.NameToLayer("Auth"));
        }

        //エフェクトUIを非表示化
        this.guiManager.rootEffObj.SetActive(false);
        // The effect and UI roots stay hidden until InputAuth sees playback end.
        this.guiManager.rootUIObj.SetActive(false);
        
        //パラメータを作成
        AuthCharaData[] charaData = new AuthCharaData[1] { new AuthCharaData(
                "CharBattle/Char/ch_" + data.intParam[0].ToString("D4") + "_a", 1, "A")};    
        // The character path pads the item id to four digits. For example, 35 gives
        // "CharBattle/Char/ch_0035_a".
        AuthData authData = new AuthData(skillCode.authName, charaData, null);
        
        // Starts playback. InputAuth polls SceneAuth.isPlay to find when it ends.
        SceneAuth.play(authData, true, 17);

        // Setting the AUTH wait is what makes IsStopOrder stop execution at this row.
        this.waitParam.isWaitInput = true;
        this.waitParam.type = ScenarioConstans.ORDER_TYEP.AUTH;
    }

    /// <summary>
    /// アクストの入力待ち
    /// </summary>
    private void InputAuth(float deltaTime)
    {
        // Any touch stops playback. The isPlay check below can then advance in the same frame.
        if (InputManager.GetAnyTouchDown())
        {
            SceneAuth.stop();
        }
        // Once playback ends, for whatever reason, the row is finished and everything the AUTH row
        // set up is undone.
        if (!SceneAuth.isPlay())
        {
            //再生が終了したら次に行く
            this.GoNextIndex();
            this.waitParam.ResetParam();

            //追加で生成したオブジェクトがあれば削除する
            if (this.authStageObj != null)
            {
                // Objects exist only if the AUTH row asked for them. Clearing the fields keeps a
                // later AUTH row from destroying them twice.
                GameObject.Destroy(this.authStageObj);
                this.authStageObj = null;
            }
            if (this.authSkyObj != null)
            {
                GameObject.Destroy(this.authSkyObj);
                this.authSkyObj = null;
            }
            //エフェクトUIを再表示化
            this.guiManager.rootEffObj.SetActive(true);
            // Shows the roots again that DoOrderAuth hid.
            this.guiManager.rootUIObj.SetActive(true);
        }
    }

    /// <summary>
    /// ムービー
    /// </summary>
    /// <param name="data"></param>
    private void DoOrderMovie(ScenarioRowData data)
    {
        // intParam[0] is cast to MOVIE_TYPE.
        this.guiManager.MovieDisp(true, (ScenarioConstans.MOVIE_TYPE)data.intParam[0]);

        //入力待ちへ
        this.waitParam.isWaitInput = true;
        // The MOVIE wait ends only when InputMovie sees that playback has stopped.
        this.waitParam.type = ScenarioConstans.ORDER_TYEP.MOVIE;
    }

    /// <summary>
    /// ムービーの終了待ち
    /// </summary>
    private void InputMovie(float deltaTime)
    {
        //再生状態を監視もしくはスキップする
        if (!MovieController.IsPlay)
        {
            //再生が終了したら次に行く
            this.GoNextIndex();
            // The scenario resumes once MovieController.IsPlay is false; no input is read here.
            this.waitParam.ResetParam();
        }
    }
    #endregion

    /// <summary>
    /// Public, so the GUI can replay a voice. Any current voice stops first. With a name, it plays
    /// that voice and remembers the name; with no name, it replays the remembered one if there is
    /// one.
    /// </summary>
    public void PlayVoice(string inName = null)
    {
        // Stopping first means at most one voice from this manager plays at a time.
        SoundManager.Stop(this.lastVoice);

        // Passing a name also makes it the one replayed and the one the auto timer waits for.
        if (!string.IsNullOrEmpty(inName))
        {
            this.lastVoice = SoundManager.Play(inName);
            this.lastVoiceName = inName;
        }
        else if(!string.IsNullOrEmpty(this.lastVoiceName))
        {
            // Replays the remembered voice without changing lastVoiceName.
            this.lastVoice = SoundManager.Play(this.lastVoiceName);
        }
    }

    /// <summary>
    /// Sets the remembered voice without playing it. This changes what PlayVoice() replays, and
    /// whether auto-advance waits on lastVoice.
    /// </summary>
    public void SetVoiceName(string inName)
    {
        this.lastVoiceName = inName;
    }
}
