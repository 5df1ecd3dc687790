/*
 * Fills the run's pools at Start: each kind of object from its prefabs, a count of each, all
 * inactive under this object. It then tells the generators, which subscribed when they were
 * enabled, that the objects are created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObjectsManager only builds the pools; other scripts take objects from the lists it exposes.
/// </summary>
public class GameObjectsManager : MonoBehaviour
{
	/// <summary>
	/// Each ObjectPool is set in the inspector and pairs a prefab with how many copies to make of
	/// it.
	/// </summary>
	[Serializable]
	public class ObjectPool
	{
		[SerializeField]
		private GameObject prefab;

		[SerializeField]
		private int count;

		public GameObject Prefab { get { return prefab; } }
		public int Count { get { return count; } }
	}

	/// <summary>
	/// Each kind of object can have several prefabs, each with its own count.
	/// </summary>
	[SerializeField] private List<ObjectPool> platformPools;
	[SerializeField] private List<ObjectPool> elevatorPools;
	[SerializeField] private List<ObjectPool> coinPools;
	[SerializeField] private List<ObjectPool> dropletPools;
	[SerializeField] private List<ObjectPool> powerUpPools;
	[SerializeField] private List<ObjectPool> obstaclePools;
	[SerializeField] private List<ObjectPool> backgroundPools;
	[SerializeField] private List<ObjectPool> parallaxPools;
	[SerializeField] private List<ObjectPool> elevatorBGPools;

	/// <summary>
	/// The getters below return these same lists, so every caller shares the objects and any change
	/// made to a list.
	/// </summary>
	private List<GameObject> platforms = new List<GameObject>();
	private List<GameObject> elevators = new List<GameObject>();
	private List<GameObject> coins = new List<GameObject>();
	private List<GameObject> droplets = new List<GameObject>();
	private List<GameObject> powerUps = new List<GameObject>();
	private List<GameObject> obstacles = new List<GameObject>();
	private List<GameObject> backgrounds = new List<GameObject>();
	private List<GameObject> parallaxes = new List<GameObject>();
	private List<GameObject> elevatorBGs = new List<GameObject>();

	public List<GameObject> Platforms { get { return platforms; } }
	public List<GameObject> Elevators { get { return elevators; } }
	public List<GameObject> Coins { get { return coins; } }
	public List<GameObject> Droplets { get { return droplets; } }
	public List<GameObject> PowerUps { get { return powerUps; } }
	public List<GameObject> Obstacles { get { return obstacles; } }
	public List<GameObject> Backgrounds { get { return backgrounds; } }
	public List<GameObject> Parallaxes { get { return parallaxes; } }
	public List<GameObject> ElevatorBGs { get { return elevatorBGs; } }

	private void Start()
	{
		// Objects are created at Start rather than Awake, after generators have subscribed in
		// their OnEnable.
		CreateObjects(platformPools, platforms);
		CreateObjects(elevatorPools, elevators);
		CreateObjects(coinPools, coins);
		CreateObjects(dropletPools, droplets);
		CreateObjects(powerUpPools, powerUps);
		CreateObjects(obstaclePools, obstacles);
		CreateObjects(backgroundPools, backgrounds);
		CreateObjects(parallaxPools, parallaxes);
		CreateObjects(elevatorBGPools, elevatorBGs);

		// The event fires once, after all nine lists are full, so listeners see complete pools.
		EventManager.GetInstance().DispatchOnObjectsCreated();
	}

	private void CreateObjects(List<ObjectPool> _pools, List<GameObject> _objects)
	{
		// Copies are added pool by pool: two pools with counts 3 and 5 give 8 objects, the 3
		// first, and a count of 0 adds none.
		for (int i = 0; i < _pools.Count; i++)
		{
			for (int j = 0; j < _pools[i].Count; j++)
			{
				GameObject go = Instantiate(_pools[i].Prefab);
				// Every copy is placed under this object, which keeps the hierarchy grouped.
				go.transform.SetParent(transform);
				// Copies start inactive until a generator activates and places them.
				go.SetActive(false);
				_objects.Add(go);
			}
		}
	}
}
