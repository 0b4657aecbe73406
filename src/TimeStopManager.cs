/*
 * Keeps two pause flags: a system pause that takes effect at once through TimeManager, and a game
 * pause that is only requested and then applied on the next ProjectUpdate, which pauses effects
 * and motions. When the combined stopped state flips, touch input on the battle GUI is switched to
 * match.
 */
using System.Xml.Serialization;
using UnityEngine;

//時間を止める
public class TimeStopManager {
    // システム的に時間を止める
    private bool isSystemStop = false;
    // ゲーム的に時間を止める
    private bool isGameStop = false;
    /// <summary>
    /// Holds a requested game pause until ProjectUpdate applies it.
    /// </summary>
    private bool reqGameStop = false;

    private CharBattleGUIManager charBattleGUIManager = null;

    public TimeStopManager(){
    }

    //初期化
    public void Initialize(CharBattleGUIManager inCharBattleGUIManager){
        isSystemStop = false;
        isGameStop = false;
        reqGameStop = false;
        charBattleGUIManager = inCharBattleGUIManager;
    }

    public void ProjectUpdate(){
        if(isGameStop != reqGameStop){
            // Read before isGameStop changes, so a flip in the combined state can be detected.
            bool oldStop = isSystemStop || isGameStop;
            EffectManager.GamePause(reqGameStop);
            MotionManager.GamePause(reqGameStop);
            isGameStop = reqGameStop;
            if(oldStop != IsAnyStop() && charBattleGUIManager != null){
                charBattleGUIManager.SetTouchEnable(!IsAnyStop());
            }
        }
    }

    //システム的なポーズをオン/オフ
    public void SetSystemStop(bool isStop){
        bool oldStop = isSystemStop || isGameStop;
        TimeManager.Pause = isStop;
        isSystemStop = isStop;
        if(oldStop != IsAnyStop() && charBattleGUIManager != null){
            charBattleGUIManager.SetTouchEnable(!IsAnyStop());
        }
    }

    //ゲームの要素的なポーズをオン/オフ
    public void SetGameStop(bool isStop){
        reqGameStop = isStop;
    }

    //システム絡みのストップ
    public bool IsSystemStop(){
        return isSystemStop;
    }

    //ゲームの要素のストップ
    public bool IsGameStop(){
        // Counts a pending request, so a queued pause already reads as stopped.
        return isGameStop || reqGameStop;
    }

    //なんか止まってるか
    public bool IsAnyStop(){
        return IsSystemStop() || IsGameStop();
    }
}
