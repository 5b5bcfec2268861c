/*
 * Id-indexed list of platform action entries with the usual Init and GetItem, plus named integer
 * constants numbered 1 to 11.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlatformActionLibrary : BaseLibrary
{
	/// <summary>
	/// Eleven consecutive constants. Nothing in this class ties them to item ids, so check their
	/// callers before renumbering them.
	/// </summary>
	public const int HAPPY_HOURS 		= 1;
	public const int NEW_DAILY_QUEST 	= 2;
	public const int HAS_QUESTS 		= 3;
	public const int COME_PLAY_1_DAY 	= 4;
	public const int COME_PLAY_3_DAY 	= 5;
	public const int COME_PLAY_5_DAY 	= 6;
	public const int INVITE 			= 7;
	public const int OVERTAKE 			= 8;
	public const int OPEN_LOCATION 		= 9;
	public const int FIRST_PLACE 		= 10;
	public const int SHARE 				= 11;

	[UnityEngine.SerializeField]
	public List<PlatformActionLibItem> items = new List<PlatformActionLibItem>();

	public static PlatformActionLibrary instance { get; private set; }

	public override void Init()
	{
		Init(items);

		instance = this;
	}

	public PlatformActionLibItem GetItem(int id)
	{
		return (PlatformActionLibItem)GetBaseItem(id);
	}
}
