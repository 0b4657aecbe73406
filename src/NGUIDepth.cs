/*
 * Shifts the depth of every NGUI panel, sprite, texture, label and NGUIAEImage in this object's
 * hierarchy by one shared offset. Initialize walks the hierarchy with makeList and records each
 * component's depth at that time as its base; setDepth then writes base plus offset. Initialize
 * must run before setDepth, because mDepthList starts out null. Running Initialize again restores
 * the bases with setDepth(0), rebuilds the list and reapplies the earlier offset.
 */
using UnityEngine;
using System.Collections.Generic;


public class NGUIDepth : ProjectBehaviour {

    public class depthInfo {
        public Component comp;
        public int depth;
    }

    int mDepth;
    List<depthInfo> mDepthList;

    public void setDepth(int depth)
    {
        
        // The offset is added to the stored base, not the current depth: base 3 with setDepth(10)
        // gives 13, then setDepth(20) gives 23, not 33.
        if (depth == mDepth)
        {
            return ;
        }
        mDepth = depth;

        foreach (var info in mDepthList) {
            {
                var ui = info.comp as UIPanel;
                if (ui != null)
                {
                    ui.depth = info.depth + mDepth;
                }
            }
            {
                var ui = info.comp as UISprite;
                if (ui != null)
                {
                    ui.depth = info.depth + mDepth;
                }
            }
            {
                var ui = info.comp as UITexture;
                if (ui != null)
                {
                    ui.depth = info.depth + mDepth;
                }
            }
            {
                var ui = info.comp as UILabel;
                if (ui != null)
                {
                    ui.depth = info.depth + mDepth;
                }
            }
            {
                var ui = info.comp as AEAuth3.NGUIAEImage;
                if (ui != null)
                {
                    ui.depth = info.depth + mDepth;
                }
            }
        }
        
    }
    public override void Initialize()
    {
        // The current offset is saved so it can be reapplied to the rebuilt list.
        int depth = mDepth;
        if (mDepthList != null)
        {
            // Restores base depths before they are captured again; otherwise base 3 at offset 10
            // would be captured as 13 and become 23 after reapply.
            setDepth(0);
        }
        // With mDepth at 0, the final setDepth(depth) is not skipped as unchanged, and any nonzero
        // offset is applied to the fresh bases.
        mDepth = 0;
        mDepthList = new List<depthInfo>();
        makeList(this.transform);
        setDepth(depth);
    }

    /// <summary>
    /// Adds one entry for each matching component on obj, then recurses depth-first through every
    /// child transform, inactive ones included.
    /// </summary>
    void makeList(Transform obj) {
        {
            var ui = obj.GetComponent<UIPanel>();
            if (ui != null)
            {
                var info = new depthInfo();
                info.comp = ui;
                info.depth = ui.depth;
                mDepthList.Add(info);
            }
        }
        {
            var ui = obj.GetComponent<UISprite>();
            if (ui != null)
            {
                var info = new depthInfo();
                info.comp = ui;
                info.depth = ui.depth;
                mDepthList.Add(info);
            }
        }
        {
            var ui = obj.GetComponent<UITexture>();
            if (ui != null)
            {
                var info = new depthInfo();
                info.comp = ui;
                info.depth = ui.depth;
                mDepthList.Add(info);
            }
        }
        {
            var ui = obj.GetComponent<UILabel>();
            if (ui != null)
            {
                var info = new depthInfo();
                info.comp = ui;
                info.depth = ui.depth;
                mDepthList.Add(info);
            }
        }
        {
            var ui = obj.GetComponent<AEAuth3.NGUIAEImage>();
            if (ui != null)
            {
                var info = new depthInfo();
                info.comp = ui;
                info.depth = ui.depth;
                mDepthList.Add(info);
            }
        }

        foreach (Transform child in obj)
        {
            makeList(child);
        }
    }


}
