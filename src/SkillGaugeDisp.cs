/*
 * Drives a skill gauge: a fill sprite, its background object and a one-shot animation. Initialize
 * empties the fill, shows the background and leaves the animation stopped. The other methods set
 * the fill, toggle the background and start, check or stop the animation.
 */
using UnityEngine;
using AEAuth3;

public class SkillGaugeDisp : ProjectBehaviour
{

    /// <summary>
    /// ゲージ
    /// </summary>
    UISprite gauge;

    /// <summary>
    /// ゲージの背景
    /// </summary>
    GameObject gaugeBase;

    /// <summary>
    /// ゲージアニメ
    /// </summary>
    NGUIAEImage anime;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        gauge = ProjectUtil.GetComponentFromObj<UISprite>(transform, "skillgage_gagemeter");
        gauge.fillAmount = 0;

        gaugeBase = transform.Find("skillgage_gagebase").gameObject;
        gaugeBase.SetActive(true);

        anime = ProjectUtil.GetComponentFromObj<NGUIAEImage>(transform, "skillgage_anim");
        // A zero in-time and no loop make each Play run once from the start.
        anime.playInTime = 0;
        anime.playLoop = false;
        anime.Stop();
    }

    public void setGauge(float inNum)
    {
        // The value goes straight into the sprite's fill amount, so zero is an empty gauge.
        gauge.fillAmount = inNum;
    }

    public void setOpenGauge(bool inOpen)
    {
        gaugeBase.SetActive(inOpen);
    }

    public void startAnimation()
    {
        anime.Play();
    }

    public bool isPlayAnimation()
    {
        return anime.IsPlaying();
    }

    public void stopAnimation()
    {
        anime.Stop();
    }
}
