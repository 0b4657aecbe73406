/*
 * Project-wide static helpers, many written as Transform or GameObject extensions. Recursive walks
 * over a transform hierarchy change layers, NGUI widget depth and color, find objects or
 * components, or destroy them. Other helpers set up animations, convert between millisecond times
 * and DateTime ticks, between weekday indexes and DayOfWeek, and from a date to a Japanese date
 * string. The rest deep-copy objects through serialization, copy components through reflection,
 * encrypt with AES in CBC mode with zero padding using key settings from NativeManager, and write
 * to the Android clipboard. The recursive walks handle a node before going depth-first into its
 * children. EncryptBinary and DecryptBinary use identical cipher settings and must stay in step
 * for data to round-trip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

/// <summary>
/// プロジェクト全般で使うユーティリティ
/// </summary>
public static class ProjectUtil
{
	/// <summary>
	/// Shared base for ConvertTimeToTicks and ConvertTicksToTime; both offset by its Ticks, which
	/// makes them inverses for whole millisecond values.
	/// </summary>
	public static readonly DateTime CONVERT_BASE_TIME = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// 親も含めた全てのオブジェクトのレイヤーを指定のレイヤーに変更
	/// </summary>
	public static void SetLayer(this GameObject obj , int layer) {
		// A null object ends the recursion. Only obj and its descendants get the layer; its
		// ancestors are not changed.
		if (obj == null) {
			return;
		}

		obj.layer = layer;
		
		foreach (Transform n in obj.transform) {
			if (n == null) {
				continue;
			}
			SetLayer(n.gameObject , layer);
		}
	}
	/// <summary>
	/// ゲームオブジェクトの子以下の全てのdepthをoffset分加算する
	/// </summary>
	/// <param name="obj"> ゲームオブジェクト </param>
	/// <param name="depth"> 加算するdepth </param>
	public static void OffsetDepth(this Transform obj, int depth) {
		if (obj == null) {
			return;
		}

		// The five widget types are checked separately, so a node holding two of them shifts both;
		// for example, depth 3 with offset 10 becomes 13 on each.
		UIPanel uiPanel = obj.GetComponent<UIPanel>();
		if (uiPanel != null) {
			uiPanel.depth += depth;
		}
		UISprite uiSprite = obj.GetComponent<UISprite>();
		if (uiSprite != null) {
			uiSprite.depth += depth;
		}
		UITexture uiTexture = obj.GetComponent<UITexture>();
		if (uiTexture != null) {
			uiTexture.depth += depth;
		}
		UILabel uiLabel = obj.GetComponent<UILabel>();
		if (uiLabel != null) {
			uiLabel.depth += depth;
		}
		AEAuth3.NGUIAEImage uiAEImage = obj.GetComponent<AEAuth3.NGUIAEImage>();
		if (uiAEImage != null) {
			uiAEImage.depth += depth;
		}

		foreach (Transform child in obj.transform) {
			OffsetDepth(child, depth);
		}
	}

	/// <summary>
	/// Recolors every UISprite, UITexture, UILabel and NGUIAEImage in the subtree; UIPanel is not
	/// touched.
	/// </summary>
	public static void SetColor(Transform obj, Color color, List<string> omit=null) {
		if (obj == null) {
			return;
		}

		// A name in omit skips that node and its whole subtree. For example, omit ["Icon"] leaves
		// a node named Icon and all of its descendants unchanged.
		if (omit != null && omit.Contains(obj.name)) {
			return;
		}

		UISprite uiSprite = obj.GetComponent<UISprite>();
		if (uiSprite != null) {
			uiSprite.color = color;
		}

		UITexture uiTexture = obj.GetComponent<UITexture>();
		if (uiTexture != null) {
			uiTexture.color = color;
		}

		UILabel uiLabel = obj.GetComponent<UILabel>();
		if (uiLabel != null) {
			uiLabel.color = color;
		}

		AEAuth3.NGUIAEImage uiAEImage = obj.GetComponent<AEAuth3.NGUIAEImage>();
		if (uiAEImage != null) {
			uiAEImage.color = color;
		}

		foreach (Transform child in obj.transform) {
			SetColor(child, color, omit);
		}
	}

	/// <summary>
	/// 名前で子以下のオブジェクトを探す
	/// </summary>
	public static Transform findObj(this Transform inObj , string inName) {
		// The search order is: direct children by exact name, then Transform.Find, then a
		// depth-first search of each child, and finally the node itself. A direct child therefore
		// wins over a deeper match.
		Transform finder = null;
		
		if(inObj != null) {
			//通常サーチ
			foreach(Transform n in inObj)
			{
				if(n.name == inName) {
					finder = n;
					break;
				}
			}
			// Transform.Find as well: the same children here, but it lets the engine answer for a child
			// that missing art does not have.
			if(finder == null) {
				// Transform.Find also accepts a slash-separated path such as "a/b", which the name
				// loop above cannot match.
				finder = inObj.Find(inName);
			}
			
			//子以下をサーチ
			if(finder == null) {
				foreach(Transform n in inObj)
				{
					// The recursive call searches n's subtree and then n itself, so the first
					// child in order whose subtree matches decides the result.
					if((finder = findObj(n , inName)) != null) {
						break;
					}
				}
				// The node matches itself only after its entire subtree has failed to match.
				if(finder == null && inObj.name == inName) {
					finder = inObj;
				}
			}
		}
		
		return finder;
	}
	
	/// <summary>
	/// 型で子以下のコンポーネントを探す
	/// </summary>
	public static T findComponent<T>(this Transform inObj) where T : Component {
		T comp = null;
		
		if(inObj != null) {
			// Checks the node itself first, then each child depth-first, and returns the first
			// component found; a null input gives null.
			if((comp = inObj.GetComponent<T>()) == null) {
				foreach(Transform n in inObj)
				{
					if((comp = findComponent<T>(n)) != null) {
						break;
					}
				}
			}
		}
		
		return comp;
	}

	/// <summary>
	/// 名前で子以下のオブジェクトを削除
	/// </summary>
	public static void destroyObj(this Transform inObj , string inName) {
		// Because it relies on findObj's search order, only the first match is destroyed, even
		// when other objects share the name.
		Transform finder = findObj(inObj , inName);
		if(finder == null) {
			return;
		}
		destroyObj(finder.gameObject);
	}
	
	/// <summary>
	/// 指定のオブジェクトを削除
	/// </summary>
	public static void destroyObj(this GameObject inObj) {
		if(inObj == null) {
			return;
		}
		
		// Unity's Destroy takes effect later in the frame. Deactivating and detaching first hides
		// the object at once and removes it from its parent's children, so later walks of the
		// parent no longer see it.
		inObj.SetActive( false );
		
		inObj.transform.parent = null;
		UnityEngine.Object.Destroy(inObj);
	}
	
	/// <summary>
	/// 型で子以下のコンポーネントを削除
	/// </summary>
	public static void destroyComponent<T>(this Transform inObj) where T : Component {
		if(inObj != null) {
			// Removes the component from this node and from every descendant; each Destroy takes
			// effect later in the frame.
			T comp = inObj.GetComponent<T>();
			if(comp != null) {
				UnityEngine.Object.Destroy(comp);
				comp = null;
			}
			foreach(Transform n in inObj)
			{
				destroyComponent<T>(n);
			}
		}
	}

	/// <summary>
	/// 名前で子以下のオブジェクトのコンポーネントを取得
	/// </summary>
	public static T GetComponentFromObj<T>(this Transform inObj , string inName) where T : Component {
		// Returns null when no object with that name is found.
		Transform finder = findObj(inObj , inName);
		if(finder != null) {
			return finder.gameObject.GetComponent<T>();
		}
		return null;
	}
	
	/// <summary>
	/// 名前で子以下のオブジェクトのコンポーネントを取得
	/// </summary>
	public static T GetComponentFromObj<T>(this GameObject inObj , string inName) where T : Component {
		if(inObj != null) {
			return GetComponentFromObj<T>(inObj.transform , inName);
		}
		return null;
	}
	
	/// <summary>
	/// 名前で子以下のオブジェクトの表示/非表示を切り替え
	/// </summary>
	public static void setActive(Transform inObj , string inName , bool sw) {
		// Does nothing when no object with that name is found.
		Transform finder = findObj(inObj , inName);
		if(finder != null) {
			finder.gameObject.SetActive(sw);
		}
	}

	/// <summary>
	/// シェーダのリセット
	/// </summary>
	public static void ResetShader(Transform obj) {
		// Looks up by name, with Shader.Find, every shader used by this node's Renderer materials,
		// UISprite, UITexture and UIAtlas, then recurses into the children. Reading
		// render.materials gives the renderer its own material instances.
		Renderer render = obj.GetComponent<Renderer>();
		if(render != null) {
			foreach(Material m in render.materials) {
				Shader s = Shader.Find(m.shader.name);
			}
		}
		UISprite uiSprite = obj.GetComponent<UISprite>();
		if(uiSprite != null && uiSprite.material != null) {
			Shader s = Shader.Find(uiSprite.material.shader.name);
		}
		UITexture uiTexture = obj.GetComponent<UITexture>();
		if(uiTexture != null && uiTexture.shader != null) {
			Shader s = Shader.Find(uiTexture.shader.name);
		}
		UIAtlas uiAtlas = obj.GetComponent<UIAtlas>();
		if(uiAtlas != null && uiAtlas.spriteMaterial != null) {
			Shader s = Shader.Find(uiAtlas.spriteMaterial.shader.name);
		}
		foreach(Transform child in obj) {
			ResetShader(child);
		}
	}

	/// <summary>
	/// 0～255の値でカラーを生成
	/// </summary>
	public static Color GetColorFromInt(int r , int g , int b , int a=255) {
		// For example, (255, 128, 0) gives (1, about 0.502, 0, 1); values outside 0 to 255 are not
		// clamped.
		return new Color(r/255.0f , g/255.0f , b/255.0f , a/255.0f);
	}

	/// <summary>
	/// アニメーションの速度変更
	/// </summary>
	public static void SetAnimationSpeed(Animation anim , float speed) {
		if(anim == null) {
			return;
		}
		foreach(AnimationState state in anim){
			state.speed = speed;
		}
	}

	/// <summary>
	/// アニメーションを初期化
	/// </summary>
	public static void initAnimation(this Animation anim) {
		// With no autoplay and ClampForever on every state, each clip holds its last frame when it
		// ends. anim must not be null.
		anim.playAutomatically = false;
		foreach(AnimationState state in anim) {
			state.wrapMode = WrapMode.ClampForever;
		}
	}

	/// <summary>
	/// アニメーション中か調べる
	/// </summary>
	public static bool isAnimation(Animation anim) {
		bool sw = false;
		foreach(AnimationState state in anim) {
			// Returns true if any enabled state has time still below its length.
			if(state.enabled && state.time < state.length) {
				sw = true;
			}
		}
		return sw;
	}

	/// <summary>
	/// 配列のシャッフル
	/// </summary>
	static public T[] ShuffleArray<T>(T[] inArray) {
		// The input array is copied, so it stays unchanged. The loop swaps index n with a random
		// index from 0 to n while counting down; for length 3, it swaps index 2 with one of 0–2,
		// then index 1 with 0 or 1.
		T[] newArray = new T[inArray.Length];
		inArray.CopyTo(newArray , 0);
		//shuffle array
		System.Random r = new System.Random();
		for(int n = newArray.Length ; n > 1 ; )
		{
			--n;
			int swapKey = r.Next(n + 1);
			T temp = newArray[swapKey];
			newArray[swapKey] = newArray[n];
			newArray[n] = temp;
		}
		return newArray;
	}

	/// <summary>
	/// Dictionaryに要素があれば内容の置き換え、なければ追加する
	/// </summary>
	static public void UpdateDictionary<T, K>( Dictionary<T, K> dic, T key, K val ) {
		if (dic == null) {
			return;
		}

		// A null value is dropped: an existing entry keeps its old value and no key is added.
		// Value types are never null.
		if (val == null) {
			return;
		}

		if (dic.ContainsKey(key) == true) {
			dic[key] = val;
		}else{
			dic.Add(key, val);
		}
	}

	/// <summary>
	/// テキスト内の特殊記号を変換
	/// </summary>
	public static string  ConvertStr( string  str ){
		if ( str == null ) { return str; }
		// Replaces the two-character sequence backslash-n with a real newline.
		return str.Replace("\\n","\n"); // 改行
	}

	/// <summary>
	/// スクリプトで使用する時間単位(ms)をTicks単位に変換
	/// </summary>
	public static long ConvertTimeToTicks(long time)
	{
		long ticks = time;
		// One millisecond is 10000 ticks, so time 1 gives CONVERT_BASE_TIME.Ticks + 10000.
		ticks = time * 10000 + CONVERT_BASE_TIME.Ticks;
		return ticks;
	}

	/// <summary>
	/// Ticks単位をスクリプトで使用する時間単位(ms)に変換
	/// </summary>
	public static long ConvertTicksToTime(long ticks)
	{
		long time = ticks;
		// Integer division drops sub-millisecond ticks, and ticks below the base give a negative
		// time.
		time = ((ticks - CONVERT_BASE_TIME.Ticks) / 10000);
		return time;
	}

	public static T DeepCopy<T>(T inSrc)
    {
        //masterリロード用のコピー
        using (var mem = new MemoryStream())
        {
            var formatter = new BinaryFormatter();

            // BinaryFormatter needs T and every object it reaches to be serializable, otherwise
            // Serialize throws. The result is a fully separate object graph.
            formatter.Serialize(mem, inSrc);


            mem.Position = 0;
            var result = formatter.Deserialize(mem);
            return (T)result;
        }
    }

	public static Component CopyComponent(GameObject inDst , Component inOrg) {
		var tmpType = inOrg.GetType();
		// Adds a new component of the same runtime type to inDst, so the copy happens there rather
		// than onto an existing component.
		var tmpDstComp = inDst.AddComponent(tmpType);
		BindingFlags tmpFlags = BindingFlags.Public | BindingFlags.Instance;

		//プロパティのコピー
		var tmpProperties = tmpType.GetProperties(tmpFlags);
		foreach (var prop in tmpProperties)
		{
			// Public writable instance properties are copied, except "name". A property that
			// throws on get or set is skipped on its own, and reference values end up shared
			// rather than cloned.
			if (prop.CanWrite && !prop.Name.Equals("name")) {
				try
				{
					prop.SetValue(tmpDstComp, prop.GetValue(inOrg, null), null);
				}
				catch {}
			}
		}

		//フィールドのコピー
		var tmpFields = tmpType.GetFields();
		foreach (var field in tmpFields)
		{
			// Public instance fields are copied, excluding static and const ones; reference-type
			// fields share the same object as the original.
			if (field.IsPublic && (!field.IsStatic) && (!field.IsLiteral)) {
				field.SetValue(tmpDstComp , field.GetValue(inOrg));
			}
		}

		return tmpDstComp;
	}

    /// <summary>
    /// AESによる暗号化を行う
    /// </summary>
    public static byte[] EncryptBinary(byte[] inBinData)
    {
        //暗号化アルゴリズムを作成
        RijndaelManaged tmpRijndael = new RijndaelManaged();

        //共通鍵暗号化方式
        tmpRijndael.Mode = CipherMode.CBC;
        // Zeros padding fills the last block with zero bytes, so after decryption any trailing
        // zero bytes of the original data are removed together with the padding.
        tmpRijndael.Padding = PaddingMode.Zeros;

        //共有鍵の長さ
        tmpRijndael.KeySize = NativeManager.CryptoKeySize;
        //ブロックサイズ
        tmpRijndael.BlockSize = NativeManager.CryptoBlockSize;

        //共有鍵を設定する
        tmpRijndael.Key = NativeManager.CryptoKey;
        //IV
        tmpRijndael.IV = NativeManager.CryptoIV;

        //AESの転送データ型に変換
        ICryptoTransform tmpEncryptor = tmpRijndael.CreateEncryptor();

        //変換ストリームを作成
        MemoryStream tmpMemoryStream = new MemoryStream();
        // FlushFinalBlock must be called before ToArray; without it the last padded block would be
        // missing from the output.
        CryptoStream tmpCryptoStream = new CryptoStream(tmpMemoryStream , tmpEncryptor , CryptoStreamMode.Write);

        //暗号化データの書き込む
        tmpCryptoStream.Write(inBinData,0,inBinData.Length);
        tmpCryptoStream.FlushFinalBlock();

        // The output length is the input rounded up to a whole number of blocks; for example, 20
        // bytes with 16-byte blocks gives 32.
        return tmpMemoryStream.ToArray();
    }

    /// <summary>
    /// AESによる暗号化を解く
    /// </summary>
    public static byte[] DecryptBinary(byte[] inBinData)
    {
        //暗号化アルゴリズムを作成
        RijndaelManaged tmpRijndael = new RijndaelManaged();

        //共通鍵暗号化方式
        tmpRijndael.Mode = CipherMode.CBC;
        tmpRijndael.Padding = PaddingMode.Zeros;

        //共有鍵の長さ
        tmpRijndael.KeySize = NativeManager.CryptoKeySize;
        //ブロックサイズ
        tmpRijndael.BlockSize = NativeManager.CryptoBlockSize;

        //共有鍵を設定する
        tmpRijndael.Key = NativeManager.CryptoKey;
        //IV
        tmpRijndael.IV = NativeManager.CryptoIV;

        //AESの転送データ型に変換
        ICryptoTransform tmpDecryptor = tmpRijndael.CreateDecryptor();

        //変換ストリームを作成
        MemoryStream tmpMemoryStream = new MemoryStream(inBinData);
        // Uses the same mode, padding, key, IV and block settings as EncryptBinary; any difference
        // gives wrong plaintext.
        CryptoStream tmpCryptoStream = new CryptoStream(tmpMemoryStream , tmpDecryptor , CryptoStreamMode.Read);

        //暗号化データの読み込む
        byte[] tmpReadData = new byte[inBinData.Length];
        // A single Read into a buffer the size of the ciphertext; with zero padding, the plaintext
        // is never longer than that.
        int tmpReadLength = tmpCryptoStream.Read(tmpReadData,0,tmpReadData.Length);
        // The zero padding of the last block is dropped.
        while(tmpReadLength > 0 && tmpReadData[tmpReadLength - 1] == 0)
            tmpReadLength--;

        //処理サイズが同じなら返す
        if(tmpReadLength == tmpReadData.Length)
            return tmpReadData;

        //パディングをはずす
        byte[] tmpResultData = new byte[tmpReadLength];
        // Copies only the bytes left after trimming into a new array of that exact length.
        Array.Copy(tmpReadData , tmpResultData , tmpReadLength);

        return tmpResultData;
    }

    /// <summary>
    /// DayOfWeek型をインデックスに変換する
    /// </summary>
    public static int ChangeDoW2Index(DayOfWeek inDoW)
    {
        // Maps Sunday=0…Saturday=6 onto Monday=0…Sunday=6. For example, Sunday gives -1, which
        // becomes 7 - 1 = 6.
        int tmpIndex = (int)inDoW - 1;
        if(tmpIndex < 0)
            tmpIndex = Enum.GetNames(typeof(DayOfWeek)).Length - 1;

        return tmpIndex;
    }

    /// <summary>
    /// インデックスをDayOfWeek型に変換する
    /// </summary>
    public static DayOfWeek ChangeIndex2DoW(int inIndex)
    {
        // The inverse of ChangeDoW2Index: index 6 gives 7, which wraps to 0 (Sunday), and index 0
        // gives Monday.
        int tmpDoW = inIndex + 1;
        if(tmpDoW >= Enum.GetNames(typeof(DayOfWeek)).Length)
            tmpDoW = 0;
        
        return (DayOfWeek)tmpDoW;
    }

    /// <summary>
    /// 時刻を変換描画できる文字列に変換する
    /// </summary>
    public static string DateTime2Text(DateTime inDate)
    {
        // Year, month and day are written without zero padding, followed by the weekday kanji in
        // parentheses.
        string tmpStr = string.Empty;

        //年
        tmpStr = inDate.Year.ToString() + "年";

        //月
        tmpStr += inDate.Month.ToString() + "月";

        //日
        tmpStr += inDate.Day.ToString() + "日";

        //曜日
        tmpStr += "(";
        switch(inDate.DayOfWeek)
        {
            case DayOfWeek.Monday:      //月
            tmpStr += "月";
            break;

            case DayOfWeek.Tuesday:     //火
            tmpStr += "火";
            break;

            case DayOfWeek.Wednesday:   //水
            tmpStr += "水";
            break;

            case DayOfWeek.Thursday:    //木
            tmpStr += "木";
            break;

            case DayOfWeek.Friday:      //金
            tmpStr += "金";
            break;

            case DayOfWeek.Saturday:    //土
            tmpStr += "土";
            break;

            case DayOfWeek.Sunday:      //日
            tmpStr += "日";
            break;
        }
        tmpStr += ")";

        return tmpStr;
    }

    // クリップボードへコピー
    public static void CopyToClipboard( string inText )
    {
        // Works only on Android through JNI. It gets the current activity from UnityPlayer and
        // runs ClipboardManager.setPrimaryClip on the UI thread through runOnUiThread, with
        // "simple text" as the clip label.
        AndroidJavaClass tmpAndroidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject tmpAndroidActivity = tmpAndroidJC.GetStatic<AndroidJavaObject>("currentActivity");
        tmpAndroidActivity.Call("runOnUiThread", new AndroidJavaRunnable(()=>{
            AndroidJavaObject tmpClipBoardManager =
                tmpAndroidActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass tmpClipDataCS = new AndroidJavaClass("android.content.ClipData");
            AndroidJavaObject tmpClipData =
                tmpClipDataCS.CallStatic<AndroidJavaObject>("newPlainText", "simple text", inText );
            tmpClipBoardManager.Call("setPrimaryClip", tmpClipData);
        }));
    }
}
