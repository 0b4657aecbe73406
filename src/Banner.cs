using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the banner image `banner` (a path on the banner server) in the UITexture of its object.
/// Downloaded images are kept for every banner until Clear.
/// </summary>
public class Banner : MonoBehaviour
{
	public string banner;

	private static Dictionary<string, Texture2D> mCache = new Dictionary<string, Texture2D>();

	private string mShown;				// the banner set on the texture or being loaded
	private WWW mWWW;
	private UITexture mTex;

	void Awake()
	{
		mTex = GetComponentInChildren<UITexture>();
	}

	void Update()
	{
		if (banner != mShown) {
			mShown = banner;
			mWWW = null;
			Texture2D tex = null;
			if (string.IsNullOrEmpty(banner) || mCache.TryGetValue(banner, out tex)) {
				setTexture(tex);
			}
			else {
				mWWW = new WWW(AuthenticManager.GetInstance().BannerDataServerBase + banner);
			}
		}
		if (mWWW != null && mWWW.isDone) {
			// A failed download leaves the texture empty.
			if (string.IsNullOrEmpty(mWWW.error)) {
				mCache[mShown] = mWWW.texture;
				setTexture(mCache[mShown]);
			}
			mWWW = null;
		}
	}

	private void setTexture(Texture2D tex)
	{
		if (mTex != null) {
			mTex.mainTexture = tex;
		}
	}

	// Forgets the downloaded images; a banner set later is downloaded again.
	public static void Clear()
	{
		mCache.Clear();
	}
}
