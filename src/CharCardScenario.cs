/*
 * Shows a scenario character image on this object's UITexture, chosen by id, by id plus face, or
 * by a texture name in tex. Each change runs setup, which queues the old bundle for unloading and
 * calls isDisp. Update keeps calling isDisp, which requests the bundle, waits while it loads, then
 * binds it and unloads the queued ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharCardScenario : MonoBehaviour
{
	//==============================
	// public

	//------------------------------
	// constant

	public enum FACE
	{
		NORMAL,
		FINE,
		SMILE,
		SURPRISE,
		TROUBLE,
		ANGRY,
		SAD,
		SLEEP
	}

	//------------------------------
	// variable

	public int id
	{
		get
		{
			return mId;
		}

		set
		{
			if(mId != value)
			{
				mId = value;
				mFace = -1;
				mTex = null;

				// Ids 2000 to 2999 wait for face before loading, because their image comes from
				// the face; other ids load at once.
				if(mId < 2000 || mId >= 3000)
				{
					setup();
				}
			}
		}
	}

	public int pri
	{
		get;
		set;
	}

	//------------------------------
	// property

	public FACE face
	{
		get
		{
			return (FACE)mFace;
		}

		set
		{
			if(mFace != (int)value)
			{
				mFace = (int)value;

				if(mId >= 2000 && mId < 3000)
				{
					setup();
				}
			}
		}
	}

	public string tex
	{
		get
		{
			return mTex;
		}

		set
		{
			if(mTex != value)
			{
				mTex = value;
				// 9999 only makes mId positive so isDisp will load; the name in mTex picks the
				// bundle.
				mId = 9999;

				setup();
			}
		}
	}

	//==============================
	// private

	//------------------------------
	// variable

	System.Type mTyp;

	UITexture mCard;

	int mId;
	int mFace;
	string mTex;
	string mCardNam;
	List<string> mRemove;

	//------------------------------
	// function

	public bool isDisp()
	{
		// The UITexture is looked up only once something is requested.
		if(mCard == null && mId > 0)
		{
			mTyp = SceneManager.GetInstance().Scene.GetType();

			mCard = GetComponent<UITexture>();

			if(mCard == null)
			{
				mId = 0;
				mTex = null;
			}
			else
			{
				mCard.mainTexture = null;
				mCard.material = new Material(Shader.Find("SRB/CardKira"));

				CharUtil.setTex(mCard, null, null, null);
			}
		}

		bool ret = true;

		if(mRemove != null)
		{
			if(!string.IsNullOrEmpty(mCardNam))
			{
				if(AssetUtil.IsLoadingAssetBundle(mCardNam))
				{
					ret = false;

					AssetUtil.ChangeLoadAssetBundlePriority(mCardNam, pri);
				}
			}
			else if(mId > 0)
			{
				ret = false;

				if(string.IsNullOrEmpty(mTex))
				{
					// A face name with a folder is loaded by full path but kept by the part after
					// the first slash, e.g. x/y is kept as y, and with no slash the whole name
					// stays; without a face name the default scenario card is loaded.
					mCardNam = CharUtil.GetMikoFace(mId, mFace);
					if(string.IsNullOrEmpty(mCardNam))
					{
						mCardNam = "card_scenario_" + mId.ToString("D4");
						AssetUtil.LoadAssetBundle("Textures/CharImage/Scenario/" + mCardNam, mTyp, pri);
					}
					else
					{
						AssetUtil.LoadAssetBundle("Textures/Scenario/Char/" + mCardNam, mTyp, pri);
						mCardNam = mCardNam.Substring(mCardNam.IndexOf("/") + 1);
					}
				}
				else if(mTex.IndexOf("card_scenario_") == 0)
				{
					mCardNam = mTex;
					AssetUtil.LoadAssetBundle("Textures/CharImage/Scenario/" + mCardNam, mTyp, pri);
				}
				else if(mTex.IndexOf("/") > 0)
				{
					mCardNam = mTex.Substring(mTex.IndexOf("/") + 1);
					AssetUtil.LoadAssetBundle("Textures/Scenario/Char/" + mTex, mTyp, pri);
				}
				else
				{
					// A tex in neither form clears the request and finishes at once, leaving the
					// texture empty.
					mId = 0;
					mTex = null;
					ret = true;
				}
			}

			if(ret)
			{
				if(mCard != null)
				{
					object tex = string.IsNullOrEmpty(mCardNam) ? null : AssetUtil.GetAssetBundle(mCardNam);

					CharUtil.setTex(mCard, tex, null, null);
				}

				if(mRemove != null)
				{
					foreach(string r in mRemove)
					{
						AssetUtil.UnloadAssetBundle(r, mTyp, true);
					}
				}
				mRemove = null;
			}
		}
		return ret;
	}

	void setup()
	{
		if(mRemove == null)
		{
			mRemove = new List<string>();
		}
		if(!string.IsNullOrEmpty(mCardNam)) mRemove.Add(new string(mCardNam.ToCharArray()));
		mCardNam = null;

		isDisp();
	}

	//------------------------------
	// monobehaviour

	void Update()
	{
		isDisp();
	}

	void OnDestroy()
	{
		// A nonzero id set to 0 runs setup, so isDisp clears the texture and unloads the bundle
		// right away.
		id = 0;
		mCard = null;
	}
}
