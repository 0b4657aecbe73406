using UnityEngine;

/// <summary>
/// Tables below are indexed by enum value, so each enum and its array must keep the same order and
/// length.
/// </summary>
public static class ScenarioConstans
{
    /// <summary>
    /// Values must line up one for one with OrderNames; moving, inserting or removing an entry
    /// shifts every later command.
    /// </summary>
    public enum ORDER_TYEP {	// 命令タイプ
		[Header("テキスト")]
		TEXT,	// 文字
		[Header("キャラ画像")]
		CHAR,	// キャラクター
		[Header("エフェクト")]
		EFFECT,	// エフェクト
		[Header("全体画面効果")]
		ALL_EFFECT,//全体エフェクト
		[Header("選択肢")]
		SELECT,	// 選択肢
		[Header("ジャンプ")]
		JUMP,	// 飛ぶ
		[Header("着地フラグ")]
        LABEL,	// 着地フラグ
		[Header("背景")]
		BG,	// 背景
        [Header("BGM")]
		BGM,// BGM
        [Header("SE")]
		SE,	// SE
        [Header("WAIT")]
		WAIT,// 待ち時間
		[Header("全体画面フェード")]
		ALL_FADE,// 全体の幕
		[Header("モード変更")]
		MODE_CHANGE,// モード変更
		[Header("カラフル")]
		COLORFUL,// カラフル
		[Header("全画面演出")]
		ALL_ANIME,// 全体演出
		[Header("窓枠演出")]
		WINDOW_ANIME,// 窓演出
		[Header("背景エフェクト")]
		BG_EFFECT,// BGエフェクト
		[Header("ナレーション")]
		NARRATION,//ナレーション
		[Header("場所名")]
		PLACE_NAME,//場所名
        [Header("オート時待ち時間")]
        AUTO_WAIT_TIME,
		[Header("SAオーサ")]
		AUTH,//SAオーサ
		[Header("ムービー")]
		MOVIE,//ムービー
	}

	public static readonly string LOAD_PATH = "Scenario/Scenarios/";

	// シナリオ含むPrefabビルド時の名前
	public static readonly string[] PREFAB_NAME_PREFIX = new string[]{
		"Scenario_M_", "Scenario_C_", "Scenario_E_", "Scenario_P_",
	};

	// エピソード変えたら 厳守
	public enum EPISODE_TYPE {	// メインストーリー/キャラストーリー/イベントストーリー/巫女ストーリー
		MAIN,	
		CHAR,
		EVENT,
		PRIESTESS,
	}
	public static readonly string[] DATA_FOLDER = new string[]{
		"Main", "Char", "Event", "Priestess",
	};

		// 命令変えたら、このリスト順厳守
    public static readonly string[] OrderNames = new string[]{
		"テキスト",
		"キャラ画像",
		"エフェクト",
		"全体画面効果",
		"選択肢",
		"ジャンプ",
		"着地フラグ",
		"背景",
		"BGM",
		"SE",
		"WAIT",
		"全体画面フェード",
		"モード変更",
		"カラフル",
		"全画面演出",
		"窓枠演出",
		"背景エフェクト",
		"ナレーション",
		"場所名",
		"オート時待ち時間",
		"SAオーサ",
		"ムービー",
	};

	public enum POSITION_TYEP {	// 位置タイプ
		CENTER,		// センタータイプ
		RIGHT,		// 右タイプ
		LEFT,		// 左タイプ
	}

	public enum MODE_TYPE {		// モードタイプ
		THREE,	// スリーモード
		TWO,	// ツーモード
	}
	public enum CHARA_TYPE {	// キャラタイプ
		SCENARIO,	// シナリオ専用
		BATTLE,		// 戦闘キャラ
	};
	public static readonly string[] CHARA_TYPE_NAME = new string[]{
		"シナリオ専用",
		"戦闘キャラ",
	};

	// テキスト定義
    public enum TEXT_SIZE_TYPE{
        NORMAL,
        DOUBLE,
    }
	/// <summary>
	/// Indexed by TEXT_SIZE_TYPE: NORMAL gives 1 and DOUBLE gives 2.
	/// </summary>
	public static readonly int[] TextSize = new int[]{
		1,
		2,
	};

    public enum TEXT_EFFECT_TYPE {
        NORMAL,
        SHAKE,
        SHAKE2,
    }

