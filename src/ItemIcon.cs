/*
 * Draws an item or an accessory group into a slot whose host object carries a UISprite.
 * setItemIcon attaches the component if it is missing and assigns either Item or AcsGroup,
 * clearing the other first. Either setter creates the child icon from the item table's prefab
 * once, sets the host background sprite, and then fills the icon, category, star and exp-mark
 * sprites. Update copies the host's color, depth, pivot offset and size onto the child every
 * frame.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
	/// <summary>
	/// アイテムアイコンにアイテムを設定する
	/// </summary>
	/// <param name="tmp">アイテム枠.</param>
	/// <param name="item">アイテムデータ.</param>
	public static void setItemIcon(Transform tmp,ItemModel item, AccessoryGroup acs = null)
	{
		if(tmp == null) return;
		ItemIcon Ii = tmp.GetComponent<ItemIcon>();
		if(Ii == null) Ii = tmp.gameObject.AddComponent<ItemIcon>();
        if (acs == null)
        {
            // The side being dropped is cleared first: setting Item to null hides the child before
            // AcsGroup shows it again, and the reverse holds for the other branch.
            Ii.AcsGroup = null;
            Ii.Item = item;
        }
        else
        {
            Ii.Item = null;
            Ii.AcsGroup = acs;
        }
	}
    #region private
	ItemModel mItem=null;
    AccessoryGroup mAcsGroup = null;
	UISprite mIcon=null;
	UISprite mCat=null;
	UISprite mStar=null;
	UISprite mExp=null;
	void icon()
	{
        GameObject tmp = DataManager.GetItemTable().itemIcon;
        // The child is created only once. If the prefab is null, mIcon stays null and the setters
        // stop after the background step.
        if (mIcon == null && tmp != null)
        {
            mIcon = ((GameObject)Instantiate(tmp)).GetComponent<UISprite>();
            // The clone takes the host's layer so that it is drawn with the host.
            ProjectUtil.SetLayer(mIcon.gameObject, gameObject.layer);
            mIcon.transform.SetParent(transform, false);
            mIcon.name = tmp.name;
            // The category, star and exp sprites are looked up by child name, and later code uses
            // them without null checks.
            mCat = ProjectUtil.GetComponentFromObj<UISprite>(mIcon.transform, "Acce_category");
            mStar = ProjectUtil.GetComponentFromObj<UISprite>(mIcon.transform, "Acce_star");
            mExp = ProjectUtil.GetComponentFromObj<UISprite>(mIcon.transform, "Mark_exp");
        }
		// Syncing right away keeps the fresh icon from showing one frame with the wrong color or
		// position.
		Update();
	}
	void category(ItemAccessory.Category c)
	{
		// Categories not listed, such as INVALID, leave cs null, which clears both the atlas and
		// the sprite.
		string cs=null;
		if(c == ItemAccessory.Category.AMULET) cs="A";
		else if(c == ItemAccessory.Category.RING) cs="B";
		else if(c == ItemAccessory.Category.NECKLACE) cs="C";
		else if(c == ItemAccessory.Category.JEWEL) cs="D";
		else if(c == ItemAccessory.Category.ARTIFACT) cs="S";
		else if(c == ItemAccessory.Category.LEGACY) cs="SS";
		mCat.atlas = (string.IsNullOrEmpty(cs))? null: DataManager.GetItemTable().itemAtlas;
		mCat.spriteName = (string.IsNullOrEmpty(cs))? null: "ItemIcon_acce_category_"+cs;
	}
	void star(int s)
	{
		mStar.atlas = (s>0)? DataManager.GetItemTable().itemAtlas: null;
		// A star value of 3 gives "ItemIcon_acce_star_03", and 0 or less clears the sprite.
		mStar.spriteName = (s>0)? "ItemIcon_acce_star_0"+s.ToString(): null;
	}
	#endregion
	#region MonoBehaviour
	#endregion
	#region acsessors

	public ItemModel Item{
		get { return mItem; }
		set {
			// This is a reference comparison, so assigning the same model again does nothing.
			if(mItem == value) return;
			mItem = value;
			icon();

			// BG
			UISprite us = GetComponent<UISprite>();
			if(us!=null)
			{
				if(mItem == null)
				{
					us.atlas = null;
					us.spriteName = null;
				}
				else
				{
					// A rarity outside 0–4 keeps "N". For example, ItemNoEntityParam returns 99
					// and gets "ItemIcon_Base_N".
					string level = "N";
					int iLevel = mItem.GetRarity();
					if( mItem.GetItemKind() == ItemKind.PROMOTE )
					{
						if( iLevel == 0 ){
							level = "Awak_C";
						}else if( iLevel == 1 ){
							level = "Awak_UC";
						}else if( iLevel == 2 ){
							level = "Awak_R";
						}else if( iLevel == 3 ){
							level = "SR";
						}else if( iLevel == 4 ){
							level = "SSR";
						}
					}
					else
					{
						if( iLevel == 0 ){
							level = "C";
						}else if( iLevel == 1 ){
							level = "UC";
						}else if( iLevel == 2 ){
							level = "R";
						}else if( iLevel == 3 ){
							level = "SR";
						}else if( iLevel == 4 ){
							level = "SSR";
						}
					}
					us.atlas = DataManager.GetItemTable().itemAtlas;
					us.spriteName = "ItemIcon_Base_"+level;
				}
			}

			// Without a prefab there is no child to fill, so only the background is set.
			if(mIcon == null) return;
			if(mItem == null)
			{
				mIcon.gameObject.SetActive(false);
				return;
			}
			mIcon.gameObject.SetActive(true);
			mIcon.atlas = mItem.GetIconAtlas();
			mIcon.spriteName = mItem.GetIconName();
			// The cast runs only when the kind is ACCESSORY, and it requires the model to be an
			// ItemAccessory.
			category((mItem.GetItemKind()==ItemKind.ACCESSORY)?((ItemAccessory)mItem).category: ItemAccessory.Category.INVALID);
			star((mItem.GetItemKind()==ItemKind.ACCESSORY)?((ItemAccessory)mItem).starRare: 0);
			mExp.gameObject.SetActive(mItem.GetItemKind()==ItemKind.HERO_EXP);
		}
	}

    public AccessoryGroup AcsGroup
    {
        get { return mAcsGroup; }
        set
        {
            if (mAcsGroup == value) return;
            mAcsGroup = value;
            icon();

            // BG
            UISprite us = GetComponent<UISprite>();
            if (us != null)
            {
                if (mAcsGroup == null)
                {
                    us.atlas = null;
                    us.spriteName = null;
                }
                else
                {
                    us.atlas = DataManager.GetItemTable().itemAtlas;
                    // Groups have no rarity here, so the background is always the N frame.
                    us.spriteName = "ItemIcon_Base_N";
                }
            }

            if (mIcon == null) return;
            if (mAcsGroup == null)
            {
                mIcon.gameObject.SetActive(false);
                return;
            }
            mIcon.gameObject.SetActive(true);
            mIcon.atlas = mAcsGroup.GetIconAtlas();
            mIcon.spriteName = mAcsGroup.GetIconName();
            // itemIdRare must hold at least one id. When that id is not an ItemAccessory, the
            // category falls back to INVALID.
            ItemAccessory acs = ItemUtil.GetItemModel(mAcsGroup.itemIdRare[0]) as ItemAccessory;
            category((acs == null) ? ItemAccessory.Category.INVALID : acs.category);
            star(0);
            mExp.gameObject.SetActive(false);
        }
    }

	#endregion

	/// <summary>
	/// Unity calls this every frame, and icon() also calls it directly.
	/// </summary>
	void Update()
	{
		UISprite us = GetComponent<UISprite>();
		if(us != null && mIcon!=null)
		{
			mIcon.color = us.color;
			mCat.color = us.color;
			mStar.color = us.color;
			mExp.color = us.color;

			// The depths stack as host, then icon, then the overlays on top.
			mIcon.depth = us.depth+1;
			mCat.depth = mIcon.depth+1;
			mStar.depth = mIcon.depth+1;
			mExp.depth = mIcon.depth+1;

			float dx=0;
			float dy=0;
			// The offset moves the child to the host's center whatever its pivot: a 96-wide host
			// with pivot TopLeft gives dx 48 and dy -48.
			if(us.pivot==UIWidget.Pivot.BottomLeft || us.pivot==UIWidget.Pivot.Left || us.pivot==UIWidget.Pivot.TopLeft)
			{
				dx += us.width*0.5f;
			}
			else if(us.pivot==UIWidget.Pivot.BottomRight || us.pivot==UIWidget.Pivot.Right || us.pivot==UIWidget.Pivot.TopRight)
			{
				dx -= us.width*0.5f;
			}
			if(us.pivot==UIWidget.Pivot.Bottom || us.pivot==UIWidget.Pivot.BottomLeft || us.pivot==UIWidget.Pivot.BottomRight)
			{
				dy += us.height*0.5f;
			}
			else if(us.pivot==UIWidget.Pivot.Top || us.pivot==UIWidget.Pivot.TopLeft || us.pivot==UIWidget.Pivot.TopRight)
			{
				dy -= us.height*0.5f;
			}
			mIcon.transform.localPosition = new Vector3(dx, dy, 0);

			// The prefab is sized for a 96-pixel slot, so a 48x48 host scales it by 0.5.
			mIcon.transform.localScale = new Vector3(us.width/96f, us.height/96f, 1);
		}
	}
}
