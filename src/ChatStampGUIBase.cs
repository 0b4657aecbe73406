/*
 * Builds a two-page chat stamp window from the user's equipped stamp IDs and switches between the
 * pages with tabs. Initialize copies the twelve IDs and disables the scroll view, grid and
 * container colliders so the pages do not scroll. It then fills six stamp sprites per page and
 * hooks up click callbacks. Stamp clicks go to the subclass, and tab clicks swap which page is
 * shown. Initialize(GameObject) must run before any click, since both handlers index
 * chatWindowPage.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class ChatStampGUIBase : ProjectBehaviour
{
	public const int STAMP_LIST_NUM = 12;

	protected class ChatWindow
	{
		public bool pressed;

		public GameObject page;

		public UIButton tab;

		/// <summary>
		/// Sprite the tab had when constructed, restored whenever this page is toggled off.
		/// </summary>
		private string normalSprite;

		public ChatWindow(GameObject inPage, UIButton inTab)
		{
			this.pressed = false;
			this.page = inPage;
			this.tab = inTab;
			this.normalSprite = this.tab.normalSprite;
		}

		public void Toggle(bool inSw)
		{
			this.pressed = inSw;
			this.page.SetActive(inSw);
			this.tab.normalSprite = (inSw ? this.tab.pressedSprite : this.normalSprite);
		}
	}

	protected Animation chatWindowAnim;

	protected List<ChatStampGUIBase.ChatWindow> chatWindowPage;

	/// <summary>
	/// Filled only when the equipped list has exactly STAMP_LIST_NUM entries; otherwise it stays
	/// all zeros, so every slot shows chatstamp_000.
	/// </summary>
	protected int[] stampList = new int[STAMP_LIST_NUM];

	/// <summary>
	/// Taken from the first stamp sprite set up in Initialize.
	/// </summary>
	protected UIAtlas chatStampAtlas;

	public override void Initialize()
	{
	}

	public void Initialize(GameObject inRoot)
	{
		List<int> equipChatID = DataManager.GetUserData().equipChatID;
		if (equipChatID.Count == this.stampList.Length)
		{
			for (int i = 0; i < this.stampList.Length; i++)
			{
				this.stampList[i] = equipChatID[i];
			}
		}
		else
		{
			Debug.LogError("ChatGUIManager.cs: チャットIDリストが取得できません");
		}
		this.chatWindowAnim = ProjectUtil.GetComponentFromObj<Animation>(inRoot, "chatwindow");
		Transform transform = this.chatWindowAnim.transform.Find("ScrollView");
		UIScrollView component = transform.GetComponent<UIScrollView>();
		if (component != null)
		{
			component.enabled = false;
		}
		UIGrid component2 = transform.GetComponent<UIGrid>();
		if (component2 != null)
		{
			component2.enabled = false;
		}
		this.chatWindowPage = new List<ChatStampGUIBase.ChatWindow>();
		// Two pages of six stamps cover the twelve stamp slots.
		for (int j = 0; j < 2; j++)
		{
			Transform transform2 = transform.Find("ScrollContainer" + (j + 1).ToString("D2"));
			BoxCollider component3 = transform2.GetComponent<BoxCollider>();
			if (component3 != null)
			{
				component3.enabled = false;
			}
			Vector3 localPosition = transform2.localPosition;
			// Zeroing x puts both containers in the same horizontal spot, and only one is active
			// at a time.
			localPosition.x = 0f;
			transform2.localPosition = localPosition;
			for (int k = 0; k < 6; k++)
			{
				UISprite componentFromObj = ProjectUtil.GetComponentFromObj<UISprite>(transform2, "ChatStamp" + (k + 1).ToString("D2"));
				// Page j, slot k reads stampList[j * 6 + k]; for example, page 1, slot 2 reads
				// index 8.
				componentFromObj.spriteName = ChatStampGUIBase.GetStampSprite(this.stampList[j * 6 + k]);
				componentFromObj.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickChatStamp));
				if (this.chatStampAtlas == null)
				{
					this.chatStampAtlas = componentFromObj.atlas;
				}
			}
			UIButton componentFromObj2 = ProjectUtil.GetComponentFromObj<UIButton>(this.chatWindowAnim.gameObject, "tab_btn" + (j + 1).ToString("D2"));
			this.chatWindowPage.Add(new ChatStampGUIBase.ChatWindow(transform2.gameObject, componentFromObj2));
		}
		this.chatWindowPage[0].Toggle(true);
		this.chatWindowPage[1].Toggle(false);
		this.chatWindowPage[0].tab.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickChatPageTab));
		this.chatWindowPage[1].tab.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickChatPageTab));
	}

	protected abstract void ClickChatStamp(GameObject inObj);

	private void ClickChatPageTab(GameObject inObj)
	{
		if (inObj == this.chatWindowPage[0].tab.gameObject)
		{
			// Clicking the tab that is already active does nothing and plays no sound.
			if (!this.chatWindowPage[0].pressed)
			{
				this.chatWindowPage[0].Toggle(true);
				this.chatWindowPage[1].Toggle(false);
				SoundManager.Play("srb_se_click", false, null, false);
			}
		}
		else if (inObj == this.chatWindowPage[1].tab.gameObject && !this.chatWindowPage[1].pressed)
		{
			this.chatWindowPage[1].Toggle(true);
			this.chatWindowPage[0].Toggle(false);
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	public static string GetStampSprite(int inId)
	{
		// Only the last three digits pick the sprite: ID 2047 gives "chatstamp_047", and ID 5
		// gives "chatstamp_005".
		return "chatstamp_" + (inId % 1000).ToString("D3");
	}
}
