/*
 * Plays a window's open and close animation by advancing an NGUIAEImage's playTime by hand with
 * unscaled frame time, so it keeps moving even when game time is scaled to zero. Open starts
 * playback, optionally after a delay, and each update advances it up to playOpenedTime and holds
 * there. Close restarts from playOpenedTime and advances to the image's playOutTime; once the
 * image stops playing, the mode drops back to NONE. Initialize must run first, and ProjectUpdate
 * must be called every frame.
 */
using UnityEngine;
using AEAuth3;

public class PauseWinAnim : ProjectBehaviour
{
    public enum Mode
    {
        NONE,
        OPEN,
        CLOSE
    }

    NGUIAEImage aeAnim;
    /// <summary>
    /// Open holds at this time, and Close resumes from it, so the close segment follows on from the
    /// open pose.
    /// </summary>
    float playOpenedTime;
    float openDelayTime;
    Mode mode;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        aeAnim = GetComponent<NGUIAEImage>();
        playOpenedTime = 0.5f;
        openDelayTime = 0f;
        mode = Mode.NONE;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void ProjectUpdate()
    {
        float deltaTime = Time.unscaledDeltaTime;
        switch (mode) {
            case Mode.OPEN:
                // The delay consumes this frame's time first. For example, with 0.01 s of delay
                // left and a 0.016 s frame, playback starts and the remaining 0.006 s advances the
                // animation in the same frame.
                if (openDelayTime > 0f) {
                    if (openDelayTime > deltaTime) {
                        openDelayTime -= deltaTime;
                        deltaTime = 0f;
                    } else {
                        deltaTime -= openDelayTime;
                        openDelayTime = 0f;
                        aeAnim.Play();
                        SoundManager.Play("srb_se_dialog_disp");
                    }
                }
                // With a delay still pending, Play has not been called, so nothing advances here.
                if (aeAnim.IsPlaying() && aeAnim.playTime < playOpenedTime) {
                    aeAnim.playTime = Mathf.Min(aeAnim.playTime + deltaTime, playOpenedTime);
                }
                break;
            case Mode.CLOSE:
                if (aeAnim.IsPlaying()) {
                    aeAnim.playTime = Mathf.Min(aeAnim.playTime + deltaTime, aeAnim.playOutTime);
                } else {
                    Stop();
                }
                break;
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open(float inDelay = 0f)
    {
        mode = Mode.OPEN;
        openDelayTime = inDelay;
        if (inDelay == 0f) {
            aeAnim.Play();
            SoundManager.Play("srb_se_dialog_disp");
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        aeAnim.Play();
        aeAnim.playTime = playOpenedTime;
        mode = Mode.CLOSE;
        SoundManager.Play("srb_se_dialog_close");
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        aeAnim.Stop();
        mode = Mode.NONE;
    }

    /// <summary>
    /// 開いているかどうか
    /// </summary>
    public bool IsOpen {
        get { return mode == Mode.OPEN; }
    }

    /// <summary>
    /// 閉じているかどうか
    /// </summary>
    public bool IsClosed {
        // True only in NONE; while a close is running, both IsOpen and IsClosed are false.
        get { return mode == Mode.NONE; }
    }
}
