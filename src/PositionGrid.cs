// The game's own class (missing from the first commit): lays out rows of prefab copies, one under another, below this object.
using System.Collections.Generic;
using UnityEngine;
using Daltevio;

public class PositionGrid : MonoBehaviour
{
    public GameObject prefab;

    readonly List<GameObject> _rows = new List<GameObject>();

    // Adds or removes copies of the prefab so there are count rows, each one prefab height below the last.
    public void setRowCount(int count)
    {
        if (prefab == null) return;
        count = Mathf.Max(0, count);
        while (_rows.Count > count)
        {
            Destroy(_rows[_rows.Count - 1]);
            _rows.RemoveAt(_rows.Count - 1);
        }
        while (_rows.Count < count)
        {
            var row = Instantiate(prefab, transform);
            row.name = prefab.name + " " + _rows.Count;
            _rows.Add(row);
        }
        float rowHeight = TBMeasuring.worldBoundsOfRenderers(prefab).size.y;
        for (int i = 0; i < _rows.Count; i++)
        {
            _rows[i].transform.position = transform.position + Vector3.down * (rowHeight * i);
        }
    }
}
