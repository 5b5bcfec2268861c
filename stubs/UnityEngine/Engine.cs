// Stands in for the Unity engine's player loop: the scene, the lifecycle messages, coroutines, Invoke,
// Instantiate and Destroy, and scene loading through the host's scene builder. Not a Unity API: the host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Scheduled
		{
			public float time;
			public Action action;
			public Object owner;
			public string name;
		}

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<Component> pendingStart = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Scheduled> scheduled = new List<Scheduled>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool loadingScene;
		static string pendingScene;
		internal static bool buildingAsset;

		// Builds the named scene's objects: the host's part, as Unity would load a scene file.
		public static Action<string> SceneBuilder;
		// The scenes of the build, in order: Application.LoadLevel(int) and loadedLevel use these indices.
		public static string[] SceneNames = new string[0];
		// The project's script execution order: scripts named here run before (negative) or after the others (0).
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		// Length of one frame in seconds.
		public static float FrameTime = 1f / 30f;
		// Exceptions thrown by the game's message methods, logged as Unity does and kept here.
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static string CurrentScene { get; private set; }
		public static int FrameCount { get; private set; }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return sceneObjects.Where(go => !go.destroyed).ToList();
		}

		internal static void Register(GameObject go)
		{
			sceneObjects.Add(go);
		}

		// Objects built inside this call are assets (prefabs): outside the scene, no lifecycle until instantiated.
		public static T BuildAsset<T>(Func<T> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try
			{
				return build();
			}
			finally
			{
				buildingAsset = was;
			}
		}

		// Loads a scene as Unity does; OnLevelWasLoaded is sent for every scene but the first.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in SceneObjects().Where(go => go.transform.parent == null && !go.keepOnLoad))
				DestroyObject(go);
			bool first = CurrentScene == null;
			CurrentScene = name;
			loadingScene = true;
			try
			{
				SceneBuilder(name);
			}
			finally
			{
				loadingScene = false;
			}
			var awake = pendingAwake.OrderBy(Order).ToList();
			pendingAwake.Clear();
			foreach (Component component in awake)
				Awaken(component);
			if (first)
				return;
			int index = Array.IndexOf(SceneNames, name);
			foreach (GameObject go in SceneObjects().Where(go => go.activeInHierarchy))
				foreach (Component component in go.components.OfType<MonoBehaviour>().ToList())
					Call(component, "OnLevelWasLoaded", index);
		}

		internal static void RequestScene(string name)
		{
			pendingScene = name;
		}

		// Runs one frame: starts, fixed updates each with its physics step, updates, invokes, coroutines, engine components,
		// late updates, then the renderers' visibility.
		public static void Step()
		{
			FrameCount++;
			// deltaTime is always FrameTime, and time moves by exactly that step however long the
			// frame really took, unlike Unity, where both follow real time.
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Step();
			}
			Broadcast("Update");
			foreach (Scheduled item in scheduled.Where(s => s.time <= Time.time).OrderBy(s => s.time).ToList())
			{
				scheduled.Remove(item);
				if (ReferenceEquals(item.owner, null) || item.owner)
					Guard(item.action);
			}
			foreach (Coroutine coroutine in coroutines.ToList())
				if (!coroutine.done && (coroutine.waiting == null || !coroutine.waiting()))
					Advance(coroutine);
			coroutines.RemoveAll(c => c.done);
			foreach (Component component in LiveComponents())
				if (!(component is MonoBehaviour))
					Guard(component.EngineUpdate);
			Broadcast("LateUpdate");
			Renderer.UpdateVisibility();
			Input.NextFrame();
		}

		// Runs frames until the given seconds of game time have passed.
		public static void Run(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time + FrameTime / 2 < end)
				Step();
		}

		// Clears the scene, the time and every pending call: a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects().Where(go => go.transform.parent == null))
				DestroyObject(go);
			sceneObjects.Clear();
			pendingAwake.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			scheduled.Clear();
			Exceptions.Clear();
			pendingScene = null;
			CurrentScene = null;
			FrameCount = 0;
			Time.time = 0f;
			Time.fixedTime = 0f;
		}

		static int Order(Component component)
		{
			int order;
			return ExecutionOrder.TryGetValue(component.GetType(), out order) ? order : 0;
		}

		static List<Component> LiveComponents()
		{
			var live = new List<Component>();
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					live.AddRange(go.components.Where(c => !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)));
			return live;
		}

		static void Broadcast(string message)
		{
			foreach (Component component in LiveComponents().OrderBy(Order))
				if (component is MonoBehaviour && component.started && !component.destroyed && ((Behaviour)component).isActiveAndEnabled)
					Call(component, message, null);
		}

		static void RunStarts()
		{
			while (true)
			{
				var ready = pendingStart.Where(c => !c.destroyed && ((Behaviour)c).isActiveAndEnabled).OrderBy(Order).ToList();
				if (ready.Count == 0)
					break;
				foreach (Component component in ready)
				{
					pendingStart.Remove(component);
					component.started = true;
					Call(component, "Start", null);
				}
			}
			pendingStart.RemoveAll(c => c.destroyed);
		}

		// A component added to a scene object: Awake and OnEnable now, or after the scene is built.
		internal static void Added(Component component)
		{
			if (loadingScene)
				pendingAwake.Add(component);
			else
				Awaken(component);
		}

		static void Awaken(Component component)
		{
			if (component.destroyed || !component.gameObject.activeInHierarchy)
				return;
			if (!component.awoken)
			{
				component.awoken = true;
				if (component is MonoBehaviour)
				{
					Wire(component);
					Call(component, "Awake", null);
					pendingStart.Add(component);
				}
			}
			if (!component.live && !component.destroyed && component is Behaviour && ((Behaviour)component).isActiveAndEnabled)
			{
				component.live = true;
				Call(component, "OnEnable", null);
			}
		}

		internal static List<Component> ActiveStates(GameObject root)
		{
			var list = new List<Component>();
			Collect(root.transform, list);
			return list;
		}

		static void Collect(Transform t, List<Component> list)
		{
			list.AddRange(t.gameObject.components);
			foreach (Transform child in t.children.ToList())
				Collect(child, list);
		}

		// After an activity change: Awake what is active for the first time, OnEnable/OnDisable what changed.
		internal static void ActivityChanged(List<Component> components)
		{
			if (components.Count == 0 || components[0].gameObject.isAsset)
				return;
			foreach (Component component in components)
			{
				if (component.destroyed)
					continue;
				bool live = component is Behaviour && ((Behaviour)component).isActiveAndEnabled;
				if (live && !component.live)
				{
					if (loadingScene && !component.awoken)
						continue;
					Awaken(component);
				}
				else if (!live && component.live)
				{
					component.live = false;
					Call(component, "OnDisable", null);
				}
				if (!component.gameObject.activeInHierarchy)
					StopCoroutines(component as MonoBehaviour, c => true);
			}
		}

		internal static Component ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.transform;
			Transform replacement = (Transform)Activator.CreateInstance(type, true);
			replacement.gameObject = go;
			replacement.localPosition = old.localPosition;
			replacement.localRotation = old.localRotation;
			replacement.localScale = old.localScale;
			replacement.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
				old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = replacement;
			replacement.children.AddRange(old.children);
			foreach (Transform child in old.children)
				child.parentTransform = replacement;
			go.components[go.components.IndexOf(old)] = replacement;
			go.transform = replacement;
			old.destroyed = true;
			return replacement;
		}

		internal static void DestroyObject(Object obj)
		{
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.children.ToList())
					DestroyObject(child.gameObject);
				foreach (Component component in go.components.ToList())
					DestroyComponent(component);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
				sceneObjects.Remove(go);
			}
			else if (obj is Transform)
				DestroyObject(((Component)obj).gameObject);
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component component)
		{
			if (component.destroyed)
				return;
			if (component.live)
			{
				component.live = false;
				Call(component, "OnDisable", null);
			}
			if (component.awoken)
				Call(component, "OnDestroy", null);
			StopCoroutines(component as MonoBehaviour, c => true);
			CancelScheduled(component, null);
			component.destroyed = true;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1)
						.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				methods[key] = method;
			}
			return method;
		}

		// Calls a message method by name, private too, as Unity does; a returned IEnumerator runs as a coroutine.
		internal static bool Call(Component component, string name, object value)
		{
			MethodInfo method = FindMethod(component.GetType(), name);
			if (method == null)
				return false;
			object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
			Guard(() =>
			{
				object result = method.Invoke(component, args);
				// Any message method that returns IEnumerator runs as a coroutine here, Update
				// included, while Unity reports an error for an Update written as a coroutine.
				if (result is IEnumerator && component is MonoBehaviour)
					StartCoroutine((MonoBehaviour)component, (IEnumerator)result);
			});
			return true;
		}

		static bool Guard(Action action)
		{
			try
			{
				action();
				return true;
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Exceptions.Add(e);
				Debug.LogException(e);
				return false;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine { owner = owner, routine = routine };
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		static void Advance(Coroutine coroutine)
		{
			coroutine.waiting = null;
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool more = false;
				if (!Guard(() => more = top.MoveNext()))
					coroutine.done = true;
				if (coroutine.done)
					return;
				if (!more)
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
						coroutine.done = true;
					continue;
				}
				object current = top.Current;
				if (current is CustomYieldInstruction)
				{
					var instruction = (CustomYieldInstruction)current;
					coroutine.waiting = () => instruction.keepWaiting;
				}
				else if (current is IEnumerator)
				{
					coroutine.stack.Push((IEnumerator)current);
					continue;
				}
				else if (current is WaitForSeconds)
				{
					float until = Time.time + ((WaitForSeconds)current).seconds;
					coroutine.waiting = () => Time.time < until;
				}
				else if (current is Coroutine)
				{
					var other = (Coroutine)current;
					coroutine.waiting = () => !other.done;
				}
				else if (current is AsyncOperation)
				{
					var operation = (AsyncOperation)current;
					coroutine.waiting = () => !operation.isDone;
				}
				else
				{
					// WaitForEndOfFrame, WaitForFixedUpdate, null and any other yielded value all
					// resume on the next frame's coroutine pass here; Unity resumes the first at
					// the end of the current frame and the second right after the next fixed step.
					int frame = FrameCount;
					coroutine.waiting = () => FrameCount == frame;
				}
				return;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			if (owner == null)
				return;
			foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner && which(c)))
				coroutine.done = true;
		}

		internal static void Schedule(float time, Action action, Object owner = null, string name = null)
		{
			scheduled.Add(new Scheduled { time = time, action = action, owner = owner, name = name });
		}

		internal static void CancelScheduled(Object owner, string name)
		{
			scheduled.RemoveAll(s => ReferenceEquals(s.owner, owner) && (name == null || s.name == name));
		}

		internal static bool IsScheduled(Object owner, string name)
		{
			return scheduled.Any(s => ReferenceEquals(s.owner, owner) && s.name == name);
		}

		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
				return false;
			return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineType)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engineType && !field.IsStatic && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType)) || IsSerialized(field))
						if (!(t == typeof(Transform) && (field.Name == "parentTransform" || field.Name == "children")))
							yield return field;
		}

		// A null serialized field of a component or GameObject type is wired to the child of that name, made blank
		// where there is none (a game script's field, such as Window.superView, stays null then: it refers to another
		// object, not a part); null strings, arrays, lists and serializable classes are made empty, as a scene holds them.
		static void Wire(Component component)
		{
			if (component.GetType().Assembly == typeof(Engine).Assembly)
				return;
			foreach (FieldInfo field in SerializedFields(component.GetType(), false))
			{
				Type type = field.FieldType;
				if (field.GetValue(component) as object != null)
					continue;
				if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
				{
					// Unity never fills an empty reference field by finding a child of the field's
					// name or by making one; this lookup and the blank child are this stub's own
					// behaviour.
					Transform found = FindDescendant(component.transform, field.Name);
					if (found == null && type != typeof(GameObject) && type.Assembly != typeof(Engine).Assembly)
						continue;
					if (found == null)
					{
						bool rect = component.transform is RectTransform || type == typeof(RectTransform);
						found = new GameObject(field.Name, rect ? new[] { typeof(RectTransform) } : new Type[0]).transform;
						found.SetParent(component.transform, false);
					}
					if (type == typeof(GameObject))
						field.SetValue(component, found.gameObject);
					else
						field.SetValue(component, found.gameObject.GetComponent(type) ?? found.gameObject.AddComponent(type));
				}
				else if (type == typeof(string))
					field.SetValue(component, "");
				else if (!typeof(Object).IsAssignableFrom(type))
					field.SetValue(component, EmptyValue(type));
			}
		}

		static object EmptyValue(Type type)
		{
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(type);
			return null;
		}

		static Transform FindDescendant(Transform parent, string name)
		{
			foreach (Transform child in parent.children)
				if (child.gameObject.name == name && !child.destroyed)
					return child;
			foreach (Transform child in parent.children)
			{
				Transform found = FindDescendant(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		// Instantiate: a clone of the hierarchy, serialized fields copied and references inside it remapped.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return CloneData(original);
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			GameObject copy;
			bool was = buildingAsset;
			bool wasLoading = loadingScene;
			buildingAsset = false;
			loadingScene = true;
			try
			{
				copy = CloneHierarchy(source, null, map, made);
				foreach (Component component in made)
					CopyFields(map.First(p => p.Value == component).Key, component, map);
			}
			finally
			{
				buildingAsset = was;
				loadingScene = wasLoading;
			}
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			var added = made.Where(c => pendingAwake.Contains(c)).ToList();
			pendingAwake.RemoveAll(c => added.Contains(c));
			foreach (Component component in added)
				if (loadingScene)
					pendingAwake.Add(component);
				else
					Awaken(component);
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			made.Add(copy.transform);
			if (parent != null)
				copy.transform.SetParent(parent, false);
			foreach (Component component in source.components.Where(c => !(c is Transform)))
			{
				Component added = copy.components.FirstOrDefault(c => c.GetType() == component.GetType() && !map.ContainsValue(c))
					?? copy.AddComponent(component.GetType());
				if (component is Behaviour)
					((Behaviour)added).enabled = ((Behaviour)component).enabled;
				map[component] = added;
				made.Add(added);
			}
			foreach (Transform child in source.transform.children)
				CloneHierarchy(child.gameObject, copy.transform, map, made);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			foreach (FieldInfo field in SerializedFields(from.GetType(), engineType))
				if (CanSerialize(field.FieldType))
					field.SetValue(to, CopyValue(field.GetValue(from), map, 0));
		}

		// The field types Unity serializes.
		internal static bool CanSerialize(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.Namespace == "UnityEngine.Events")
				return true;
			if (type.IsArray)
				return type.GetArrayRank() == 1 && CanSerialize(type.GetElementType());
			if (type.IsGenericType)
				return type.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(type.GetGenericArguments()[0]);
			if (type.IsValueType && type.Assembly == typeof(Engine).Assembly)
				return true;
			return !type.IsAbstract && !type.IsInterface && type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 10)
				return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type valueType = value.GetType();
			if (valueType.IsPrimitive || valueType.IsEnum || value is string || value is decimal)
				return value;
			if (value is Array)
			{
				var source = (Array)value;
				Array copy = Array.CreateInstance(valueType.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(valueType);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// A UnityEvent is cloned empty here, without the original's persistent listeners,
			// whereas Unity's Instantiate copies them.
			if (valueType.Namespace == "UnityEngine.Events")
				return Activator.CreateInstance(valueType);
			if (valueType.IsValueType && valueType.Assembly == typeof(Engine).Assembly)
				return value;
			object result = Activator.CreateInstance(valueType, true);
			foreach (FieldInfo field in SerializedFields(valueType, false))
				if (CanSerialize(field.FieldType))
					field.SetValue(result, CopyValue(field.GetValue(value), map, depth + 1));
			return result;
		}

		static Object CloneData(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
