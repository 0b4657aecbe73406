/*
 * Once the scene is live with info data, each late frame sets six rebirth badges to one shared
 * looping play time.
 */
using UnityEngine;
using Ionic.Zlib;

public partial class SceneHeroInfo : AbstractScene
{
    public override void LateUpdate()
    {
        if ((mStep != STEP.LIVE) || (mInfoData == null))
            return;

        for(int i = 0; i < 6; i++)
            ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mHeroInfoRebirthIcon[i], "badge").playTime = Time.realtimeSinceStartup % mHeroInfoRebirthBadgeTime;
    }
}
