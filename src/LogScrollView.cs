/*
 * Shows a scenario log as a scrolling list that keeps only a small set of row objects alive and
 * reuses them. Initialize builds one hidden holder and one pool of DISP_NUM prefab rows for each
 * log type. AddData appends an entry and an empty slot to the inherited objs list, and fills the
 * slot at once if it lies inside the visible window. When CurrentIndex changes, Update sends rows
 * that have left the window back to their pools, telling the type by the prefix of the object's
 * name, and SetLogData fills the empty slots inside the window. Initialize must run before AddData
 * or Update, because it creates the lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogScrollView : FitsScrollView {
	/// <summary>
	/// Chooses which pool, prefab and text layout a log entry uses.
	/// </summary>
	public enum LOG_TYPE {
		TEXT,	// 地の文
		SERIF,	// セリフ
		SELECT,	// 選択肢

        NARATION, // ナレーション
	}
	/// <summary>
	/// Only SERIF uses name, only SELECT uses select, and only SERIF and NARATION use voice.
	/// </summary>
	public struct LogData{
		public LOG_TYPE type;
		public string name;
		public string text;
		public string select;
        public string voice;
	}
	/// <summary>
	/// Entry i here matches slot i of objs; AddData grows both lists together.
	/// </summary>
	List<LogData> logList;
	/// <summary>
	/// Idle rows waiting for reuse, one list per type; every pooled row is renamed with the suffix
	/// "_0".
	/// </summary>
	List<GameObject> textObjList;
	List<GameObject> serifObjList;
	List<GameObject> selectObjList;

    List<GameObject> narationObjList;
	
	/// <summary>
	/// Holders are made inactive, so the pooled rows parented under them stay hidden.
	/// </summary>
	GameObject textObj;
	GameObject serifObj;
	GameObject selectObj;

    GameObject narationObj;

    /// <summary>
    /// The size of the visible window, which is also how many rows Initialize creates for each
    /// type.
    /// </summary>
    public static int DISP_NUM = 6;

	/// <summary>
	/// CurrentIndex as it was at the last refresh; Update skips all work while the two are equal.
	/// </summary>
	int oldCurrentIndex;

    /// <summary>
    /// Voice of the most recently filled SERIF or NARATION row that has one, including rows filled
    /// while scrolling back; null until then.
    /// </summary>
    string lastVoiceName;
    public string LastVoiceName{
        get{
            return lastVoiceName;
        }
    }

	public delegate void Callback(GameObject inObj);
	Callback pressVoice;

	/// <summary>
	/// Creates four DISP_NUM-long pools, so 24 rows when DISP_NUM is 6, and stores the voice
	/// callback.
	/// </summary>
	public void Initialize(Camera inCamera, UIScrollBar inBar, Callback inCallBack) {
		Initialize(inCamera, inBar);
		textObj = AssetUtil.InstantiateEmptyGameObject(this.transform.parent);
		textObj.name = "textObj";
        textObj.SetActive(false);
		serifObj = AssetUtil.InstantiateEmptyGameObject(this.transform.parent);
		serifObj.name = "serifObj";
        serifObj.SetActive(false);
		selectObj = AssetUtil.InstantiateEmptyGameObject(this.transform.parent);
		selectObj.name = "selectObj";
        selectObj.SetActive(false);
        narationObj = AssetUtil.InstantiateEmptyGameObject(this.transform.parent);
		narationObj.name = "narationObj";
        narationObj.SetActive(false);


		logList = new List<LogData> ();
		textObjList = new List<GameObject> ();
		serifObjList = new List<GameObject> ();
		selectObjList = new List<GameObject> ();
        narationObjList = new List<GameObject>();

		for (int i = 0; i < DISP_NUM; i++) {
			GameObject obj;

			obj = AssetUtil.InstantiateAssetBundle("Scenario_List_text");
			obj.name = "text_0";
			textObjList.Add (obj);
			obj.transform.SetParent (textObj.transform, false);

			obj = AssetUtil.InstantiateAssetBundle("Scenario_List_serif");
			obj.name = "serif_0";
			serifObjList.Add (obj);
			obj.transform.SetParent (serifObj.transform, false);
            // Each voice button sends clicks to PressVoice, and gets a BsGUIButtonCommonParam
            // whose str field SetLogData later sets to the entry's voice.
            GameObject btn = obj.transform.Find("btn_voice").gameObject;
            btn.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(PressVoice));
            btn.AddComponent<BsGUIButtonCommonParam>();


			obj = AssetUtil.InstantiateAssetBundle("Scenario_List_select");
            // Update and SetLogData match the same "selct_" prefix, so all three places must use
            // the same spelling.
            obj.name = "selct_0";
			selectObjList.Add(obj);
			obj.transform.SetParent(selectObj.transform, false);


			obj = AssetUtil.InstantiateAssetBundle("Scenario_List_naration");
            obj.name = "naration_0";
			narationObjList.Add(obj);
			obj.transform.SetParent(narationObj.transform, false);
            btn = obj.transform.Find("btn_voice").gameObject;
            btn.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(PressVoice));
            btn.AddComponent<BsGUIButtonCommonParam>();

		}

		oldCurrentIndex = 0;
        this.lastVoiceName = null;

        this.pressVoice = inCallBack;
	}


	/// <summary>
	/// Works only once there are more than DISP_NUM entries; below that, AddData has already filled
	/// every slot. Window example with DISP_NUM 6: CurrentIndex 10 and 20 entries gives min 5 and
	/// max 11; CurrentIndex 9 and 8 entries gives max 8 and min 2.
	/// </summary>
	public new void Update() {
		base.Update ();
		// 表示すべきデータ以外を非表示
		if (objs.Count > DISP_NUM) {
			int isMove = CurrentIndex - oldCurrentIndex;
			if (isMove != 0) {
				int minIndex = CurrentIndex - DISP_NUM + 1;
				if (minIndex < 0) minIndex = 0;
				int maxIndex = minIndex + DISP_NUM;
				if (maxIndex > objs.Count) {
					maxIndex = objs.Count;
					minIndex = maxIndex - DISP_NUM;
					if (minIndex < 0) minIndex = 0;
				}

				// Scrolling forward frees only the slots below minIndex, scanning up from 0.
				// Scrolling back frees only the slots at or above maxIndex, scanning down from the
				// end.
				if (isMove > 0) {
					for (int i = 0; i < objs.Count; i++) {
						if (i >= minIndex) break;
						if (objs [i] == null) continue;
						string name = objs [i].name;
						// The name prefix written by SetLogData decides which pool the row goes
						// back to. Setting the slot to null marks it as empty, so it is filled
						// again when it comes back into the window.
						if (name.IndexOf ("text_") >= 0) {
							objs[i].name = "text_0";
							textObjList.Add (objs [i]);
							objs[i].transform.SetParent (textObj.transform, false);
						} else if (name.IndexOf ("serif_") >= 0) {
							objs[i].name = "serif_0";
							serifObjList.Add (objs [i]);
							objs[i].transform.SetParent (serifObj.transform, false);
						} else if (name.IndexOf ("selct_") >= 0) {
							objs[i].name = "selct_0";
							selectObjList.Add (objs [i]);
							objs[i].transform.SetParent (selectObj.transform, false);
						} else if (name.IndexOf("naration_") >= 0) {
                            objs[i].name = "naration_0";
                            narationObjList.Add(objs[i]);
                            objs[i].transform.SetParent(narationObj.transform, false);
                        }
						objs [i] = null;
					}
				} else {
					for (int i = objs.Count - 1; i >= 0; i--) {
						if (i < maxIndex) break;
						if (objs [i] == null) continue;
						string name = objs [i].name;
						if (name.IndexOf ("text_") >= 0) {
							objs[i].name = "text_0";
							textObjList.Add (objs [i]);
							objs[i].transform.SetParent (textObj.transform, false);
						} else if (name.IndexOf ("serif_") >= 0) {
							objs[i].name = "serif_0";
							serifObjList.Add (objs [i]);
							objs[i].transform.SetParent (serifObj.transform, false);
						} else if (name.IndexOf ("selct_") >= 0) {
							objs[i].name = "selct_0";
							selectObjList.Add (objs [i]);
							objs[i].transform.SetParent (selectObj.transform, false);
                        } else if (name.IndexOf("naration_") >= 0) {
                            objs[i].name = "naration_0";
                            narationObjList.Add(objs[i]);
                            objs[i].transform.SetParent(narationObj.transform, false);
                        }
                        objs [i] = null;
					}
				}


				// 表示すべきログデータがあればログデータを設定する
				for (int i = minIndex; i < minIndex+DISP_NUM; i++) {
					// Stops at the last entry and skips any slot that already holds a row.
					if (logList.Count <= i) break;
					if (objs [i] != null) continue;
					SetLogData (i);
				}

				oldCurrentIndex = CurrentIndex;
			}
		}
	}

	/// <summary>
	/// With CurrentIndex 0 and DISP_NUM 6, entries 0 to 5 get rows at once. Entry 6 (7 entries)
	/// gives minIndex 0, and 7 &lt;= 6 is false, so its slot stays null until Update.
	/// </summary>
	public void AddData(LogData inData) {
		logList.Add (inData);
		objs.Add (null);

		// 1つ分多く立ち上げたデータがあれば その時点でログデータを入れる
		int minIndex = CurrentIndex - DISP_NUM + 1;
		if (minIndex < 0) minIndex = 0;
		int maxIndex = minIndex + DISP_NUM;
		if (maxIndex > objs.Count) {
			maxIndex = objs.Count;
			minIndex = maxIndex - DISP_NUM;
			if (minIndex < 0) minIndex = 0;
		}
		// True when the new entry's index, Count-1, is below minIndex+DISP_NUM.
		if (logList.Count <= minIndex + DISP_NUM) {
			SetLogData (logList.Count - 1);
		}
	}


	/// <summary>
	/// Takes a row from the type's pool only if the slot is empty, then always rewrites the row's
	/// name and content. Calling it on a filled slot therefore just refreshes the text.
	/// </summary>
	private void SetLogData(int index) {
		if (objs.Count <= index) return;
		LogData data = logList [index];

		// 空いている場合はGameObjectを設定/入れ替える
		if (objs [index] == null) {
			List<GameObject> pool = null;
			switch (data.type) {
			case LOG_TYPE.TEXT:
				pool = textObjList;
				break;
			case LOG_TYPE.SERIF:
				pool = serifObjList;
				break;
			case LOG_TYPE.SELECT:
				pool = selectObjList;
				break;

            case LOG_TYPE.NARATION:
                pool = narationObjList;
                break;
            }

            // When no idle row of that type is left, it logs an error and leaves the slot null.
            if (pool.Count == 0) {
                Debug.LogError ("シナリオログ　obj不足");
				return;
			}
			// Taking the last pooled row makes the removal cheap.
			objs [index] = pool [pool.Count - 1];
			pool.RemoveAt (pool.Count - 1);

            objs[index].transform.SetParent(this.transform, false);

            Vector3 pos = Vector3.zero;
			// Rows stack downward by one offset per index; with an offset of 100, index 3 sits at
			// y -300.
			pos.y = -GetOffset () * index;
			objs [index].transform.localPosition = pos;
		}


		switch (data.type) {
		case LOG_TYPE.TEXT:
			// Update reads the prefix to find the pool; the suffix is index+1.
			objs [index].name = "text_" + (index + 1);
			objs [index].transform.Find ("txt_serif").GetComponent<UILabel> ().text = data.text;
			break;
		case LOG_TYPE.SERIF:
			objs [index].name = "serif_" + (index + 1);
			string text = string.Empty;
			if (data.name != string.Empty) {
				text += "[1E90FF]";
				text += data.name;
				text += "[-]";
				text += "\n";
			}
			text += "[000000]";
			text += "　";
			text += data.text.Replace("\n", "\n　");
			text += "[-]";
			objs [index].transform.Find ("txt_serif").GetComponent<UILabel> ().text = text;

			GameObject btn_voice = objs [index].transform.Find ("btn_voice").gameObject;
            // Rows are reused, so the button must be set active or inactive for every entry.
            if (string.IsNullOrEmpty(data.voice)) {
				btn_voice.SetActive (false);
			} else {
                btn_voice.SetActive (true);
                var btnComp = btn_voice.GetComponent<BsGUIButtonCommonParam>();
                btnComp.str = data.voice;
                
                lastVoiceName = data.voice;
            }

			break;
		case LOG_TYPE.SELECT:
			objs [index].name = "selct_" + (index + 1);
			objs [index].transform.Find ("txt_serif").GetComponent<UILabel> ().text = data.select;
			break;
        // Same as SERIF but with plain text and no name header.
        case LOG_TYPE.NARATION:
            objs[index].name = "naration_" + (index + 1);
            objs[index].transform.Find("txt_serif").GetComponent<UILabel>().text = data.text;

            GameObject btn_voice2 = objs[index].transform.Find("btn_voice").gameObject;
            if (string.IsNullOrEmpty(data.voice)) {
                btn_voice2.SetActive(false);
            } else {
                btn_voice2.SetActive(true);
                var btnComp = btn_voice2.GetComponent<BsGUIButtonCommonParam>();
                btnComp.str = data.voice;
                lastVoiceName = data.voice;
            }
            break;
		}
	}

    /// <summary>
    /// Passes the clicked button object to the callback given to Initialize.
    /// </summary>
    public void PressVoice(GameObject obj) {
        pressVoice(obj);
    }

	/// <summary>
	/// Counts every entry, filled or not, so the scroll bar size is 1/entries (20 entries gives
	/// 0.05). With no entries, the float division gives infinity.
	/// </summary>
	public override void CalcActiveObjNum() {
		activeObjNum = objs.Count;
		if (bar != null) {
			bar.barSize = 1.0f / activeObjNum;
		}
	}
}