    // 立ち絵定義
    public enum CHAR_EFFECT_TYPE {		// エフェクトタイプ
		NORMAL,				// 通常
		JUMP,				// とび
		SHADOW,				// シャドウ
		HIDE,				// 非表示
		SHAKE,				// 横揺れ
		SHAKE_STOP,			// 横揺れ止める
		SHAKE_ONCE,			// 横揺れ1回
		FADE_IN,			// 通常からフェードイン
		FADE_OUT,			// 通常からフェードアウト
		IN_LEFT,			// 非表示状態から左からイン
		OUT_LEFT,			// 通常から左にアウト
		IN_RIGHT,			// 非表示状態から右からイン
		OUT_RIGHT,			// 通常から右にアウト
		DAMAGE,				// ダメージ
		PARTICLE,			// 粒子
		FALL_OUT,			// ユラユラ落ちて消える演出
		JUMP_IN,			// ジャンプしながらインする
		MOVE_L,				//左1/3から左へ移動し消える
		MOVE_R,				//右1/3から右へ移動し消える
		MOVE_C2L,			//真ん中から左へ移動し消える
		MOVE_C2R,			//真ん中から右へ移動し消える
		MOVE_L2C,			//左1/3から真ん中へ移動し残る
		MOVE_R2C,			//右1/3から真ん中へ移動し残る
		SHADOW_FADE_IN,		//影色濃くなる
		SHADOW_FADE_OUT,	//影色薄くなる
		OUT_UP,				// 通常から上にアウト
		SILHOUETTE_FADE_IN,	//　シルエット表示
		SILHOUETTE_FADE_OUT,//　シルエット非表示
		SILHOUETTE,	// そのまま切り替えシルエット
		UNDER_IN,	// 立ち絵の後ろから左右どちらかからインする
	};

	public enum CHAR_EFFECT_COLOR_TYPE {		// エフェクトカラータイプ
		NORMAL,				// 通常
		SHADOW,				// シャドウ
		SILHOUETTE,			// シルエット
	}

	public enum COLORFUL_TYPE {		// カラフルタイプ
        NONE,               // なし
        WHITE,              // 白
        STROBO,             // ストロボ
        CHROMA,				// クロマ
		BLUR_IN,			// ブラーイン
		BLUR_OUT,			// ブラーアウト
		LUSTER,				// 輝く
		NOISE,				// ノイズ
	}
    public enum ALL_OVER_FADE_TYPE {	// 全体フェードタイプ
		NONE,		// なし
		BLACK_IN,	// 黒色設定
		BLACK_OUT,	// 黒色解除
		WHITE_IN,	// 白色設定
		WHITE_OUT,	// 白色解除
		RED_IN,		// 赤色設定
		RED_OUT,	// 赤色解除
    }
    public enum ALL_OVER_EFFECT_TYPE {	// 全体エフェクトタイプ
		NONE,				// なし
		BREAK,				// 壊れたヒビ
		FADEOUT_BLACK,		// 黒にフェードアウト
		FADEOUT_RED,		// 赤にフェードアウト
		FADEOUT_BLUE,		// 青にフェードアウト
		DUST,				// 土埃
	}
	public enum ALL_UNDER_FADE_TYPE {	// 全体フェードタイプ
		NONE,		// なし
		BLACK_IN,	// 黒色設定
		BLACK_OUT,	// 黒色解除
		WHITE_IN,	// 白色設定
		WHITE_OUT,	// 白色解除
		RED_IN,		// 赤色設定
		RED_OUT,	// 赤色解除
	}
	public enum ALL_UNDER_EFFECT_TYPE {	// 全体エフェクトタイプ
		NONE,				// なし
		QUAKE,				// 震動
		RECOLLECTION,		// 回想
		FLASH,				// フラッシュ
		RED_FLASH,			// レッドフラッシュ
		BLUE_FLASH,			// ブルーフラッシュ
	}
	public enum ALL_ANIME_TYPE {	// 全体アニメタイプ
		NONE,				// なし
		DIVE,				// ダイブ
		HERO_ATTACK,		// 勇者斬り
		MIKO01_DARK01,
		HERO_ENCOUNTER,
		MIKO01_REUNION,
		BOSS_FUSION,
		RORORIA,
		TELEPORT_LIGHT,		// テレポートの光演出
		MAP_GRANIDIA,
		REDGATE_OPEN,		// レッドゲート開放
		MARINKA,
	}
	public enum EFFECT_LAYER_TYPE {	// エフェクトレイヤータイプ
		OVER,
		UNDER,
	}
	public enum EFFECT_POS {	// エフェクト位置
		NORMAL,
		LOW,
		HIGH,
	}
	public enum OVER_EFFECT_TYPE {	// エフェクトタイプ
		NONE,				// なし
		SLASH,
		HERO_STONE,
		SOULCODE_IN_RED,
		SOULCODE_IN_BLUE,
		SLASH_REVERSE,
		ARROW,
	}
	public enum UNDER_EFFECT_TYPE {	// エフェクトタイプ
		NONE,				// なし
		EXCLAMATION,		// びっくり
		QUESTION,			// はてな
		ASE,				// 汗
		GAAAN,				// がーん
		MOYAMOYA,			// もやもや
		TANOSHI,			// たのしー
		URESHII,			// うれしー
		MAHOUJIN_RED,		// 魔法陣赤
		MAHOUJIN_BLUE,		// 魔法陣青
		OUDA_L,
		OUDA_R,
		SOULCODE_RED,		// ソウルコード赤
		SOULCODE_RED_LOOP,	// 赤ソウルコードループ
		SOULCODE_BLUE_LOOP,	// 青ソウルコードループ
		SUMMUN_BLUE,		// 召喚陣
		OUT_PARTICLE,		// 出て行き粒子
	}

