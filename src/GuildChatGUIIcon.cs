/*
 * Fills a chat entry's character slot with a card icon, and loads the character only while the
 * entry is on screen. Initialize builds the icon under "icon_chara" and stores the item id and the
 * scroll view. Update then asks that scroll view's panel each frame whether the icon's texture
 * widget is visible. Data is assigned when the icon becomes visible and dropped after about one
 * second out of view, and OnDisable drops it at once.
 */
using UnityEngine;

/// <summary> ギルドチャット用アイコンコンポーネント </summary>
public class GuildChatGUIIcon : ProjectBehaviour
{
	// ------------------------------------------
	// メソッド

	/// <summary> 初期化処理 </summary>
	public override void Initialize()
	{
		// 何もしない
	}

	/// <summary> 初期化処理 </summary>
	public void Initialize(int inId, UIScrollView inScrollView)
	{
		this.id = inId;
		this.scrollView = inScrollView;

		// コンポーネント取得
        Transform iconRoot = this.transform.Find("icon_chara");

        GameObject icon = AssetUtil.InstantiateAssetBundle("Card_Icon");
        if (icon != null)
        {
            // Named child objects are removed from the fresh card icon before it is parented under
            // the slot, so only the remaining children are shown.
            ProjectUtil.destroyObj(icon.transform, "Auth_Limitover");
            ProjectUtil.destroyObj(icon.transform, "Auth_Limitover_color");
            ProjectUtil.destroyObj(icon.transform, "Frame");
            ProjectUtil.destroyObj(icon.transform, "Rarity");
            ProjectUtil.destroyObj(icon.transform, "option");
            ProjectUtil.destroyObj(icon.transform, "mark_explus");

            icon.transform.SetParent(iconRoot, false);

            // The CharCardIcon goes on the "Card" child, and its UITexture is the widget Update
            // tests for visibility.
            this.cardIcon = icon.transform.Find("Card").gameObject.AddComponent<CharCardIcon>();

            this.widget = this.cardIcon.GetComponent<UITexture>();
        }

        // Both start cleared, so the first visible frame loads the character data.
        this.visible = false;
        this.releaseCount = 0.0f;
	}

    private void Update()
    {
        // If the icon bundle could not be instantiated, nothing is tracked.
        if (this.cardIcon == null)
            return;

        bool isVisible = false;
        if (this.scrollView.panel != null)
            isVisible = this.scrollView.panel.IsVisible(widget);

        if (isVisible == false)
        {
            // 直前までは表示していた場合は猶予を持たせて非表示に
            if (this.visible == true)
            {
                // The countdown runs only once data has been loaded. For example, if the icon is
                // scrolled out for 0.4 s and back, releaseCount never reaches 0 and the data
                // stays.
                releaseCount -= TimeManager.DeltaTime;
                if (this.releaseCount <= 0.0f)
                {
                    this.cardIcon.info = null;
                    this.visible = false;
                }
            }
        }
        else
        {
            if (this.visible == false)
            {
                CharBaseData data = ItemUtil.GetItemModel(this.id) as CharBaseData;
                // A lookup that is not CharBaseData leaves visible false, so the lookup repeats on
                // every visible frame.
                if (data != null)
                {
                    CharData chara = new CharData(data, new UserCharaData(), DataManager.mCityParam);

                    chara.rarelity = CharController.RARELITY.C;

                    this.cardIcon.info = chara;
                    this.visible = true;
                }
            }
            if (this.visible == true)
            {
                // This is refilled on every visible frame, so the one-second countdown starts from
                // the last frame the icon was seen.
                releaseCount = 1.0f;
            }
        }
    }

    private void OnDisable()
    {
        if (this.cardIcon != null)
        {
            // Disabling clears the data at once, with no grace period, and the next visible frame
            // reloads it.
            this.cardIcon.info = null;
        }
        this.visible = false;
    }

	// ------------------------------------------
	// フィールド

    private int id;

    private UIScrollView scrollView;

    private CharCardIcon cardIcon;

    private UIWidget widget;

    private bool visible;

    private float releaseCount;
}
