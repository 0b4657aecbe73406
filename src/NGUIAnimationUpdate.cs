/*
 * Forces the sibling UIWidget to redraw every frame while the assigned Animation plays, so
 * animated changes appear. Awake disables the script if either reference is missing.
 */
using UnityEngine;

public class NGUIAnimationUpdate : ProjectBehaviour {

    public Animation anim;
    UIWidget uiComponet;

    public override void Initialize()
    {
        
    }

    public void Awake()
    {
        uiComponet = this.gameObject.GetComponent<UIWidget>();
        if ((uiComponet == null) || (anim == null))
        {
            this.enabled = false;
        }
    }

    public void Update()
    {
        // 再生中でない場合は変化していないのでDrawCallを抑止
        if (!anim.isPlaying) return;
        uiComponet.MarkAsChanged();
    }


}
