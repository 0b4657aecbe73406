/*
 * Keeps a singleton table from each registered character GameObject to its Animation, its motion
 * name list and its playback state, and plays motions by type or by clip name. Motion types index
 * the name list from the character's MotionListData. PlayInternal crossfades or plays the clip and
 * records its AnimationState, an optional start time and an end time. ProjectUpdate must run every
 * frame: it stops clips that pass their requested end, and it switches animation speed between
 * zero and the stored speed when the system or game pause changes. GetInstance and Initialize must
 * run before RegistChara or any static method that reads inst.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// モーション管理クラス
/// </summary>
public class MotionManager
{
    public enum MOTION_KIND
    {
        NONE = 0,
        
        CHARA           ///< キャラ
    }

	/// <summary>
	/// モーションタイプ.
	///	※ 順番は変えないこと。
	///	　 （Animation取得時のIndexの元）
	/// </summary>
	public enum MOTION_TYPE
	{
		/// <summary>
		/// ATTACK_01 = 0 through ACCENT_B = 20 are indices into the character's motion name list,
		/// so reordering them changes which clip each type plays. MOTION_TYPE_MAX is 21, the count
		/// of playable types, and NONE (-1) means no type.
		/// </summary>
		NONE = -1,

		// 攻撃01〜06
		ATTACK_01 = 0, 
		ATTACK_02,
		ATTACK_03, 
		ATTACK_04,
		ATTACK_05,
		ATTACK_06,

		// 代替え攻撃
		ACTION, 

		// 特殊攻撃/終了
		SPECIAL_01,      //< 特殊1
		SPECIAL_02,      //< 特殊2
		SA_END, 

		// 共通待機モーション
		TAME_LP, 
		IDLING_LP, 
		RUN_LP, 
	
		// その他共通モーション
		DAMAGE_S, 
		DAMAGE_L, 
		DIE, 
		WIN, 
		
		BREATH, 
		ENTRY, 
		
		ACCENT,
		ACCENT_B,

		MOTION_TYPE_MAX          //< 最大数
	}

    private class MotionData
    {
        public MotionManager.MOTION_KIND kind;
        public Animation anim;

		/// <summary>
		/// Holds clip names indexed by MOTION_TYPE, taken from the character's MotionListData.
		/// </summary>
		private string[] motmotionNameList;

        public MotionData(Animation anim, string[] list, MotionManager.MOTION_KIND kind)
        {
            this.kind = kind;
            this.anim = anim;

            current = null;
            currentType = MOTION_TYPE.NONE;

            GamePause = false;
            Pause = false;

            // A negative end time means no stop was requested; ProjectUpdate only acts on values
            // above zero.
            ReqEndTime = -1.0f;
            Speed = 1.0f;

			motmotionNameList = list;
        }
        
        public AnimationState current { get; set; }        //< 再生中の情報
        public MOTION_TYPE currentType { get; set; }     // 汎用モーション種別
        public bool GamePause { get; set; }     // ゲームポーズ
        public bool Pause { get; set; }         // 一時停止
        public float ReqEndTime { get; set; }   // 要求終了時刻
        public float Speed { get; set; }        // 再生スピード

        /// <summary>
        /// モーションが含まれているか
        /// </summary>
		public bool ContainsMotion(string name)
		{
			return (anim.GetClip(name) != null);
		}


        public string GetMotionName( MOTION_TYPE type )
        {
            if( type == MOTION_TYPE.NONE )
            {
                return null;
            }
			// A type outside the list gives null; for example, ACTION (6) with a five-entry list.
			// PlayInternal then logs a warning instead of playing.
			if( type < 0 || motmotionNameList.Length <= (int)type )
			{
				return null;
			}
			return motmotionNameList[ (int)type ];
        }
    }

    /// <summary>
    /// The blend time in seconds that CrossFade uses in PlayInternal.
    /// </summary>
    private const float CROSSFADE_TME = 0.3f;        //< クロスフェード時間
    
    // インスタンス.
	private static MotionManager inst;   
    
    // キャラのモーション一覧
    private Dictionary<GameObject, MotionData> charaMotionList;    
    
    // システムポーズ(優先順位はGamePause()より高い)
    private bool systemPause;

    // 生成
    public void Initialize()
    {
        charaMotionList = new Dictionary<GameObject, MotionData>();
        systemPause = false;
    }

	/// <summary>
	/// プロジェクト本体のUpdate
	/// </summary>
	public static void ProjectUpdate()
    {
        // 全てのモーションの更新
        foreach (MotionData data in inst.charaMotionList.Values)
        {
            // 終了要求時刻を超えている場合は再生を停止
            if (0.0f < data.ReqEndTime && data.current.time > data.ReqEndTime)
            {
                // Stops the whole Animation once the current state's time passes ReqEndTime. With
                // an end time of 1.2, playback stops on the first update where the time exceeds
                // 1.2.
                data.anim.Stop();
            }

            // モーション再生中なら
            if (data.current != null)
            {
                // 現在の一時停止状態を取得
                bool currentPause = data.Pause;

                // システムポーズもしくはゲーム側でポーズなら一時停止にする
                if (inst.systemPause || data.GamePause)
                {
                    data.Pause = true;
                }
                else
                {
                    data.Pause = false;
                }

                // ポーズ状態が変わった場合はスピード・一時停止状態を更新する
                if (currentPause != data.Pause)
                {
                    // スピード0なので一時停止になる
                    if (data.Pause)
                    {
                        // Speed changes only on a transition. Entering pause sets it to zero once,
                        // and leaving restores data.Speed, which SetAnimationSpeed may have
                        // changed in the meantime.
                        ProjectUtil.SetAnimationSpeed(data.anim, 0.0f);
                    }
                    // スピードをデータに持ってるものに戻す
                    else
                    {
                        ProjectUtil.SetAnimationSpeed(data.anim, data.Speed);
                    }
                }
            }
        }
    }

    // 破棄
    public void Dest()
    {
        if (charaMotionList != null)
        {
            charaMotionList.Clear();
        }
    }


    // キャラのモーションを管理に登録
    public static void RegistChara(GameObject chara)
    {
        // The character needs both an Animation and a MotionListData component, and Add throws if
        // the character is already registered.
        Animation anim = chara.GetComponent<Animation>();
		MotionListData listData = chara.GetComponent<MotionListData>();
        MOTION_KIND kind = MOTION_KIND.CHARA;

		inst.charaMotionList.Add(chara, new MotionData(anim, listData.motionList, kind));
    }
    
    // キャラモーションを管理から削除
    public static void RemoveChara(GameObject chara)
    {
        inst.charaMotionList.Remove(chara);
    }

	//　インスタンスの取得
	public static MotionManager GetInstance()
	{
	    if (inst == null)
	    {
    	    // The instance is created without calling Initialize, so the table stays null until
    	    // Initialize runs.
    	    inst = new MotionManager();
    	}
	    return inst;
	}



    // モーション再生
	public static void Play(GameObject chara, MOTION_TYPE type, bool isRedoing)
	{
		if (chara == null)
		{
			return;
		}

		// キャラ以外のモーションは含まれていないので無視する
		if (!GetInstance().charaMotionList.ContainsKey(chara))
		{
			return;
		}

		MotionData data = GetInstance().charaMotionList[chara];
		data.currentType = type;
		// With isRedoing, the clip restarts from time 0; otherwise -1 leaves its time as it was.
		// No end time is requested.
		PlayInternal(data, data.GetMotionName( type ), isRedoing ? 0.0f : -1.0f, -1.0f, true);
	}

	public static void Play(GameObject chara, MOTION_TYPE type, float reqStartTime = -1.0f, float reqEndTime = -1.0f, bool cross = true)
	{
		if (chara == null)
		{
			return;
		}

		// キャラ以外のモーションは含まれていないので無視する
		if (!GetInstance().charaMotionList.ContainsKey(chara))
		{
			return;
		}

		MotionData data = GetInstance().charaMotionList[chara];

		data.currentType = type;
		PlayInternal(data, data.GetMotionName( type ), reqStartTime, reqEndTime, cross);
	}
    public static void Play(GameObject chara, string motName, float reqStartTime = -1.0f, float reqEndTime = -1.0f, bool cross = true)
    {
        if (chara == null)
        {
            return;
        }

        // キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return;
        }

        MotionData data = GetInstance().charaMotionList[chara];
        
        // Playing by name clears the type, so GetPlayingMotionType reports NONE for these clips.
        data.currentType = MOTION_TYPE.NONE;
        PlayInternal(data, motName, reqStartTime, reqEndTime, cross);        
    }
    // モーション再生の内部処理
    private static void PlayInternal(MotionData data, string motName, float reqStartTime, float reqEndTime, bool cross)
    {
		// A null name (from an unmapped type) or a name the Animation lacks only logs a warning
		// and leaves playback as it was.
		if (motName == null || !data.ContainsMotion(motName))
		{
			Debug.LogWarning("Dont Contains Motion :" + motName);
            return;
        }

        if (cross)
        {
            // Blends from the current clip over 0.3 seconds; the other branch switches at once.
            data.anim.CrossFade(motName, CROSSFADE_TME);

        }
        else
        {
            data.anim.Play(motName);
        }

        data.current = data.anim[motName];

        // Only non-negative start times seek, so the -1 default keeps the state's current time.
        if (0.0f <= reqStartTime)
        {
            data.current.time = reqStartTime;
        }
        data.ReqEndTime = reqEndTime;
        // Clears this character's game pause, so ProjectUpdate resumes it on the next frame unless
        // the system pause is on.
        data.GamePause = false;
    }    

    // 再生中のアニメーション種別取得
	public static MOTION_TYPE GetPlayingMotionType(GameObject chara)
    {
        MOTION_TYPE type = MOTION_TYPE.NONE;
        
        
		// キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return type;
        }

		MotionData data = GetInstance().charaMotionList[chara];
		return data.currentType;
	}    

    // Animation取得
    public static Animation GetAnimation(GameObject chara)
    {
		// キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return null;
        }
        
        MotionData data = GetInstance().charaMotionList[chara];
        return data.anim;
    }

	// アニメーションスピードの設定
	public static void SetAnimationSpeed(GameObject chara, float speed)
	{
        // キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return;
        }
        
        MotionData data = GetInstance().charaMotionList[chara];

        data.Speed = speed;
        if (!data.Pause)
        {
            ProjectUtil.SetAnimationSpeed(data.anim, data.Speed);
        }
    }

	// モーションの長さを取得
	public static float GetAnimationLength(GameObject chara, MOTION_TYPE type)
	{
		// キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return 0.0f;
        }

        MotionData data = GetInstance().charaMotionList[chara];
        string motName = data.GetMotionName( type );
		// Returns 0 for an unregistered character, an unmapped type or a missing clip.
		return ( motName != null && data.ContainsMotion(motName) )? data.anim[motName].length : 0.0f;
	}
	// モーション再生時間を取得
	public static float GetAnimationTimePast(GameObject chara)
	{
        // キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return 0.0f;
        }

        MotionData data = GetInstance().charaMotionList[chara];
		return data.current != null ? data.current.time : 0.0f;
	}
	// モーション残り時間を取得
	public static float GetAnimationTimeLeft(GameObject chara)
	{
        // キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return 0.0f;
        }

        MotionData data = GetInstance().charaMotionList[chara];
		if (data.current != null)
		{
			// For example, a 2.0 s clip at time 0.5 gives 1.5.
			return data.current.length - data.current.time;
		}
		
		return 0.0f;
	}

	// カリングモードを設定	
	public static void SetAnimationCullingType(GameObject chara)
	{
        // キャラ以外のモーションは含まれていないので無視する
        if (!GetInstance().charaMotionList.ContainsKey(chara))
        {
            return;
        }

        MotionData data = GetInstance().charaMotionList[chara];
		// Always sets AlwaysAnimate, so the character keeps animating even when it is not visible.
		data.anim.cullingType = AnimationCullingType.AlwaysAnimate;
	}
    
    /// <summary>
    /// システムポーズ設定
    /// </summary>
    public static void SystemPause(bool pause)
    {
        // ProjectUpdate reads this flag and applies the change on its next run, not here.
        inst.systemPause = pause;
    }
    // システムポーズ取得
    public static bool IsSystemPause()
    {
        return GetInstance().systemPause;
    }
    // ゲームポーズ設定
    public static void GamePause(bool pause)
    {
        // 全モーションの更新
        foreach (MotionData data in GetInstance().charaMotionList.Values)
        {
            // Sets the flag on every registered character; PlayInternal clears it for a character
            // whenever that character starts a new play.
            data.GamePause = pause;
        }
    }
    
    // 終了判定
    public static bool IsFinished(GameObject chara)
    {
        // Unlike the other lookups, this indexer throws for an unregistered character.
        MotionData data = GetInstance().charaMotionList[chara];

        // 非再生状態が終了
        bool isFinished = !data.anim.isPlaying;

        return isFinished;
    }

	/// <summary>
	/// 全モーションスピードの設定
	/// </summary>
	public static void SetALLMotionSpeed(float speed)
	{
		// 全てのモーションの更新
		foreach (MotionData data in GetInstance().charaMotionList.Values)
		{
			data.Speed = speed;
			// A paused character keeps the stored speed, and ProjectUpdate applies it when the
			// character resumes.
			if (!data.Pause)
			{
				ProjectUtil.SetAnimationSpeed(data.anim, data.Speed);
			}
		}
	}
}
