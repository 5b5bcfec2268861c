/*
 * ScriptableObject bundling one instance of every library, plus the Controls settings and a
 * version number, so the whole data set lives in one asset. Each member still needs its own Init
 * to build its index and publish its static instance.
 */
using UnityEngine;

[System.Serializable]
public class LibraryAsset : ScriptableObject
{
	[UnityEngine.SerializeField]
	public int version;
	[UnityEngine.SerializeField]
	public PriceLibrary price;
	[UnityEngine.SerializeField]
	public LocationLibrary location;
	[UnityEngine.SerializeField]
	public CellLibrary cell;
	[UnityEngine.SerializeField]
	public TemplateLibrary template;
	[UnityEngine.SerializeField]
	public BoostLibrary boost;
	[UnityEngine.SerializeField]
	public SkinLibrary skin;
	[UnityEngine.SerializeField]
	public BuffLibrary buff;
	[UnityEngine.SerializeField]
	public Controls controls;
	[UnityEngine.SerializeField]
	public QuestLibrary quests;
	[UnityEngine.SerializeField]
	public BankLibrary bank;
	[UnityEngine.SerializeField]
	public PlatformActionLibrary platformAction;
}
