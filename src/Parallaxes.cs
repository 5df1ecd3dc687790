/*
 * Keeps a parallax layer filled by placing pooled parallax objects end to end ahead of the player
 * every frame and hiding those behind it. A new piece is spawned only while the chain's end point
 * is within 150 units ahead of the player. It is taken from the first inactive parallax whose type
 * matches the sign of LevelBaseHeight. The piece is placed at the previous piece's end point, and
 * its y comes from ParallaxYPosition. The coroutine needs playerTransform, which
 * OnPlayerTransformChange sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Parallaxes : BaseProceduralObjects
{
		// Data members

	private GameObjectsManager gameObjsManager;
	private List<GameObject> parallaxes;

	private float parallaxYPos;
	private float defaultYPos;
	/// <summary>
	/// Set by OnElevatorPlaced; the next placement uses it once and then clears it.
	/// </summary>
	private BaseProceduralObject activeElevator;

		// Functions

	private void OnEnable()
	{
		EventManager.GetInstance ().OnObjectsCreated += OnObjectsCreated;
		EventManager.GetInstance ().OnElevatorPlaced += OnElevatorPlaced;
		EventManager.GetInstance ().OnPlayerTransformChange += OnPlayerTransformChange;
	}

	private void OnDisable()
	{
		EventManager.GetInstance ().OnObjectsCreated -= OnObjectsCreated;
		EventManager.GetInstance ().OnElevatorPlaced -= OnElevatorPlaced;
		EventManager.GetInstance ().OnPlayerTransformChange -= OnPlayerTransformChange;
	}

	private void OnObjectsCreated()
	{
		// Get GameObjectsManager from singleton GameData class
		gameObjsManager = GameData.GetInstance().GameObjsManager;

		// Get all parallaxes' list from GameObjectsManager
		parallaxes = gameObjsManager.Parallaxes;

		// Base height for ParallaxYPosition's level offsets.
		defaultYPos = proceduralObjectStart.position.y;

		StartCoroutine(GenerateProceduralObjects());
	}

	private void OnPlayerTransformChange()
	{
		playerTransform = GameData.GetInstance ().MainAgent.PlayerTransform;
	}

	private void OnElevatorPlaced(BaseProceduralObject _object)
	{
		activeElevator = _object;
	}

	private IEnumerator GenerateProceduralObjects()
	{
		while (!isGameOver)
		{
			// Placement starts one frame after OnObjectsCreated.
			yield return null;

			// Place a parallax
			ProceduralObjectsPlacement ();

			// Deactivate procedural objects which are away from player
			DeactivateProceduralObjects (parallaxes);
		}
	}

	private void ProceduralObjectsPlacement()
	{
		if (lastObject == null)
		{
			if (!CanGenerateProceduralObject(proceduralObjectStart.position))
				return;
		}
		else
		{
			if (!CanGenerateProceduralObject(lastObject.EndPoint.position))
				return;
		}

		// Place a parallax
		for (int i = 0; i < parallaxes.Count; ++i)
		{
			// When no inactive parallax fits the level, this frame places nothing and the check
			// runs again next frame.
			bool canPlaceBackground = CanPlaceBackground (parallaxes[i]);
			
			if ( !parallaxes[i].activeSelf && canPlaceBackground )
			{
				if (lastObject == null)
				{
					// The first piece takes the start transform's full position, including its y.
					parallaxes[i].transform.position = proceduralObjectStart.position;
				}
				else
				{
					Vector2 pos = lastObject.EndPoint.position;

					if (activeElevator != null)
					{
						BaseProceduralObject tempObj = activeElevator.GetComponent<BaseProceduralObject>();
						pos = tempObj.EndPoint.position;
						// Example: an elevator end at x=800 places the parallax at x=770.
						pos = new Vector2 (pos.x - 30, pos.y);
						activeElevator = null;
					}

					float yPos = ParallaxYPosition();

					parallaxes[i].transform.position = new Vector2 (pos.x, yPos);
				}

				parallaxes[i].SetActive(true);

				lastObject = parallaxes[i].GetComponent<BaseProceduralObject>();

				break;
			}
		}
	}

	/// <summary>
	/// Below 0 accepts only "UnderwaterParallax", above 0 only "SpaceParallax", and exactly 0 only
	/// "Parallax".
	/// </summary>
	private bool CanPlaceBackground(GameObject _proceduralGameObject)
	{
		BaseProceduralObject parallaxComponent = _proceduralGameObject.GetComponent<BaseProceduralObject> ();
	
		if (parallaxComponent.ObjectType == "UnderwaterParallax" && GameData.GetInstance ().LevelBaseHeight < 0)
		{
			return true;
		}

		if (parallaxComponent.ObjectType == "SpaceParallax" && GameData.GetInstance ().LevelBaseHeight > 0)
		{
			return true;
		}

		if (parallaxComponent.ObjectType == "Parallax" && GameData.GetInstance ().LevelBaseHeight == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Exactly one branch applies for any sign. Example: at a negative height with defaultYPos 2,
	/// the result is 2 + WaterLevelParallaxHeight.
	/// </summary>
	private float ParallaxYPosition()
	{
		if (GameData.GetInstance ().LevelBaseHeight > 0)
		{
			parallaxYPos = defaultYPos + GameData.GetInstance ().SpaceLevelParallaxHeight;
		}

		if (GameData.GetInstance ().LevelBaseHeight < 0)
		{
			parallaxYPos = defaultYPos + GameData.GetInstance ().WaterLevelParallaxHeight;
		}

		if (GameData.GetInstance().LevelBaseHeight == 0)
		{
			parallaxYPos = defaultYPos;
		}

		return parallaxYPos;
	}
}
