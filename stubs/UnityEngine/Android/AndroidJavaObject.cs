// Stand-in for Unity's AndroidJavaObject, AndroidJavaClass and AndroidJavaRunnable: calls go to the device stand-in (AndroidDevice).
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		internal readonly string className;
		// What the Java object holds for the device (a path, a text).
		internal readonly object value;

		internal AndroidJavaObject(string className, object value)
		{
			this.className = className;
			this.value = value;
		}

		public void Call(string methodName, params object[] args)
		{
			AndroidDevice.Call(this, methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return As<ReturnType>(AndroidDevice.Call(this, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			AndroidDevice.CallStatic(className, methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return As<ReturnType>(AndroidDevice.CallStatic(className, methodName, args));
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return As<FieldType>(AndroidDevice.Get(this, fieldName));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return As<FieldType>(AndroidDevice.GetStatic(className, fieldName));
		}

		/// <summary>
		/// Null, as for any unknown name, gives default(T), such as 0 or false, where Unity throws
		/// for a missing Java method or field.
		/// </summary>
		private static T As<T>(object result)
		{
			return result == null ? default(T) : (T)result;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null)
		{
		}
	}
}
