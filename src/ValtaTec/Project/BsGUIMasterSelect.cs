/*
 * Runs a panel with three buttons that each start the MULTI quest category's chapter list through
 * the phase manager, using a different pair of flags per button. Initialize(BsPhaseManager) must
 * run first: it finds the Btn_Recruit, Btn_Join and Btn_Solo children, wires their click handlers
 * and hides the panel. SetActive shows or hides the panel, with or without an animation, and every
 * show re-evaluates which buttons are enabled and rebuilds the schedule label. An animated hide
 * only finishes once ProjectUpdate, which the owner has to call repeatedly, sees the out animation
 * stop.
 */
using System;
using System.Collections.Generic;

namespace ValtaTec.Project
{
    /*
     * @class BsGUIMasterSelect
     * マスター項目選択
     */
    public class BsGUIMasterSelect : ProjectBehaviour
	{
		/// <summary>
		/// Set only by Initialize(BsPhaseManager); the parameterless Initialize leaves it null, so
		/// UpdateBtnState needs the overload to have run.
		/// </summary>
		BsPhaseManager phaseManager;

        // マスター選択ボタン
        UnityEngine.GameObject masterButtonObj;
		// サテライトボタン
		UnityEngine.GameObject satelliteButtonObj;
        // シングルボタン
        UnityEngine.GameObject singleButtonObj;

        // アニメーション
        UnityEngine.Animation anim;
        /// <summary>
        /// True from the start of "Sq_Cmn_out" until ProjectUpdate sees the animation stop and
        /// deactivates the object.
        /// </summary>
        bool isOutAnim;

