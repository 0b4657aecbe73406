using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// ネイティブプラグインとのやり取り用クラス。
/// </summary>
public class NativeManager
{
#if UNITY_IPHONE && !UNITY_EDITOR
	[DllImport("__Internal")]
	private static extern IntPtr __npGetCryptoKey();
	[DllImport("__Internal")]
	private static extern IntPtr __npGetCryptoIV();
	[DllImport("__Internal")]
	private static extern int __npGetCryptoKeySize();
	[DllImport("__Internal")]
	private static extern int __npGetCryptoBlockSize();
#else
	[DllImport("NativePlugin")]
	private static extern IntPtr __npGetCryptoKey();
	[DllImport("NativePlugin")]
	private static extern IntPtr __npGetCryptoIV();
	[DllImport("NativePlugin")]
	private static extern int __npGetCryptoKeySize();
	[DllImport("NativePlugin")]
	private static extern int __npGetCryptoBlockSize();
#endif

	/// <summary>
	/// 暗号キーを取得する。
	/// </summary>
	/// <value>暗号キー。</value>
	public static byte[] CryptoKey
	{
		get
		{
			byte[] key = new byte[16];
			IntPtr ptr = __npGetCryptoKey();
			Marshal.Copy(ptr, key, 0, 16);
			return key;
		}
	}
	/// <summary>
	/// 暗号初期ベクトルを取得する。
	/// </summary>
	/// <value>暗号初期ベクトル。</value>
	public static byte[] CryptoIV
	{
		get
		{
			byte[] iv = new byte[16];
			IntPtr ptr = __npGetCryptoIV();
			Marshal.Copy(ptr, iv, 0, 16);
			return iv;
		}
	}
	/// <summary>
	/// キーサイズを取得する。
	/// </summary>
	/// <value>キーサイズ。</value>
	public static int CryptoKeySize
	{
		get
		{
			return __npGetCryptoKeySize();
		}
	}
	/// <summary>
	/// ブロックサイズを取得する。
	/// </summary>
	/// <value>ブロックサイズ。</value>
	public static int CryptoBlockSize
	{
		get
		{
			return __npGetCryptoBlockSize();
		}
	}

	/// <summary>
	/// (Android用) 大容量ヒープを 使用できる最大メモリサイズを取得する。
	/// </summary>
	/// <value>大容量ヒープを 使用できる最大メモリサイズ。単位: MB</value>
	public static int AndroidLargeMemory
	{
		get
		{
			int ret = 0;

			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			if (unityPlayer != null)
			{
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				if (currentActivity != null)
				{
					AndroidJavaObject am = currentActivity.Call<AndroidJavaObject>("getSystemService", "activity");
					if (am != null)
					{
						ret = am.Call<int>("getLargeMemoryClass");
					}
				}
			}

			return ret;
		}
	}
    
	/// <summary>
	/// (Android用) このアプリの署名SHA-1を取得する
	/// </summary>
	public static string AndroidSignature()
	{
		string ret = string.Empty;
		
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if(unityPlayer != null)
		{
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			if(currentActivity != null)
			{
				AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
				if(pm != null)
				{
					AndroidJavaObject pi = pm.Call<AndroidJavaObject>("getPackageInfo", currentActivity.Call<string>("getPackageName"), 0x40);// PackageManager.GET_SIGNATURES
					if(pi != null)
					{
						AndroidJavaObject[] signatures = pi.Get<AndroidJavaObject[]>("signatures");
						if(signatures != null)
						{
							for(int i = 0, n = signatures.Length; i < n; ++i)
							{
								System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
								System.Text.StringBuilder sb = new System.Text.StringBuilder();
								byte[] hash = sha1.ComputeHash(signatures[i].Call<byte[]>("toByteArray"));
								foreach(byte b in hash)
								{
									sb.Append(b.ToString("x2"));
								}
								ret = sb.ToString();
								sha1.Clear();
								break;
							}
						}
					}
				}
			}
		}
		return ret;
	}
}
