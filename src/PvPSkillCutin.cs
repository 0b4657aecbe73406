/*
 * Shows a PvP character card with an optional skill name and description. StartCutin picks the
 * card by id and chooses how far the animations run from whether the skill is active.
 * ProjectUpdate then waits for the animation to stop. A shown skill holds the cut-in on screen
 * until it is no longer active, while a card without a skill is stopped. The original out times
 * are saved in Initialize and restored whenever the shortened time is no longer needed.
 */
using UnityEngine;
using AEAuth3;

public class PvPSkillCutin : CutinController
{
    UISprite     cardSprite;
    CharAtlasManager charAtlasManager;

    SkillBase skill;
    NGUIAEImage  aeAnim;
    NGUIAEImage  backAnim;
    float aeAnimOutTime;
    float backAnimOutTime;

    UILabel  skillName;
    UILabel  skillText;

    bool isVisible;     // 表示中

    public void Initialize(string inSe, CharAtlasManager inCharAtlasManager)
    {
        base.Initialize((GameObject)null, inSe, (CutinController)null);
        cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "CharImage");
        charAtlasManager = inCharAtlasManager;

        skill = null;
        aeAnim = AnimObj.GetComponent<NGUIAEImage>();
        backAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "Back");
        aeAnim.Stop();
        backAnim.Stop();
        // The prefab's out times are saved here because StartCutin overwrites them for active
        // skills.
        aeAnimOutTime = aeAnim.playOutTime;
        backAnimOutTime = backAnim.playOutTime;

        Transform skillInfoRoot = AnimObj.transform.Find("SkillInfo");
        skillName = ProjectUtil.GetComponentFromObj<UILabel>(skillInfoRoot, "txt_skillname");
        skillText = ProjectUtil.GetComponentFromObj<UILabel>(skillInfoRoot, "txt_skillinfo");

        isVisible = false;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void ProjectUpdate(float deltaTime)
    {
        // 表示中
        if(isVisible) {
            // アニメーション終了時
            if(!aeAnim.IsPlaying()) {
                // Marked not playing as soon as the animation stops, even though isVisible keeps
                // the card on screen.
                isPlaying = false;

                // スキル表示中のとき
                if(skill != null) {
                    // アクションが完了していたら
                    if(!skill.IsActive) {
                        // Once the skill is no longer active, both animations jump to 2.0 and get
                        // their saved out times back. Clearing skill makes the next stopped frame
                        // take the StopCutin branch.
                        aeAnim.playTime = 2.0f;
                        backAnim.playTime = 2.0f;
                        aeAnim.playOutTime = aeAnimOutTime;
                        backAnim.playOutTime = backAnimOutTime;
                        skill = null;
                    }

                // 立ち絵表示中
                } else {
                    StopCutin();
                }
            }
        }
    }

    /// <summary>
    /// 表示開始
    /// </summary>
    public void StartCutin(int inId, SkillBase inSkill)
    {
        // Integer division and multiplication round the id down to a multiple of ten, for example
        // 10234 to 10230, before the card name and atlas are looked up.
        inId /= 10;
        inId *= 10;
        
        string cardImageName = CharBattleGUIManager.CreateCardName(inId);
        cardSprite.atlas = charAtlasManager.GetCharAtlas(inId);
        cardSprite.spriteName = cardImageName + "_big";

        // スキルを設定
        skill = inSkill;
        // With a null skill, the labels and out times keep whatever the previous call set.
        if(skill != null) {
            skillName.text = inSkill.SkillName;
            skillText.text = inSkill.Text;
            var idx = inSkill.Text.IndexOf("\n\n");
            if(idx < 0) {
                skillText.text = inSkill.Text;
            } else {
                skillText.text = inSkill.Text.Remove(idx);
            }
            // アクション
            if(skill.IsActive) {
                aeAnim.playOutTime = 1.5f;
                backAnim.playOutTime = 1.5f;
            // ソウルアーツ
            } else {
                aeAnim.playOutTime = aeAnimOutTime;
                backAnim.playOutTime = backAnimOutTime;
            }
        }
        
        StartCutin();
    }

    /// <summary>
    /// 表示開始
    /// </summary>
    public override void StartCutin()
    {
        cardSprite.gameObject.SetActive(true);
        aeAnim.Play();
        backAnim.Play();
        // With an empty sound name, the cut-in runs silently.
        if(!string.IsNullOrEmpty(seName)) {
            SoundManager.Play(seName, false);
        }
        isPlaying = true;
        isVisible = true;
    }

    /// <summary>
    /// 表示停止
    /// </summary>
    public override void StopCutin()
    {
        aeAnim.Stop();
        backAnim.Stop();
        isPlaying = false;
        isVisible = false;
        skill = null;
    }
}
