// Stand-in for the Android device: the Java classes the game calls by name through AndroidJavaClass/Object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	internal static class AndroidDevice
	{
		private const string ActivityClass = "com.dorbetor.srzero.SrzeroAppActivity";
		private static readonly AndroidJavaObject activity = new AndroidJavaObject(ActivityClass, null);
		// Static fields of the Java classes, by "class.field".
		private static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
		private static readonly HashSet<string> logged = new HashSet<string>();

		static AndroidDevice()
		{
			statics[ActivityClass + ".mRequestPermission"] = false;
			statics[ActivityClass + ".mResPermission"] = false;
			statics[ActivityClass + ".mResultPermission"] = false;
		}

		internal static object CallStatic(string className, string methodName, object[] args)
		{
			switch (className + "." + methodName) {
			case "android.content.ClipData.newPlainText":
				return new AndroidJavaObject("android.content.ClipData", args[1]);
			case "dorbetor.com.srzero.advertising.AdvertisingUtil.requestGetDevice":
				// The Java side answers with an OnGetDevice message to the boot object.
				GameObject main = GameObject.Find("Main");
				if (main != null) {
					main.SendMessage("OnGetDevice", DeviceId());
				}
				return null;
			}
			return Unknown(className + "." + methodName);
		}

		internal static object Call(AndroidJavaObject obj, string methodName, object[] args)
		{
			switch (obj.className + "." + methodName) {
			case ActivityClass + ".CheckPermission":
				// The permission request is answered at once: granted.
				statics[ActivityClass + ".mRequestPermission"] = true;
				statics[ActivityClass + ".mResPermission"] = true;
				statics[ActivityClass + ".mResultPermission"] = true;
				return null;
			case ActivityClass + ".runOnUiThread":
				((AndroidJavaRunnable)args[0])();
				return null;
			case ActivityClass + ".getSystemService":
				if ((string)args[0] == "activity") {
					return new AndroidJavaObject("android.app.ActivityManager", null);
				}
				if ((string)args[0] == "clipboard") {
					return new AndroidJavaObject("android.content.ClipboardManager", null);
				}
				break;
			case ActivityClass + ".getFilesDir":
				return new AndroidJavaObject("java.io.File", Application.persistentDataPath);
			case ActivityClass + ".getPackageManager":
				return new AndroidJavaObject("android.content.pm.PackageManager", null);
			case ActivityClass + ".getPackageName":
				return ActivityClass.Substring(0, ActivityClass.LastIndexOf('.'));
			case "java.io.File.getAbsolutePath":
				return obj.value;
			case "android.app.ActivityManager.getLargeMemoryClass":
				// In MB: the memory this process may use on this machine.
				return (int)Math.Min(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20, int.MaxValue);
			case "android.content.pm.PackageManager.getPackageInfo":
				return new AndroidJavaObject("android.content.pm.PackageInfo", null);
			case "android.content.ClipboardManager.setPrimaryClip":
				// There is no clipboard to copy to here.
				return null;
			}
			return Unknown(obj.className + "." + methodName);
		}

		internal static object GetStatic(string className, string fieldName)
		{
			if (fieldName == "currentActivity" && (className == "com.unity3d.player.UnityPlayer" || className == ActivityClass)) {
				return activity;
			}
			object value;
			if (statics.TryGetValue(className + "." + fieldName, out value)) {
				return value;
			}
			return Unknown(className + "." + fieldName);
		}

		internal static object Get(AndroidJavaObject obj, string fieldName)
		{
			// No signing certificate exists for the app on this machine.
			if (obj.className == "android.content.pm.PackageInfo" && fieldName == "signatures") {
				return null;
			}
			return Unknown(obj.className + "." + fieldName);
		}

		// An id stable on this machine: a hash of its machine id (or its name) in the form of an
		// advertising id.
		private static string DeviceId()
		{
			string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			using (MD5 md5 = MD5.Create()) {
				return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(machine))).ToString();
			}
		}

		private static object Unknown(string name)
		{
			if (logged.Add(name)) {
				Debug.Log("Android: " + name + " is not on this device");
			}
			return null;
		}
	}
}
