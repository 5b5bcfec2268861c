// Stands in for the ObjectPool script: pools of inactive instances per prefab, filled from startupPools,
// and the Spawn/Recycle extensions of GameObject that take instances from them and put them back.
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ObjectPoolExtensions
{
	public class ObjectPool : MonoBehaviour
	{
		[Serializable]
		public class StartupPool
		{
			public int size;
			public GameObject prefab;

			public StartupPool(int size, GameObject prefab)
			{
				this.size = size;
				this.prefab = prefab;
			}
		}

		private static ObjectPool _instance;

		public StartupPool[] startupPools;

		private Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
		private Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

		public static ObjectPool instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = (ObjectPool)FindObjectOfType(typeof(ObjectPool));
					if (_instance == null)
					{
						_instance = new GameObject("ObjectPool").AddComponent<ObjectPool>();
					}
				}
				return _instance;
			}
		}

		void Awake()
		{
			_instance = this;
		}

		public static void CreateStartupPools()
		{
			if (instance.startupPools == null)
			{
				return;
			}
			foreach (StartupPool pool in instance.startupPools)
			{
				if (pool != null && pool.prefab != null)
				{
					CreatePool(pool.prefab, pool.size);
				}
			}
		}

		private static void CreatePool(GameObject prefab, int size)
		{
			List<GameObject> list;
			if (!instance.pooled.TryGetValue(prefab, out list))
			{
				list = new List<GameObject>();
				instance.pooled.Add(prefab, list);
			}
			for (int i = 0; i < size; i++)
			{
				GameObject obj = (GameObject)Instantiate(prefab);
				obj.transform.parent = instance.transform;
				obj.SetActive(false);
				list.Add(obj);
			}
		}

		internal static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position)
		{
			GameObject obj;
			List<GameObject> list;
			if (instance.pooled.TryGetValue(prefab, out list))
			{
				if (list.Count > 0)
				{
					obj = list[list.Count - 1];
					list.RemoveAt(list.Count - 1);
				}
				else
				{
					obj = (GameObject)Instantiate(prefab);
				}
				instance.spawned[obj] = prefab;
			}
			else
			{
				obj = (GameObject)Instantiate(prefab);
			}
			Transform t = obj.transform;
			t.parent = parent;
			t.localPosition = position;
			t.localRotation = prefab.transform.localRotation;
			t.localScale = prefab.transform.localScale;
			obj.SetActive(true);
			return obj;
		}

		internal static void Recycle(GameObject obj)
		{
			GameObject prefab;
			if (_instance != null && _instance.spawned.TryGetValue(obj, out prefab))
			{
				_instance.spawned.Remove(obj);
				_instance.pooled[prefab].Add(obj);
				obj.transform.parent = _instance.transform;
				obj.SetActive(false);
			}
			else if (_instance == null || obj.transform.parent != _instance.transform)
			{
				// Not from a pool; an instance already back in its pool stays there.
				Destroy(obj);
			}
		}
	}
}

public static class ObjectPoolExtension
{
	public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
	{
		return ObjectPoolExtensions.ObjectPool.Spawn(prefab, parent, position);
	}

	public static void Recycle(this GameObject obj)
	{
		ObjectPoolExtensions.ObjectPool.Recycle(obj);
	}
}
