using System;
using System.Collections.Generic;

// Dictionary kept as a list of pairs, so that it is serialized with the asset that holds it.
[Serializable]
public class SerializeDictionary<K, V, Pair> where Pair : SerializeKeyAndValue<K, V>
{
	public List<Pair> pairs = new List<Pair>();

	public List<K> Keys
	{
		get
		{
			return pairs.ConvertAll(pair => pair.key);
		}
	}

	public void Set(Pair pair)
	{
		int index = pairs.FindIndex(p => Equals(p.key, pair.key));
		if (index < 0)
		{
			pairs.Add(pair);
		}
		else
		{
			pairs[index] = pair;
		}
	}

	public V GetValue(K key)
	{
		Pair pair = pairs.Find(p => Equals(p.key, key));
		return pair != null ? pair.value : default(V);
	}
}

[Serializable]
public class SerializeKeyAndValue<K, V>
{
	public K key;
	public V value;

	public SerializeKeyAndValue(K key, V value)
	{
		this.key = key;
		this.value = value;
	}
}
