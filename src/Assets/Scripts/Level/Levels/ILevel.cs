/*
 * Contract each location behaviour implements: adding decor to the level's object map, setting
 * decor counts, choosing the common and special event background codes, supplying its key path
 * table, and placing event decor for a cell list. The ref parameters let an implementation replace
 * the caller's dictionary or array.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ILevel
{
	void AddDecor(ref Dictionary<int, int> objsOnLevel);
	void SetDecorCount(ref int[] values);
	void SetBackground(out int[] commonEvent, out int[] specialEvent);
	void SetKeyPath(ref Dictionary<int, string> constDictionary);
	void CreateEventDecor(List<CellUnit> cellUnits, bool isLast, Vector3 backgroundPos, int i);
}