	public enum WINDOW_TYPE {	// 窓枠エフェクトタイプ 
		NONE,				// なし
		GATE_NORMAL,		// ゲート通常
		GATE_BLUE,			// ゲート青
		GATE_RED,			// ゲート赤
		SHAKEHAND_M,		// 握手 男
		SHAKEHAND_F,		// 握手 女
		GERBIL,
		ATLAS_FLAME,
		MOTHER_GLARE,
		HACHUDAYO,
		HACHUNE,
		MIKUDAYO,
		LOSER,
	}

	public enum BG_EFFECT_TYPE {	// 背景エフェクトタイプ
		NORMAL,				// 直接変化
		QUAKE,				// 震動
		BLACK,				// 黒く暗く
		QUAKE_SHORT,		// 震動（軽目）
		ZOOM01,				// ゆっくりズーム
		ZOOM02,				// 背景ズーム
		SCROLL01,			// 背景スクロール
		SCROLL02,			// 背景スクロール
		SCROLL03,			// 背景スクロール
		REDGATE_MIST,		// レッドゲートが開く霧演出
	}
	public enum BG_COLOR_TYPE {		// 背景色タイプ
		NORMAL,					// 通常
		BLACK,					// 黒
	}

	//BGエフェクト
    public enum BG_ADD_EFFECT_TYPE {
		NONE,				// なし
		FIRE,				// 炎演出
		FOREST_LIGHT,		// 林の光
		OP_SKY,				// OP空部分
		TELEPORT,			// テレポート演出
		REDGATE_MIST,		// レッドゲートが開く霧演出
		BARREN_LIGHT,		// 不毛地帯光演出
	}
    public enum AUTO_WAIT_TIME_TYPE{
        NORMAL,
        FAST,
    }
	public enum AUTH_STAGE_TYPE {	// 舞台タイプ
		NONE,
		NORMAL,
	};

	/// <summary>
	/// Indexed by AUTH_STAGE_TYPE; NONE maps to the empty string.
	/// </summary>
	public static readonly string[] AUTH_STAGE_NAME = new string[]{
		string.Empty,
		"st_001_a/st_001_sa_a",
	};

	public enum AUTH_SKY_TYPE {	// 空タイプ
		NONE,
		NORMAL,
	};

	/// <summary>
	/// Indexed by AUTH_SKY_TYPE; NONE maps to the empty string.
	/// </summary>
	public static readonly string[] AUTH_SKY_NAME = new string[]{
		string.Empty,
		"sky_cloud_a",
	};

