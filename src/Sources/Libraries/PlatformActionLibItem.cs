/*
 * Entry for a platform action: a list of message strings and a list of wall posts, each with a
 * title, a description and a picture.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class PlatformActionLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public List<string> message;
	[UnityEngine.SerializeField]
	public List<PlatformActionWallpost> wallpost;
}

[System.Serializable]
public class PlatformActionWallpost {
	[UnityEngine.SerializeField]
	public string title;
	[UnityEngine.SerializeField]
	public string description;
	[UnityEngine.SerializeField]
	public string picture;
}
