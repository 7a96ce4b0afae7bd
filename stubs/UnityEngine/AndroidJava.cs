// Stand-in for the Unity engine (not rebuilt here): the bridge to Android's Java classes. This is
// not Android: as in the engine on any other platform, there is no Java VM, so making a Java
// object fails with an exception (callers off Android catch it or don't get here).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new Exception("JNI: no Java VM on this platform, cannot make " + className);
		}

		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public T GetStatic<T>(string fieldName) { return default(T); }

		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
