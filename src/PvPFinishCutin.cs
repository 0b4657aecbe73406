/*
 * Shows a PvP finish cut-in with each player's damage number. Initialize runs the base setup with
 * only a sound name, then finds the two damage labels. StartCutin shows or hides both score groups
 * together and fills them in before starting the base cut-in.
 */
using UnityEngine;

public class PvPFinishCutin : AEAnimCutin
{
    UILabel dmg1p;
    UILabel dmg2p;

    // 初期化
    public void Initialize(string inSe)
    {
        base.Initialize((GameObject)null, inSe, (CutinController)null);
        dmg1p = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj.transform.Find("Score_1p"), "num_damage");
        dmg2p = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj.transform.Find("Score_2p"), "num_damage");
    }

    // 表示開始
    public void StartCutin(bool inDmg, int inDmg1p, int inDmg2p)
    {
        // The parent objects are toggled, so each whole score group is hidden when inDmg is false,
        // not just the number.
        dmg1p.transform.parent.gameObject.SetActive(inDmg);
        dmg2p.transform.parent.gameObject.SetActive(inDmg);
        dmg1p.text = inDmg1p.ToString();
        dmg2p.text = inDmg2p.ToString();
        StartCutin();
    }
}