    #region BGM
    public enum BGM_FADE_TYEP {	// フェードタイプ
		NONE,	// なし
		FADE_IN,	//フェードイン
		FADE_OUT,	//フェードアウト
    }
	public enum BGM_SPEED_TYEP {	// フェード速度
		SHORT,	// 速い
		MIDDLE,	// 普通
		LONG,	// 遅い
    }
	//命令変えたら、このリストの順厳守
	public enum BGM_TYPE {
		NONE,
		NORMAL,
		BATTLE,
		COMEDY,
		TRAGEDY,
		SERIOUS,
		DIMLY,
		BOSS,
		SURREAL,
		SPACE_A,
		TENSION,
		PRETTY,
		CALM,
		BALEFUL,
		THREAT,
		RANASHA,
		MOZART,
		BEETHOVEN,
    }
	/// <summary>
	/// Entry 0 is empty for NONE; every other entry follows BGM_TYPE order, not cue number order.
	/// </summary>
	public static readonly string[] BgmName = new string[]{
		string.Empty,
		"srb_bgm006",
		"srb_bgm007",
		"srb_bgm009",
		"srb_bgm011",
		"srb_bgm016",
		"srb_bgm017",
		"srb_bgm018",
		"srb_bgm019",
		"srb_bgm020",
		"srb_bgm022",
		"srb_bgm026",
		"srb_bgm027",
		"srb_bgm028",
		"srb_bgm029",
		"srb_bgm025",
		"srb_bgm071",
		"srb_bgm072",
    };
	/// <summary>
	/// Indexed by BGM_SPEED_TYEP: SHORT, MIDDLE and LONG give 500, 1000 and 2000.
	/// </summary>
	public static readonly int[] BgmSpeed = new int[]{
		500,
		1000,
		2000,
    };
    #endregion
	#region SE
	// SEタイプ定義
	public enum SE_TYPE {		// SEタイプ定義　 ※格納庫順序も考慮してねー
		NONE,			// なし
		SLASH,			// 切れる
		FLASH,			// フラッシュ
		ARROW,			// 矢
		ARROW_RAIN,		// 矢の雨
		STRIKE,			// どかっと
		SWORD_COMPE,	// 剣戟
		SOULCODE,		// ソウルコードの音
		RUN,			// 走る音
		WALK,			// 歩く音
		FALL,			// 落ちる音
		WOOD_DOOR,		// 木のドアを開ける音
		PUSH_GRASS,		// 草むらを掻き分ける音
		GAYAGAYA,		// ガヤガヤ
		ZAWA,			// ざわ…！
		HIRAMEKI,		// ひらめき
		KINUSURE,		// きぬずれの音
		ZUKKOKE,		// 崩れる音
		EXPLOSION,		// 爆発音
		MONSTER,		// モンスターの鳴き声
		SOULCODE_RED,	// ソウルコードの音 赤
		WALK_GRASS,		// 歩く音(草原)
		RUN_GRASS,		// 走る音(草原)
		WALK_SAND,		// 歩く音(砂地)
		RUN_SAND,		// 走る音(砂地)
		SLAP,			// ビンタ
		M_BAT_ROAR,		// バットの咆哮
		M_BAT_GROAN,	// バットのうめき
		FLASH_LONG,		// フラッシュ音(長め)
		LANDING,		// 着地
		DARK_CUTIN,		// カットイン音
		MIKO_FLY,		// 巫女飛行
		DUST,			// 土埃が立つ音
		BIRD,			// 鳥の囀り
		HORSE,			// 馬
		WHIRLWIND,		// 竜巻の生じる音
		RAIN,			// 雨
		THUNDER,		// サンダー
		WATER_UP,		// 水から上がる音
		BODY_HIT,		// 体当たり
		FINGER,			// 指を鳴らす
		WAVES,			// 波の音
		INDULGE,
		SEAGULL,		// 海鳥
		BOSS_FUSION_CUTIN,	// カットイン
		VALKYRIE_TANK,
		VALKYRIE_RIFLE,
		MOTHERGLARE_ROAR,
		TELEPORT,		// テレポーテーション
		GRANIDIA_NARRATION,
		RORORIA,
		REDGATE_OPEN,	// レッドゲート開放
		NOISE,			// ノイズ音
		WATER_HEAVY,	// 飛沫　重い感じ
		ALERT,			// 警告
		MARINKA,
    };

