// Stands in for the Unity engine: GameObject, its components, activity, tags and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool keepOnLoad;
		bool selfActive = true;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
		/// project is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(type);
			if (!isAsset)
				Engine.Register(this);
		}

		public Transform transform { get; internal set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get { return selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			var before = Engine.ActiveStates(this);
			selfActive = value;
			Engine.ActivityChanged(before);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			// Any Transform type replaces the current transform here, a plain Transform too,
			// whereas Unity refuses a second Transform and replaces it only with a RectTransform.
			if (typeof(Transform).IsAssignableFrom(type) && transform != null)
				return Engine.ReplaceTransform(this, type);
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (component is Transform)
				transform = (Transform)component;
			else if (!isAsset)
				Engine.Added(component);
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type, false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(GetComponents(type));
				foreach (Transform child in transform)
					found.AddRange(child.gameObject.GetComponentsInChildren(type, includeInactive));
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component found = t.gameObject.GetComponent(type);
				if (found != null)
					return found;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
				if (component is MonoBehaviour && !component.destroyed)
					received |= Engine.Call(component, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// The options argument is ignored, so nothing is logged when no component receives the
		/// message, unlike Unity, which logs an error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform)
				child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.transform.parent != null)
					continue;
				if (go.name == path)
					return go;
				if (path.StartsWith(go.name + "/"))
				{
					Transform found = go.transform.Find(path.Substring(go.name.Length + 1));
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
			}
			if (name.StartsWith("/") || name.Contains("/"))
				return null;
			return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined just matches nothing here; Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public Collider2D collider2D
		{
			get { return GetComponent<Collider2D>(); }
		}

		public Rigidbody2D rigidbody2D
		{
			get { return GetComponent<Rigidbody2D>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}
}
