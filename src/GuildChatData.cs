/*
 * Holds a guild's chat, recruitment and activity-diary logs, each with the id of the last entry
 * received. The behaviour below shows a random activity line on a label. It caches its Animation
 * and UILabel in Awake, shows a line when enabled, and whenever the animation has stopped, picks a
 * new line and replays it. This only happens while the player belongs to a guild.
 */
using UnityEngine;
using System.Collections.Generic;


public class GuildChatData {

  // 親ID
  public int guildId;

  // チャットの個別データ
  public List<LogChat> logChatList;

  // 募集の個別データ
  public List<LogMulti> logMultiList;

  // 活動報告日記の個別データ
  public List<LogActivity> logActivityList;

  // 最後に受け取ったチャットID
  public long lastChatLogId;

  // 最後に受け取った募集ID
  public long lastMultiLogId;

  // 最後に受け取った活動報告日記ID
  public long lastActivityLogId;

  // ----------------------

  // 基底クラス
  public class LogBase {
    public long postTime;

    public string userName;

    public string friendId;

    public int charId;
    public int CharId {
      get { int rc = charId; return rc; }
    }

    public int role;
  };

  // チャット
  public class LogChat : LogBase {
    public string text;

    public int stampId;
  };

  // 募集
  public class LogMulti : LogBase {
    public int questId;
  };

  // 活動報告日記
  public class LogActivity : LogBase {

    // 本文メッセージ
    public string text;

    // 優先度
    public int priority;

  };
}

public class GuildChatGUIActivity : ProjectBehaviour {

  Animation anim;

  UILabel text;

  public override void Initialize() {

    // Animationを持っておく
    anim = gameObject.GetComponent<Animation>();

    // GUIのテキストを取得しておく
    text = gameObject.GetComponent<UILabel>();
    text.text = string.Empty;
  }

  /// <summary>
  /// 自身の処理
  /// </summary>
  void startDisp() {

    // 所属していない場合は何もしない
    if (!DataManager.getGuildBasicManager().getMyGuildUserData().isJoinGuild) {
      return;
    }

    // Each pass replaces the label text. Rewind before Play restarts the clip from its beginning
    // even after it has finished, which keeps the loop in Update going.
    text.text = GuildChatManager.GetInstance().GetRandomActivity();
    anim.Rewind();
		anim.Play();

	}

	void Awake() {
		Initialize();
	}

  void OnEnable() {

    // 変わりに初回
    startDisp();
  }

  void Update() {

    // 終わった時にリスタートする 
    if (!anim.isPlaying) {
      // While the player is not in a guild, startDisp returns without playing, so the animation
      // stays stopped and this check calls startDisp again every frame.
      startDisp();
    }
  }
}
