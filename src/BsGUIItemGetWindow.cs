/*
 * Shows a short item-acquired message with an animation and hides itself once that animation ends.
 */
using UnityEngine;

/*
    アイテム取得情報一覧のクラス
 */
public class BsGUIItemGetWindow : ProjectBehaviour {
    UILabel                     infoText;                   // インフォメーションテキストデータ
    Animation                   anim;

    /*
          初期化
          pram[out]			bool        成否
     */
    public override void Initialize() {
        gameObject.SetActive(false);
        infoText       = ProjectUtil.findObj( gameObject.transform , "txt_infomation" ).GetComponent<UILabel>();

        anim = GetComponent<Animation>();
    }
    public void ProjectUpdate()
    {
        // Called every frame; the window is hidden as soon as its animation stops.
        if (!anim.isPlaying)
        {
            gameObject.SetActive(false);
        }
    }

    public void Play(int itemId , int num, bool isBox)
    {
        ItemModel item = ItemUtil.GetItemModel(itemId);
        string itemName = item.GetItemName();

        // NGUI color markup colors the item name; isBox chooses the suffix saying the item went to
        // the present box instead of being obtained.
        string str = "[FFEE9B]" + itemName + "[-]×" + num;
        str += isBox == false ? "を獲得しました" : "が\nプレゼントに送られました";
        infoText.text = str;

        gameObject.SetActive(true);
        anim.Play();
    }
}