    /// <summary>
    /// Indexed by SE_TYPE, entry 0 empty for NONE; names don't always match the enum word, so the
    /// position is what counts.
    /// </summary>
    public static readonly string[] SeName = new string[] {
		string.Empty,
		"srb_se_scenario_slash",
		"srb_se_scenario_flash",
		"srb_se_scenario_arrow",
		"srb_se_scenario_arrow_rain",
		"srb_se_scenario_strike",
		"srb_se_scenario_sword_compe",
		"srb_se_scenario_soulcode",
		"srb_se_scenario_run",
		"srb_se_scenario_walk",
		"srb_se_scenario_fall",
		"srb_se_scenario_open",
		"srb_se_scenario_push_grass",
		"srb_se_scenario_busy",
		"srb_se_scenario_buzz",
		"srb_se_scenario_inspiration",
		"srb_se_scenario_rustling",
		"srb_se_scenario_crumble",
		"srb_se_scenario_explosion",
		"srb_se_scenario_monster_roar",
		"srb_se_scenario_soulcode_red",
		"srb_se_scenario_walk_grass",
		"srb_se_scenario_run_grass",
		"srb_se_scenario_walk_sand",
		"srb_se_scenario_run_sand",
		"srb_se_scenario_slap",
		"srb_se_scenario_monster_bat_roar",
		"srb_se_scenario_monster_bat_groan",
		"srb_se_scenario_flash_long",
		"srb_se_scenario_landing",
		"srb_se_scenario_dark_cutin",
		"srb_se_scenario_miko_flying",
		"srb_se_scenario_dust",
		"srb_se_scenario_bird_cry",
		"srb_se_scenario_horse_cry",
		"srb_se_scenario_whirlwind",
		"srb_se_scenario_rain",
		"srb_se_scenario_thunder",
		"srb_se_scenario_water_up",
		"srb_se_scenario_body_hit",
		"srb_se_scenario_finger",
		"srb_se_scenario_waves",
		"srb_se_scenario_indulge",
		"srb_se_scenario_seagull",
		"srb_se_scenario_all_disp",
		"srb_se_scenario_valkyrie_tank",
		"srb_se_scenario_valkyrie_rifle",
		"srb_se_scenario_motherglare_roar",
		"srb_se_scenario_teleport_light",
		"srb_se_scenario_map_granidia",
		"srb_se_scenario_rororia",
		"srb_se_scenario_gate_darkluce",
		"srb_se_scenario_noise",
		"srb_se_scenario_fall_in_river",
		"srb_se_scenario_alert",
		"srb_se_scenario_marinka",
	};
	#endregion
	#region MOVIE

	public enum MOVIE_TYPE {	// ムービータイプ
        OPENING,
        ENDING,
		ENDING2,
    };
	/// <summary>
	/// Indexed by MOVIE_TYPE.
	/// </summary>
	public static readonly string[] MOVIE_NAME = new string[]{
		AssetManager.MOVIE_OPENING,
		AssetManager.MOVIE_ENDING,
		AssetManager.MOVIE_ENDING2,
    };

    #endregion

	#region 所属決まっていないモノ

	//表示速度タイプ
	public enum SPEED_TYEP {
		NORMAL,
		LATE,
		FAST,
	}

	//表示速度倍率
	public static readonly float[] SPEED_RATE = new float[]{
		1.0f,
		0.5f,
        1.5f,
    };

	//オートウエイト時間定義
	public static readonly float[] AUTO_WAIT_TIME_RATE = new float[]{
		1.5f,
		0.5f,
	};
	
	//場所名　適応しているエピソード
	public enum PLACE_NAME_EVENT_TYPE {
		NONE,
		PROLOGUE,
		EPILOGUE,
	}

	//着地フラグコードについて
	public enum LABEL_TYPE {
		LABEL_A,
		LABEL_B,
		LABEL_C,
		LABEL_D,
		LABEL_E,
		LABEL_F,
		LABEL_G,
		LABEL_H,
		LABEL_J,
		LABEL_K,
		LABEL_L,
		LABEL_M,
		LABEL_N,
		LABEL_O,
		LABEL_P,
		LABEL_Q,
		LABEL_R,
		LABEL_S,
		LABEL_T,
		LABEL_U,
		LABEL_V,
		LABEL_W,
		LABEL_X,
		LABEL_Y,
		LABEL_Z,
	}
	#endregion
}
