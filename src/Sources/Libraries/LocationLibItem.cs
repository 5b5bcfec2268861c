/*
 * Location entry data: a speed range, an unlock condition and price, an asset bundle reference and
 * a list of segments, each listing block ids. UnlockData and BundleData build themselves from JSON
 * tokens. LocationLibItem and SegmentData start with empty lists, so callers can add to them
 * without null checks.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using UnityEngine;

[System.Serializable]
public class LocationLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
    public float minSpeed;
	[UnityEngine.SerializeField]
	public float maxSpeed;
	[UnityEngine.SerializeField]
	public UnlockData unlockData;
	[UnityEngine.SerializeField]
	public Price unlockPrice;
	[UnityEngine.SerializeField]
	public BundleData bundle;
	[UnityEngine.SerializeField]
	public List<SegmentData> segments;
	
	public LocationLibItem()
	{
		segments = new List<SegmentData>();
	}
	
	public SegmentData GetSegment(int id)
	{
		// List.Find yields the first segment with that id, or null when none has it.
		return segments.Find((i) => { return i.id == id; });
	}
}

[System.Serializable]
public class UnlockData
{
	[UnityEngine.SerializeField]
	public int locationId;
	[UnityEngine.SerializeField]
	public int count;
	
	public UnlockData(JToken source)
	{
		locationId 	= (int)source["location"];
		count 		= (int)source["count"];
	}
}

[System.Serializable]
public class BundleData
{
	[UnityEngine.SerializeField]
	public string url;
	[UnityEngine.SerializeField]
	public string crc;
	
	public BundleData(JToken source)
	{
		// A null token leaves both url and crc null. Each key is also optional on its own, with
		// "file" feeding url.
		if(source == null) {
			return;
		}
		
		if(source["file"] != null) {
			url = (string)source["file"];
		}
		
		if(source["crc"] != null) {
			crc = (string)source["crc"];
		}
	}
}

[System.Serializable]
public class SegmentData
{
	[UnityEngine.SerializeField]
	public int id;
	[UnityEngine.SerializeField]
	public bool isFirst;
	[UnityEngine.SerializeField]
	public bool isEvent;
	[UnityEngine.SerializeField]
	public List<int> blocks;
	
	public SegmentData()
	{
		blocks = new List<int>();
	}
}
