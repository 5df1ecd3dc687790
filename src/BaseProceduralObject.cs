/*
 * Describes one placeable piece: an inspector-set end point, type tag and safe spot, plus a list
 * of connected objects. Initialize replaces that list with a fresh empty one, so an object taken
 * again from the pool starts without old links.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseProceduralObject : MonoBehaviour
{
		// Data members

	[SerializeField] protected Transform endPoint;
	[SerializeField] private string objectType;
	[SerializeField] private Transform safeSpot;

	[SerializeField] protected List<BaseProceduralObject> connectingObjects;

		// Functions

	public Transform SafeSpot
	{
		get
		{
			return safeSpot;
		}		
	}

	public List<BaseProceduralObject> ConnectingObjects
	{
		get
		{
			return connectingObjects;
		}
		set
		{
			connectingObjects = value;
		}
	}

	public string ObjectType
	{
		get
		{
			return objectType;
		}
	}

	public Transform EndPoint
	{
		get
		{
			return endPoint;
		}
	}

	public virtual void Initialize()
	{
		connectingObjects = new List<BaseProceduralObject> ();
	}
}
