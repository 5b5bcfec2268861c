// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): a plain device whose static
// answers (by method or field name) the host sets; a name it did not set answers its type's default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		// The device's answers, by method or field name.
		public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();

		static T Answer<T>(string name)
		{
			object value;
			return answers.TryGetValue(name, out value) ? (T)value : default(T);
		}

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
			return Answer<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Answer<T>(fieldName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
