/*
 * Displays one member-recruitment entry. Initialize stores the quest data, writes the quest name
 * under "base_quest" and attaches the cost and free callbacks to their buttons. QuestId reads from
 * that quest data, so it needs Initialize to have run first.
 */
using UnityEngine;

/// <summary>
/// ギルドチャット用メンバー募集コンポーネント
/// </summary>
public class GuildChatGUIMulti : ProjectBehaviour
{
	public int QuestId
	{
		get
		{
			return questData.questId;
		}
	}

	// ------------------------------------------
	// メソッド

	/// <summary> 初期化処理 </summary>
	public override void Initialize()
	{
		// 何もしない
	}

	/// <summary> 初期化処理 </summary>
	public void Initialize(QuestData inQuestData, NGUIOnClick.Callback inCallbackCost,
		NGUIOnClick.Callback inCallbackFree)
	{
		this.questData = inQuestData;

		Transform list = this.transform.Find("base_quest");

		// クエスト名
		ProjectUtil.GetComponentFromObj<UILabel>(list, "txt_questname").text = this.questData.questName;

		// ボタンコンポーネント追加
        list.Find("btn_cost").gameObject.AddComponent<NGUIOnClick>().add(inCallbackCost);
        list.Find("btn_free").gameObject.AddComponent<NGUIOnClick>().add(inCallbackFree);
	}

	// ------------------------------------------
	// フィールド

	private QuestData questData;
}
