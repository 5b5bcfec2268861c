using System.Collections.Generic;
using UnityEngine;

public struct BakedRow
{
    public Row row;
    public Vector3 pos;
    public GameObject go;
    public Transform root;

    public BakedRow(Row _row, Vector3 _pos, GameObject _go, Transform _root)
    {
        row = _row;
        pos = _pos;
        go = _go;
        root = _root;
    }
}

/// <summary>
/// Data Container For Cells
/// </summary>
public struct CellContainer
{
    public List<CellUnit> cellUnits;
    public Transform root;

    public CellContainer(List<CellUnit> _cellUnits, Transform _root)
    {
        cellUnits = _cellUnits;
        root = _root;
    }
}

/// <summary>
/// Data Container For Cell
/// </summary>
public class CellUnit
{
    public Cell cell;

    public string resPath;
    public Vector3[] transform;

    public CellUnit(Cell _cell)
    {
        cell = _cell;
    }

    /// <summary>
    /// _transform must hold at least three vectors, read as indexes 0, 1 and 2. A zero x in index 2
    /// counts as "not set" and becomes Vector3.one, so (0,2,2) also becomes one. The replacement is
    /// also written into the caller's array.
    /// </summary>
    public CellUnit(string _resPath, Vector3[] _transform)
    {
        resPath = _resPath;
        transform = new Vector3[3];
        transform[0] = _transform[0];
        transform[1] = _transform[1];

        if (_transform[2].x == 0)
        {
            _transform[2] = Vector3.one;
        }

        transform[2] = _transform[2];
    }
}

/// <summary>
/// The structure of the sector (container of rows)
/// </summary>
public struct Level
{
    public string title;
    public List<Row> rows;

    public Level(string _title, List<Row> _rows)
    {
        title = _title;
        rows = _rows;
    }
}

/// <summary>
/// The structure of the row (container of cells)
/// </summary>
public struct Row
{
    public List<CellContainer> cellContainers;

    public Row(List<CellContainer> _cellContainers)
    {
        cellContainers = _cellContainers;
    }
}
