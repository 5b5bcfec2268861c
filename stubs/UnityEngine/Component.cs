// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, started, live;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		// Called by the frame loop once a frame for each active component (enabled behaviours only).
		internal virtual void EngineUpdate()
		{
		}

		public bool CompareTag(string tag)
		{
			return gameObject.CompareTag(tag);
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.BroadcastMessage(methodName, value, options);
		}

		public Collider2D collider2D
		{
			get { return gameObject.collider2D; }
		}

		public Rigidbody2D rigidbody2D
		{
			get { return gameObject.rigidbody2D; }
		}

		public Renderer renderer
		{
			get { return gameObject.renderer; }
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				var before = Engine.ActiveStates(gameObject);
				isEnabled = value;
				Engine.ActivityChanged(before);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var method = Engine.FindMethod(GetType(), methodName);
			object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
			Coroutine coroutine = StartCoroutine((IEnumerator)method.Invoke(this, args));
			coroutine.methodName = methodName;
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(Time.time + time, () => Engine.Call(this, methodName, null), this, methodName);
		}

		public void CancelInvoke()
		{
			Engine.CancelScheduled(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelScheduled(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsScheduled(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Func<bool> waiting;
		internal bool done;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; protected set; }

		/// <summary>
		/// Progress is only ever 0 or 1 here, following isDone, unlike Unity, where it reports
		/// fractional progress while the operation runs.
		/// </summary>
		public virtual float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}
}
