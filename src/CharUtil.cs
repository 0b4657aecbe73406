/*
 * Holds static character master data read from asset bundles. Level tables go to DataManager;
 * per-character components, the name list, limit-over parameters and face data are copied onto one
 * hidden, inactive GameObject and kept in static fields. ClearCharBaseData must run before
 * SetCharaBaseData or GetCharaBaseData, because it is the only place that creates the character
 * dictionary. The Set methods load bundles by fixed names, and the Get methods read the cached
 * copies, falling back to fixed defaults when nothing was loaded. It also pushes textures into
 * NGUI texture materials and builds id-range folder names.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharUtil
{
	/// <summary>
	/// Copied character components keyed by id, filled by SetCharaBaseData and read by
	/// GetCharaBaseData.
	/// </summary>
	private static Dictionary<int, Component> mCharBaseData;
	private static NameListData mNameListData;
	private static LimitOverParamList mLimitOverParamList;
	private static MikoFaceData mMikoFaceData;

	private static GameObject mCharBaseDataScene = null;
	/// <summary>
	/// Created on first use and set inactive. Every copy this class makes is attached here, so
	/// destroying it in ClearCharBaseData removes all of them together.
	/// </summary>
	private static GameObject CharBaseDataScene
	{
		get
		{
			if(mCharBaseDataScene == null)
			{
				mCharBaseDataScene = new GameObject("CharBaseData");
				mCharBaseDataScene.SetActive(false);
			}
			
			return mCharBaseDataScene;
		}
	}
	
	public static void ClearCharBaseData()
	{
		// The dictionary is replaced rather than cleared, so a dictionary returned earlier by
		// GetCharaBaseDataList keeps its old entries.
		mCharBaseData   = new Dictionary<int, Component>();
		mNameListData   = null;
		mLimitOverParamList = null;
		mMikoFaceData       = null;
		
		DataManager.ClearCharLevelTable();
		
		if(mCharBaseDataScene != null)
		{
			Object.Destroy(mCharBaseDataScene);
			mCharBaseDataScene = null;
		}
	}
	
	/// <summary>
	/// 次のレベルの必要経験値取得
	/// </summary>
	public static int GetNextLevelExp(int inLevelType, int inLv)
	{
		// Looks for the entry whose level is inLv + 1 in the table for inLevelType; for inLv 4 it
		// returns the exp of level 5. Returns 0 when the type is unknown or no such level exists,
		// for example at the top level.
		int resultExp = 0;
		
		List<CharLevelType.CharLevel> charLevelList;
		if(DataManager.GetCharLevelTable().TryGetValue(inLevelType, out charLevelList))
		{
			foreach(CharLevelType.CharLevel charLevel in charLevelList)
			{
				if(charLevel.level != inLv + 1)
				{
					continue;
				}
				
				resultExp = charLevel.exp;
				break;
			}
		}
		
		return resultExp;
	}
	
	/// <summary>
	/// キャラレベルデータセット
	/// </summary>
	private static void SetCharLevelData(CharLevelType levelType)
	{
		// Builds fresh entries that hold only exp and level, then stores the list under
		// levelType.levelType.
		List<CharLevelType.CharLevel> charLevelList = new List<CharLevelType.CharLevel>();
		foreach(CharLevelType.CharLevel charLevel in levelType.levelTable)
		{
			CharLevelType.CharLevel data = new CharLevelType.CharLevel();
			data.exp	= charLevel.exp;
			data.level	= charLevel.level;
			
			charLevelList.Add(data);
		}
		
		DataManager.GetCharLevelTable().Add(levelType.levelType, charLevelList);
	}
	
	/// <summary>
	/// キャラレベルデータセット
	/// </summary>
	public static void SetCharLevelData()
	{
		// Each CharLevelType component on the bundle object is one level type. Nothing is added
		// when the bundle is not loaded.
		GameObject levelList = (GameObject)AssetUtil.GetAssetBundle("CharLevelData");
		if(levelList != null)
		{
			CharLevelType[] tmpArray = levelList.GetComponents<CharLevelType>();
			if(tmpArray.Length > 0)
			{
				foreach(CharLevelType charLevelList in tmpArray)
				{
					SetCharLevelData(charLevelList);
				}
			}
		}
	}
	
	public static ItemModel GetCharaBaseData(int charaId)
	{
		// Prefers the battle data object from AssetManager. The first of CharBaseData, MediumData
		// or PvpMediumData found on it is copied and registered, so each call with a loaded object
		// makes a new copy. The cached entry, or null, is returned only when no usable object is
		// found.
		Object mediumInfo = AssetManager.GetInstance().GetCharBattleDataObject(charaId);
		if(mediumInfo != null)
		{
			CharBaseData data = ((GameObject)mediumInfo).GetComponent<CharBaseData>();
			if(data != null)
			{
				return (ItemModel)SetCharaBaseData(data);
			}
			
			MediumData mData = ((GameObject)mediumInfo).GetComponent<MediumData>();
			if(mData != null)
			{
				return (ItemModel)SetCharaBaseData(mData);
			}
			
			PvpMediumData pData = ((GameObject)mediumInfo).GetComponent<PvpMediumData>();
			if(pData != null)
			{
				return (ItemModel)SetCharaBaseData(pData);
			}
		}
		
		Component obj = null;
		if(mCharBaseData.TryGetValue(charaId, out obj))
		{
			return (ItemModel)obj;
		}
		
		return null;
	}
	
	public static Component SetCharaBaseData(Component tmp)
	{
		// Copies tmp onto the hidden holder, initializes the copy according to its type, and
		// stores it through ProjectUtil.UpdateDictionary under its id. A component of none of the
		// three types keeps id 0.
		Component data = ProjectUtil.CopyComponent(CharBaseDataScene, tmp);
		
		int id = 0;
		CharBaseData bData = data as CharBaseData;
		MediumData   mData = data as MediumData;
		PvpMediumData pData = data as PvpMediumData;
		if(bData != null)
		{
			bData.Initialize();
			id = bData.id;
			
			// Parts are read from the source component's object, not from the copy. Each part is
			// copied to the holder and hidden from the inspector.
			CharPartsData[] partsData = tmp.GetComponents<CharPartsData>();
			if(partsData.Length > 0)
			{
				bData.partsData = new CharPartsData[partsData.Length];
				for(int i=0; i<partsData.Length; i++)
				{
					bData.partsData[i] = ProjectUtil.CopyComponent(CharBaseDataScene, partsData[i]) as CharPartsData;
					bData.partsData[i].hideFlags = HideFlags.HideInInspector;
				}
			}
			// The promote data is filled only in service (IN_SERVICE). In any other state promoteData
			// is left as the copy has it.
			if(DataManager.CloseModeState.STATE.IN_SERVICE == DataManager.GetCloseModeState().GetState())
			{
				// The lambda uses the id set just above and keeps only the promote equip rows
				// whose charaId matches it.
				bData.promoteData
					= new CharPromoteData(CloneMstManager.GetInstance().cloneMstData.mCharaPromoteEquipData.getList().FindAll(item => item.charaId == id));
			}
		}
		else if(mData != null)
		{
			mData.Initialize();
			id = mData.id;
		}
		else if(pData != null)
		{
			pData.Initialize();
			id = pData.id;
		}
		
		data.hideFlags = HideFlags.HideInInspector;
		ProjectUtil.UpdateDictionary<int, Component>(mCharBaseData, id, data);
		
		return data;
	}
	
	public static void SetNameListData()
	{
		GameObject nameList = (GameObject)AssetUtil.GetAssetBundle("NameListData");
		// When the bundle or its component is missing, nothing happens and any earlier list stays
		// in place.
		NameListData tmp = (nameList == null) ? null : nameList.GetComponent<NameListData>();
		if(tmp != null)
		{
			mNameListData = (NameListData)ProjectUtil.CopyComponent(CharBaseDataScene, tmp);
			mNameListData.hideFlags = HideFlags.HideInInspector;
		}
	}
	/// <summary>
	/// These three getters return "None" until SetNameListData has loaded a list; after that, idx
	/// indexes the list directly with no range check.
	/// </summary>
	public static string GetIllustratorName(int idx)
	{
		return mNameListData == null ? "None" : mNameListData.illustratorNameList[idx];
	}
	public static string GetCastName(int idx)
	{
		return mNameListData == null ? "None" : mNameListData.castNameList[idx];
	}
	public static string GetWriterName(int idx)
	{
		return mNameListData == null ? "None" : mNameListData.writerNameList[idx];
	}
	
	public static void SetLimitOverParam()
	{
		GameObject limitOverParamList = (GameObject)AssetUtil.GetAssetBundle("LimitOverParamList");
		LimitOverParamList tmp = (limitOverParamList == null) ? null : limitOverParamList.GetComponent<LimitOverParamList>();
		if(tmp != null)
		{
			mLimitOverParamList = (LimitOverParamList)ProjectUtil.CopyComponent(CharBaseDataScene, tmp);
			mLimitOverParamList.hideFlags = HideFlags.HideInInspector;
		}
	}
	public static LimitOverParam GetLimitOverParam(int idx)
	{
		// Returns a new default LimitOverParam when no list is loaded; idx is used unchecked.
		return mLimitOverParamList == null ? new LimitOverParam() : mLimitOverParamList.paramList[idx];
	}
	
	public static string GetCharIdPath(int inId)
	{
		// Ids are grouped in blocks of 20 below 7000 and blocks of 50 from 7000 up. For example,
		// 123 gives 6 and 7, scaled to 120 and 139, so "0120-0139"; 7012 gives "7000-7049".
		int charIdRoundBase = inId >= 7000 ? 50 : 20;
		
		int start = inId / charIdRoundBase;
		int end   = start + 1;
		start *= charIdRoundBase;
		end   *= charIdRoundBase;
		--end;
		
		return start.ToString("D4") + "-" + end.ToString("D4");
	}
	
	/// <summary>
	/// Writes the same three textures to the widget's material and, when present, to its draw
	/// call's dynamic material, then marks the widget changed. Null arguments clear the slots; an
	/// argument that is not a Texture fails the cast.
	/// </summary>
	public static void setTex(UITexture tex, object obj = null, object msk = null, object rfm = null)
	{
		if(tex != null)
		{
			if(tex.material != null)
			{
				tex.material.SetTexture("_MainTex", (Texture)obj);
				tex.material.SetTexture("_MaskTex", (Texture)msk);
				tex.material.SetTexture("_ReflectionMap", (Texture)rfm);
			}
			if(tex.drawCall != null && tex.drawCall.dynamicMaterial != null)
			{
				tex.drawCall.dynamicMaterial.SetTexture("_MainTex", (Texture)obj);
				tex.drawCall.dynamicMaterial.SetTexture("_MaskTex", (Texture)msk);
				tex.drawCall.dynamicMaterial.SetTexture("_ReflectionMap", (Texture)rfm);
			}
			tex.MarkAsChanged();
		}
	}
	/// <summary>
	/// Follows the same pattern as setTex, filling five slots: two main textures, their two masks
	/// and the reflection map.
	/// </summary>
	public static void setTexM(UITexture tex, object kmn, object mk, object kmnm, object mkm, object rfm)
	{
		if(tex != null)
		{
			if(tex.material != null)
			{
				tex.material.SetTexture("_MainTex", (Texture)kmn);
				tex.material.SetTexture("_Miko", (Texture)mk);
				tex.material.SetTexture("_MainMask", (Texture)kmnm);
				tex.material.SetTexture("_MikoMask", (Texture)mkm);
				tex.material.SetTexture("_ReflectionMap", (Texture)rfm);
			}
			if(tex.drawCall != null && tex.drawCall.dynamicMaterial != null)
			{
				tex.drawCall.dynamicMaterial.SetTexture("_MainTex", (Texture)kmn);
				tex.drawCall.dynamicMaterial.SetTexture("_Miko", (Texture)mk);
				tex.drawCall.dynamicMaterial.SetTexture("_MainMask", (Texture)kmnm);
				tex.drawCall.dynamicMaterial.SetTexture("_MikoMask", (Texture)mkm);
				tex.drawCall.dynamicMaterial.SetTexture("_ReflectionMap", (Texture)rfm);
			}
			tex.MarkAsChanged();
		}
	}
	
	public static string GetMikoFace(int charaId, int face)
	{
		string ret = null;
		
		if(mMikoFaceData != null)
		{
			foreach(MikoFaceData.MikoFace data in mMikoFaceData.mikoFace)
			{
				if(data.id == charaId)
				{
					// Face codes 1 to 7 select a named expression; any other value, including 0,
					// selects normal.
					if     (face == 1){ ret = data.fine;     }
					else if(face == 2){ ret = data.smile;    }
					else if(face == 3){ ret = data.surprise; }
					else if(face == 4){ ret = data.trouble;  }
					else if(face == 5){ ret = data.angry;    }
					else if(face == 6){ ret = data.sad;      }
					else if(face == 7){ ret = data.sleep;    }
					else              { ret = data.normal;   }
					
					// An empty or missing file name is returned as is, without the folder prefix.
					// The scan stops at the first entry with a matching id.
					if(!string.IsNullOrEmpty(ret))
					{
						ret = data.folder + "/" + ret;
					}
					
					break;
				}
			}
		}
		
		return ret;
	}
	
	public static int GetMikoSort(int charaId)
	{
		// Returns -1 when face data is not loaded or the id has no entry.
		int ret = -1;
		
		if(mMikoFaceData != null)
		{
			foreach(MikoFaceData.MikoFace data in mMikoFaceData.mikoFace)
			{
				if(data.id == charaId)
				{
					ret = data.sort;
					break;
				}
			}
		}
		
		return ret;
	}
	
	
	public static void SetMikoFaceData()
	{
		GameObject mikoFace = (GameObject)AssetUtil.GetAssetBundle("MikoFaceData");
		MikoFaceData tmp = (mikoFace == null) ? null : mikoFace.GetComponent<MikoFaceData>();
		if(tmp != null)
		{
			mMikoFaceData = (MikoFaceData)ProjectUtil.CopyComponent(CharBaseDataScene, tmp);
		}
	}
	
	/// <summary>
	/// キャラ基礎データリストの取得
	///  各登録データの振り分け等に使用
	/// </summary>
	public static Dictionary<int, Component> GetCharaBaseDataList()
	{
		// Returns the live dictionary, so changes made by callers change the cache itself.
		return mCharBaseData;
	}
}
