/*
 * Shows how long ago an entry was posted. Initialize stores the post time and writes the text, and
 * Update rewrites it every 60 seconds of TimeManager time.
 */
using System;
using UnityEngine;

/// <summary> ギルドチャット用投稿時間表示コンポーネント </summary>
public class GuildChatGUITime : ProjectBehaviour
{
	// ------------------------------------------
	// 定数

    /// <summary> 表示更新間隔 </summary>
    private const float UPDATE_INTERVAL = 1.0f * 60.0f;

	// ------------------------------------------
	// メソッド

	/// <summary> 初期化処理 </summary>
	public override void Initialize()
	{
		// 何もしない
	}

	/// <summary> 初期化処理 </summary>
	public void Initialize(long inTime)
	{
		this.time = inTime;

		this.textTime = ProjectUtil.GetComponentFromObj<UILabel>(this.transform, "txt_time");
		this.textTime.text = GetPostTimeString(this.time);

		this.updateCount = UPDATE_INTERVAL;
	}

    /// <summary> 更新処理 </summary>
    private void Update()
    {
        this.updateCount -= TimeManager.DeltaTime;

        if (this.updateCount <= 0.0f)
        {
            this.textTime.text = GetPostTimeString(this.time);
            this.updateCount = UPDATE_INTERVAL;
        }
    }

    /// <summary>
    /// Reads inPostTime as DateTime ticks and shows only the largest unit: 1 day 5 hours gives
    /// "1日前", 3 hours 40 minutes gives "3時間前", and 45 minutes gives "45分前".
    /// </summary>
    public static string GetPostTimeString(long inPostTime)
    {
        DateTime postTime = new DateTime(inPostTime);
        TimeSpan diff = TimeManager.Now - postTime;
        if (diff.Days > 0)
        {
            // 「１日以上」
            return diff.Days.ToString() + "日前";
        }
	
        // Hours is the part of the span below one day, so it lies between 0 and 23 here.
        if (diff.Hours > 0)
        {
            // 「１日未満、１時間以上」
            return diff.Hours.ToString() + "時間前";
        }
	
		// 「１時間未満」

        return diff.Minutes.ToString() + "分前";
    }

	// ------------------------------------------
	// フィールド

    private long time;

    private UILabel textTime;

    private float updateCount;
}
