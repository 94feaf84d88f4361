// Stand-in for Unity's Android Java bridge (the device): the activity answers its two file folders under persistentDataPath.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string mClassName;
		readonly string mPath;

		internal AndroidJavaObject(string className, string path)
		{
			mClassName = className;
			mPath = path;
		}

		public T GetStatic<T>(string fieldName)
		{
			if (mClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity", null);
			}
			throw new NotSupportedException("AndroidJavaObject stand-in: " + mClassName + "." + fieldName);
		}

		/// <summary>
		/// Answers only getExternalFilesDir, getFilesDir and getCanonicalPath, with folders under
		/// persistentDataPath, and throws otherwise; Unity forwards every call to Java.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (mClassName == "android.app.Activity" && methodName == "getExternalFilesDir")
			{
				return (T)(object)new AndroidJavaObject("java.io.File", Application.persistentDataPath + "/android-external");
			}
			if (mClassName == "android.app.Activity" && methodName == "getFilesDir")
			{
				return (T)(object)new AndroidJavaObject("java.io.File", Application.persistentDataPath + "/android-files");
			}
			if (mClassName == "java.io.File" && methodName == "getCanonicalPath")
			{
				return (T)(object)mPath;
			}
			throw new NotSupportedException("AndroidJavaObject stand-in: " + mClassName + "." + methodName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null)
		{
		}
	}
}