		//--------------------------------------------
		// ボタン表示
		//--------------------------------------------
		void UpdateBtnState()
		{
			bool enableMaster = false;
			bool enableSatellite = false;
			BsConstans.QUEST_CATEGORY world = BsConstans.QUEST_CATEGORY.MULTI;
			List<ChapterData> chapterList = this.phaseManager.AllQuestList[(int)world];
			// A flag turns on if any single chapter is open in that mode, so an empty chapter list
			// leaves every button disabled.
			for (int i = 0; i < chapterList.Count; i++) {
				if (chapterList[i].IsOpenMulti(true)) {
					enableMaster = true;
				}
				if (chapterList[i].IsOpenMulti(false)) {
					enableSatellite = true;
				}
			}
            this.masterButtonObj.GetComponent<UIButton>().isEnabled = enableMaster;
			this.satelliteButtonObj.GetComponent<UIButton>().isEnabled = enableMaster;
            this.singleButtonObj.GetComponent<UIButton>().isEnabled = enableSatellite;

            //GILDマルチの場合は通常マルチを隠し、ギルドマルチのみ表示する
            this.singleButtonObj.SetActive(! this.phaseManager.IsGuildMulti);
			
			DateTime	now = TimeManager.Now;
			MultiModeSchedule multiModeData = DataManager.GetAllQuestData().getMultiModeSchedule();
			
			bool	inPeriod = multiModeData.isModeEnableByQrEvent(now);
			
			// The "nun_open" object is shown only outside the enabled period, and its label lists
			// the daily time windows.
			ProjectUtil.findObj(this.transform, "nun_open").gameObject.SetActive(! inPeriod);
			
			string timeZoneStr = string.Empty;
			if(multiModeData.modeEnablePeriodList != null){
				
				// Each period adds "HH:mm～HH:mm", with "/" between periods; for example,
				// 09:00–10:00 and 20:00–21:00 give "09:00～10:00/20:00～21:00". A null list leaves
				// the label empty.
				for(int i = 0 ; i < multiModeData.modeEnablePeriodList.Count; i++){
					MultiModeSchedule.Period	period = multiModeData.modeEnablePeriodList[i];
					if(i != 0){
						timeZoneStr += "/";
					}
					
					DateTime	dt = period.startTime;
					timeZoneStr += dt.Hour.ToString("D2") + ":" + dt.Minute.ToString("D2");
					timeZoneStr += "～";
					dt = period.endTime;
					timeZoneStr += dt.Hour.ToString("D2") + ":" + dt.Minute.ToString("D2");
				}
			}
			ProjectUtil.findObj(this.transform, "nun_open").GetComponent<UILabel>().text = timeZoneStr;
		}
		
		
		//--------------------------------------------
		// 初期化
		//--------------------------------------------
		public override void Initialize()
		{
			// 何もしない
        }
		//--------------------------------------------
		// 初期化
		//--------------------------------------------
		public void Initialize(BsPhaseManager inPhaseManager)
		{
			this.phaseManager = inPhaseManager;

            // マスター選択ボタン
            this.masterButtonObj = this.transform.Find("Btn_Recruit").gameObject;
			// サテライトボタン
			this.satelliteButtonObj = this.transform.Find("Btn_Join").gameObject;
            // シングルボタン
            this.singleButtonObj = this.transform.Find("Btn_Solo").gameObject;
            // The handlers are attached here once, so the Click methods depend on phaseManager
            // being assigned just above.
            EventDelegate.Add(this.masterButtonObj.GetComponent<UIButton>().onClick, this.ClickMaster);
			EventDelegate.Add(this.satelliteButtonObj.GetComponent<UIButton>().onClick, this.ClickSatellite);
            EventDelegate.Add(this.singleButtonObj.GetComponent<UIButton>().onClick, this.ClickSingle);

            // The panel starts hidden and waits for SetActive(true).
            this.gameObject.SetActive(false);

			this.masterButtonObj.SetActive(true);
			this.satelliteButtonObj.SetActive(true);
            this.singleButtonObj.SetActive(true);

            // アニメーション
            this.anim = GetComponent<UnityEngine.Animation>();
            this.isOutAnim = false;
		}
		//------------------------------------------------------------
		// プロジェクト固有の時間変化による更新
		//------------------------------------------------------------
		public void ProjectUpdate()
		{
			// 移動アニメーションが終了していたら非表示
			if (this.isOutAnim && !this.anim.isPlaying) {
				// 非表示
                this.SetActive(false, false);

				// フラグリセット
				this.isOutAnim = false;
			}
		}
		//--------------------------------------------------------
		//マスターマルチ開始
		//--------------------------------------------------------
		public void ClickMaster()
		{
			// The three handlers differ only in the last two flags: master (true, false),
			// satellite (false, false), single (true, true).
			this.phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.MULTI, 0, true, false);
            SoundManager.Play("srb_se_click", false);
        }
		//--------------------------------------------------------
		//サテライトマルチ開始
		//--------------------------------------------------------
		public void ClickSatellite()
		{
			this.phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.MULTI, 0, false, false);
            SoundManager.Play("srb_se_click", false);
        }
        //--------------------------------------------------------
        //シングルマルチ開始
        //--------------------------------------------------------
        public void ClickSingle()
        {
            this.phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.MULTI, 0, true, true);
            SoundManager.Play("srb_se_click", false);
        }

        public void SetActive(bool isActive, bool isAnim = true)
        {
            // アニメーション再生
            if (isAnim)
            {
                if (isActive)
                {
                    // Setting alpha to 0.01 makes the sprite start almost transparent before the
                    // in animation plays.
                    var color = this.transform.GetComponent<UISprite>().color;
                    color.a = 0.01f;
                    this.transform.GetComponent<UISprite>().color = color;
                    this.gameObject.SetActive(true);
                    this.anim.Play("Sq_Cmn_in");
                    // Clearing the flag stops a still-pending out animation from making
                    // ProjectUpdate hide the panel that was just shown.
                    this.isOutAnim = false;
                }
                else
                {
                    this.anim.Play("Sq_Cmn_out");
                    this.isOutAnim = true;
                }
            }
            // 即時反映
            else
            {
                this.gameObject.SetActive(isActive);
            }

            // Button state is refreshed on every show, animated or not, so enablement and the
            // schedule reflect the current time.
            if(isActive)
            {
                UpdateBtnState();
            }
        }
    }
}
