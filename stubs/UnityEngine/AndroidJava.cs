// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass, the calls into Java on Android.
// There is no Android runtime here: making the objects works, and each call into Java throws, as these
// calls do off Android.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { throw NoRuntime(methodName); }
		public T Call<T>(string methodName, params object[] args) { throw NoRuntime(methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { throw NoRuntime(methodName); }
		public T GetStatic<T>(string fieldName) { throw NoRuntime(fieldName); }
		public void Dispose() { }

		Exception NoRuntime(string member)
		{
			return new PlatformNotSupportedException("AndroidJavaObject " + className + "." + member + ": no Android runtime");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
