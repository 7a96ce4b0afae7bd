// Stand-in for the Unity engine (not rebuilt here): the bridge to Android's Java classes. This is
// not Android: as on any other platform, nothing is called and every call returns its default.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public T GetStatic<T>(string fieldName) { return default(T); }

		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
