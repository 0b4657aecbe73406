/*
 * Holds one shop category number behind a plain get/set property, and its Initialize, Start and
 * Update overrides do nothing.
 */
using UnityEngine;

public class CmnShopTopBarData : ProjectBehaviour {
    private int mShopCategory = 0;


    public int ShopCategory
    {
        get { return mShopCategory; }
        set { mShopCategory = value; }
    }


    public override void Initialize() {
    }


    private void Start() {
    }


    private void Update() {

    }
}
