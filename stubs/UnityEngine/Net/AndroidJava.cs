// Stands in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): a plain device whose
// answers, by method or field name, the host sets; a name it was not given is not supported. Void calls are
// recorded, and a runnable handed to one is run, as the device's UI thread would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		// The device's answers, by method or field name.
		public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();
		public static readonly List<string> calls = new List<string>();

		static T Answer<T>(string name)
		{
			object value;
			if (!answers.TryGetValue(name, out value))
				throw new NotSupportedException("The device stand-in has no answer for " + name);
			return (T)value;
		}

		public void Call(string methodName, params object[] args)
		{
			calls.Add(methodName);
			foreach (AndroidJavaRunnable runnable in args.OfType<AndroidJavaRunnable>())
				runnable();
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Answer<T>(methodName);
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
