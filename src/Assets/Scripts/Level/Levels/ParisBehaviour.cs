/*
 * Provides the Paris level's setup data through the ILevel methods, filling the collections passed
 * in by the caller. These are key-to-count pairs, decor counts per DecorType, background event
 * ids, the key-to-path table from CELL.LEVEL.PARIS plus shared key 111, and the event decor units.
 * CreateEventDecor depends on and clears Player.Contollers.level.isEventStarted.
 */
using UnityEngine;
using System.Collections.Generic;
using Garmerel.Constants;

public class ParisBehaviour : ILevel
{
    Vector3 eventDecorOffset = new Vector3(0f, 1.24f, 0f);
    Vector3 lastEventDecorOffset = new Vector3(0f, -0.5f, 0f);

    public void AddDecor(ref Dictionary<int, int> objsOnLevel)
    {
        // Each key may appear only once, since Dictionary.Add throws if objsOnLevel already
        // contains it.
        objsOnLevel.Add(111, 1);
        objsOnLevel.Add(1040, 10);
        objsOnLevel.Add(1042, 10);
        objsOnLevel.Add(1043, 10);
        objsOnLevel.Add(1044, 10);
        objsOnLevel.Add(1045, 10);
        objsOnLevel.Add(1151, 25);
        objsOnLevel.Add(1152, 25);
        objsOnLevel.Add(1153, 25);
        objsOnLevel.Add(1154, 25);
        objsOnLevel.Add(1155, 25);
        objsOnLevel.Add(1163, 25);
        objsOnLevel.Add(1164, 25);
        objsOnLevel.Add(1165, 25);
        objsOnLevel.Add(1057, 10);
        objsOnLevel.Add(1058, 10);
        objsOnLevel.Add(1157, 25);
        objsOnLevel.Add(1158, 25);
        objsOnLevel.Add(1159, 25);
        objsOnLevel.Add(1160, 25);
        objsOnLevel.Add(1161, 25);
        objsOnLevel.Add(1047, 10);
        objsOnLevel.Add(1048, 10);
        objsOnLevel.Add(1049, 1);
    }

    public void SetDecorCount(ref int[] values)
    {
        // The MIDDLE count is 3 here; values must be long enough for each DecorType index.
        values[(int)DecorType.LEFT] = 5;
        values[(int)DecorType.MIDDLE] = 3;
        values[(int)DecorType.RIGHT] = 9;
        values[(int)DecorType.ALL] = 6;
    }

    public void SetBackground(out int[] commonEvent, out int[] specialEvent)
    {
        commonEvent = new int[] { 1040, 1041, 1150 };
        specialEvent = new int[] { 1047, 1056, 1156 };
    }

    public void SetKeyPath(ref Dictionary<int, string> constDictionary)
    {
        foreach (var f in CELL.LEVEL.PARIS.keyPath)
        {
            constDictionary.Add(f.Key, f.Value);
        }
        // Throws if key 111 is already present from the Paris table or from the caller's
        // dictionary.
        constDictionary.Add(111, CELL.keyPath[111]);
    }

    public void CreateEventDecor(List<CellUnit> cellUnits, bool isLast, Vector3 backgroundPos, int i)
    {
        // While an event is running, calls that are not the closing one add nothing.
        if (Player.Contollers.level.isEventStarted && !isLast)
        {
            return;
        }

        // For example, with backgroundPos y 5, the opening unit goes to y 3.76 and the closing
        // unit to y 5.5. The closing call also clears isEventStarted.
        Vector3 vec = eventDecorOffset;
        if (isLast)
        {
            vec = lastEventDecorOffset;
            Player.Contollers.level.isEventStarted = false;
        }
        // An i of 2 adds doorP_sp, and any other i adds enterP, both with two zero vectors after
        // the position.
        if (i == 2)
        {
            cellUnits.Add(new CellUnit("doorP_sp", new Vector3[] { backgroundPos - vec, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) }));
        }
        else
        {
            cellUnits.Add(new CellUnit("enterP", new Vector3[] { backgroundPos - vec, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) }));      
        }
    }
}
