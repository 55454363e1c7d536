// Stand-in for the run-length arrays of the SpriteStudio data (ValueLengthPair): a value and how many array
// places in a row hold it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ValueLengthPair<T>
{
	public T Value;
	public int Length = 1;

	/// <summary>展開した配列</summary>
	public static T[] revertToValueArray<P>(P[] pairs) where P : ValueLengthPair<T>
	{
		var values = new List<T>();
		if (pairs != null) foreach (var p in pairs) for (int i = 0; i < p.Length; i++) values.Add(p.Value);
		return values.ToArray();
	}
}

[Serializable]
public class Vector3ValueLengthPair : ValueLengthPair<Vector3>
{
}

[Serializable]
public class CellValueLengthPair : ValueLengthPair<Library_SpriteStudio.KeyFrame.ValueCell.Data>
{
}

public static class ValueLengthPairArray
{
	/// <summary>展開した配列の index 番目の値 (無ければ既定値)</summary>
	public static T searchFromArrayIndex<T>(this ValueLengthPair<T>[] pairs, int index)
	{
		if (index < 0) return default(T);
		foreach (var p in pairs)
		{
			if (index < p.Length) return p.Value;
			index -= p.Length;
		}
		return default(T);
	}
}
