/*
 * Buckets objects into square grid cells by position so nearby objects can be found without
 * scanning all of them. Each cell's list is stored under an integer hash of its coordinates. A
 * reverse map remembers each object's last key so UpdatePosition can move it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TBSpatialHash2D<T>
{
	const int BIG_ENOUGH_INT = 16 * 1024;
	const double BIG_ENOUGH_FLOOR = BIG_ENOUGH_INT;

	//Cell primary id - list of object tied to this cell
	Dictionary<int, List<T>> _dict;
	//Object - cell it belongs to
	Dictionary<T, int> _objects;
	int _cellSize;

	public TBSpatialHash2D(int cellSize)
	{
		_cellSize = cellSize;
		_dict = new Dictionary<int, List<T>>();
		_objects = new Dictionary<T, int>();
	}

	public void Insert(Vector3 vector, T obj)
	{
		int key = Key(vector);
		List<T> objectsAlreadyInCell;
		// Inserting an object already present without UpdatePosition adds it again; only its
		// newest key is remembered.
		if (_dict.TryGetValue(key, out objectsAlreadyInCell))
		{
			//In use
			objectsAlreadyInCell.Add(obj);
		}
		else
		{
			_dict[key] = new List<T> { obj };
		}
		//save what cell the object is inside of
		_objects[obj] = key;
	}

	public void UpdatePosition(Vector2 vector, T obj)
	{
		int previousKey;
		if (_objects.TryGetValue(obj, out previousKey))
		{
			//Currently in our spatial hash, we need to remove it
			_dict[previousKey].Remove(obj);
		}

		//Reinsert
		Insert(vector, obj);
	}

	public List<T> QueryPosition(Vector2 vector)
	{
		int key = Key(vector);
		List<T> ret = null;
		// Returns the stored list itself, or null if that cell was never used.
		_dict.TryGetValue(key, out ret);
		return ret;
	}

	public List<T> QueryPosition(Bounds bounds)
	{
		List<T> ret = new List<T>();
		Vector2 they = bounds.max - bounds.min;

		// Cells to scan on each side of the centre cell; e.g. width 10 with cell size 4 gives
		// ceil(1.25) = 2, so five columns are read.
		int cellsX = System.Math.Abs(Mathf.CeilToInt((they.x / _cellSize / 2)));
		int cellsY = System.Math.Abs(Mathf.CeilToInt((they.y / _cellSize / 2)));
		int x, y;
		GetCell(bounds.center, out x, out y);
		for (int i = x - cellsX; i <= x + cellsX; i++)
		{
			for (int k = y - cellsY; k <= y + cellsY; k++)
			{
				int key = Key(i, k);
				List<T> possible = null;
				if (_dict.TryGetValue(key, out possible))
				{
					ret.AddRange(possible);
				}
			}
		}

		return ret;
	}
		
	public void Clear()
	{
		// Unlike Reset, keeps every cell list and key and only empties them, so later inserts
		// reuse the lists.
		var keys = _dict.Keys.ToArray();
		for (int i = 0; i < keys.Length; i++)
		{
			_dict[keys[i]].Clear();
		}
		_objects.Clear();
	}

	public void Reset()
	{
		_dict.Clear();
		_objects.Clear();
	}

	static int FastFloor(float f)
	{
		// Shifting by 16384 before truncating makes the cast act as floor for inputs above −16384.
		return ((int)(f + BIG_ENOUGH_FLOOR)) - BIG_ENOUGH_INT;
	}

	void GetCell(Vector2 v, out int x, out int y)
	{
		x = FastFloor(v.x / _cellSize);
		y = FastFloor(v.y / _cellSize);
	}

	int Key(int x, int y)
	{
		return x * 73856093 ^ y * 19349663;
	}

	int Key(Vector2 v)
	{
		int x, y;
		GetCell(v, out x, out y);
		return Key(x, y);
	}
}
