// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): no device in the engine stand-in yet.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public void Call(string methodName, params object[] args)
		{
			throw new NotSupportedException("AndroidJavaObject.Call: no device in the engine stand-in yet");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			throw new NotSupportedException("AndroidJavaObject.Call: no device in the engine stand-in yet");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			throw new NotSupportedException("AndroidJavaObject.CallStatic: no device in the engine stand-in yet");
		}

		public T GetStatic<T>(string fieldName)
		{
			throw new NotSupportedException("AndroidJavaObject.GetStatic: no device in the engine stand-in yet");
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw new NotSupportedException("AndroidJavaClass: no device in the engine stand-in yet");
		}
	}
}
