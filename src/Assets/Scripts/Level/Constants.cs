/*
 * Maps integer cell codes to asset names. CELL.keyPath holds codes shared by every location,
 * keyPathBst holds the pick-ups, and each class under LEVEL holds one location's table. FindKV
 * picks a location table from a Levels id. Both location tables use the same codes: 1 to 11 for
 * obstacles, 1040 to 1045 and 1150 to 1155 plus 1163 to 1165 for ground and borders, and codes
 * from 1047 and from 1156 for the entries whose names contain _sp.
 */
using System.Collections.Generic;

namespace Garmerel.Constants
{
	public enum DecorType
	{
		LEFT,
		MIDDLE,
		RIGHT,
		ALL
	}

	public static class CELL
	{
		// Cells of every location
		public static readonly Dictionary<int, string> keyPath = new Dictionary<int, string>()
		{
			{ 111, "startGate" }
		};

		// Pick-ups (0 and 6 - nothing to pick up)
		public static readonly Dictionary<int, string> keyPathBst = new Dictionary<int, string>()
		{
			{ 1, "coin" },
			{ 2, "cabbage" },
			{ 3, "rocket" },
			{ 4, "magnet" },
			{ 5, "shield" }
		};

		// Cells of each location: obstacles (0 and 19 - no obstacle) and decor.
		// A name ending with '_' is the base of a numbered decor family: name + 1, name + 2...
		public static class LEVEL
		{
			public static class PARIS
			{
				/// <summary>
				/// The codes of a family need not be consecutive: borderP_6 to borderP_8 sit at
				/// 1163 to 1165, because 1156 to 1161 are taken by the _sp border family.
				/// </summary>
				public static readonly Dictionary<int, string> keyPath = new Dictionary<int, string>()
				{
					{ 1, "bucketP" },
					{ 2, "chickenP" },
					{ 3, "duckP" },
					{ 4, "pigP" },
					{ 5, "stoneP" },
					{ 6, "bushP" },
					{ 7, "woodP" },
					{ 8, "houseP" },
					{ 9, "pitP" },
					{ 10, "tractorP" },
					{ 11, "farmerP" },

					{ 1040, "backgroundP" },
					{ 1041, "dirtP_" },
					{ 1042, "dirtP_1" },
					{ 1043, "dirtP_2" },
					{ 1044, "dirtP_3" },
					{ 1045, "dirtP_4" },
					{ 1150, "borderP_" },
					{ 1151, "borderP_1" },
					{ 1152, "borderP_2" },
					{ 1153, "borderP_3" },
					{ 1154, "borderP_4" },
					{ 1155, "borderP_5" },
					{ 1163, "borderP_6" },
					{ 1164, "borderP_7" },
					{ 1165, "borderP_8" },

					{ 1047, "backgroundP_sp" },
					{ 1048, "enterP" },
					{ 1049, "doorP_sp" },
					{ 1056, "dirtP_sp_" },
					{ 1057, "dirtP_sp_1" },
					{ 1058, "dirtP_sp_2" },
					{ 1156, "borderP_sp_" },
					{ 1157, "borderP_sp_1" },
					{ 1158, "borderP_sp_2" },
					{ 1159, "borderP_sp_3" },
					{ 1160, "borderP_sp_4" },
					{ 1161, "borderP_sp_5" }
				};
			}

			public static class MESOZOIC
			{
				/// <summary>
				/// Mesozoic has two more _sp dirt entries than Paris (1059 and 1060), and its code
				/// 1049 is named doorM without _sp, so the same code can resolve to differently
				/// shaped names in different locations.
				/// </summary>
				public static readonly Dictionary<int, string> keyPath = new Dictionary<int, string>()
				{
					{ 1, "eggsM" },
					{ 2, "lizardM" },
					{ 3, "turtleM" },
					{ 4, "dinoM" },
					{ 5, "stoneM" },
					{ 6, "fernM" },
					{ 7, "logM" },
					{ 8, "caveM" },
					{ 9, "pitM" },
					{ 10, "triceratopsM" },
					{ 11, "cavemanM" },

					{ 1040, "backgroundM" },
					{ 1041, "dirtM_" },
					{ 1042, "dirtM_1" },
					{ 1043, "dirtM_2" },
					{ 1044, "dirtM_3" },
					{ 1045, "dirtM_4" },
					{ 1150, "borderM_" },
					{ 1151, "borderM_1" },
					{ 1152, "borderM_2" },
					{ 1153, "borderM_3" },
					{ 1154, "borderM_4" },
					{ 1155, "borderM_5" },
					{ 1163, "borderM_6" },
					{ 1164, "borderM_7" },
					{ 1165, "borderM_8" },

					{ 1047, "backgroundM_sp" },
					{ 1048, "enterM" },
					{ 1049, "doorM" },
					{ 1056, "dirtM_sp_" },
					{ 1057, "dirtM_sp_1" },
					{ 1058, "dirtM_sp_2" },
					{ 1059, "dirtM_sp_3" },
					{ 1060, "dirtM_sp_4" },
					{ 1156, "borderM_sp_" },
					{ 1157, "borderM_sp_1" },
					{ 1158, "borderM_sp_2" },
					{ 1159, "borderM_sp_3" },
					{ 1160, "borderM_sp_4" },
					{ 1161, "borderM_sp_5" }
				};
			}
		}

		/// <summary>
		/// Any integer casts to Levels; FindKV(1) returns the Paris table, FindKV(2) the Mesozoic
		/// one, and FindKV(3) returns null. The returned dictionary is the shared static instance,
		/// so changes to it are seen by every caller.
		/// </summary>
		public static Dictionary<int, string> FindKV(int levelID)
		{
			switch ((Levels)levelID)
			{
				case Levels.Paris:
					return LEVEL.PARIS.keyPath;
				case Levels.Mesozoic:
					return LEVEL.MESOZOIC.keyPath;
			}
			return null;
		}
	}
}
