/*
 * A lazily created shared instance that shuffles lists of objects, floats or integers in place, in
 * random order.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonData
{
	private static CommonData instance;

	public CommonData()
	{
	}

	public static CommonData GetInstance()
	{
		if (instance == null) {
			instance = new CommonData ();
		}
		return instance;
	}

	public void ShuffleGameObjects(List<GameObject> _gameObjects)
	{
		for (int i = 0; i < _gameObjects.Count; i++) {
			GameObject tmp = _gameObjects[i];
			// Random.Range with int arguments excludes the upper bound, so j falls in i..Count-1;
			// when j equals i the element stays put, and an empty list is left unchanged.
			int j = Random.Range(i, _gameObjects.Count);
			_gameObjects[i] = _gameObjects[j];
			_gameObjects[j] = tmp;
		}
	}

	public void ShuffleFloats(List<float> _values)
	{
		for (int i = 0; i < _values.Count; i++) {
			float tmp = _values[i];
			int j = Random.Range(i, _values.Count);
			_values[i] = _values[j];
			_values[j] = tmp;
		}
	}

	public void ShuffleIntegers(List<int> _values)
	{
		for (int i = 0; i < _values.Count; i++) {
			int tmp = _values[i];
			int j = Random.Range(i, _values.Count);
			_values[i] = _values[j];
			_values[j] = tmp;
		}
	}
}
