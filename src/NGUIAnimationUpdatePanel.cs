/*
 * Marks every widget of the sibling UIPanel as changed every frame, whether or not anything is
 * animating. Does nothing if there is no UIPanel.
 */
using UnityEngine;

public class NGUIAnimationUpdatePanel : ProjectBehaviour {

    UIPanel uiComponet;

    public override void Initialize()
    {
        
    }

    public void Awake()
    {
        uiComponet = this.gameObject.GetComponent<UIPanel>();
    }

    public void Update()
    {
        if (uiComponet == null) return;

        foreach (UIWidget widget in uiComponet.widgets) {
            widget.MarkAsChanged();
        }        
    }
}
