/*
 * Shared base for the generators: it decides whether a new piece may be spawned and hides active
 * pool members that fall behind the player. Derived classes set playerTransform and lastObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseProceduralObjects : MonoBehaviour 
{
		// Data members

	[SerializeField] private float deactivateX = 40.0f;
	[SerializeField] protected Transform proceduralObjectStart;

	protected bool isGameOver;
	protected Transform playerTransform;
	/// <summary>
	/// Null until the first placement; derived classes chain from its end point.
	/// </summary>
	protected BaseProceduralObject lastObject;

		// Functions

	protected int ActiveProceduralObjectCount(List<GameObject> _proceduralObjects)
	{
		int proceduralObjectsCount = 0;

		for (int i = 0; i < _proceduralObjects.Count; ++i)
		{
			if (_proceduralObjects[i].activeSelf)
			{
				proceduralObjectsCount = proceduralObjectsCount + 1;
			}
		}

		return proceduralObjectsCount;
	}

	protected bool CanGenerateProceduralObject(Vector2 _position)
	{
		float playerPos = playerTransform.position.x;

		// Example: with the player at x=10, a position at x=170 is refused and one at x=150 is
		// allowed.
		if (_position.x > playerPos + 150)
		{
			return false;
		}

		return true;
	}

	protected void DeactivateProceduralObjects(List<GameObject> _proceduralObjects)
	{
		for (int i = 0; i < _proceduralObjects.Count; ++i)
		{
			if (_proceduralObjects[i].activeSelf)
			{
				float playerXPos = playerTransform.position.x;
				float objectXPos = _proceduralObjects[i].transform.position.x;

				// Uses the object's pivot x. With the default deactivateX of 40 and the player at
				// 100, objects left of x=60 are hidden.
				if (objectXPos < playerXPos - deactivateX)
				{
					_proceduralObjects[i].SetActive(false);
				}
			}
		}
	}
}
