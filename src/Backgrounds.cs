/*
 * Runs a per-frame coroutine, started when objects are created, that lays pooled backgrounds end
 * to end ahead of the player and hides those left behind. A new piece is placed only while the
 * chain's end point is no more than 150 units ahead of the player. Each placement takes the first
 * inactive background whose type matches the sign of LevelBaseHeight and puts it at the previous
 * piece's end point. That piece then becomes lastObject. The coroutine reads playerTransform every
 * frame, so OnPlayerTransformChange must have set it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Backgrounds : BaseProceduralObjects
{
		// Data members

	private GameObjectsManager gameObjsManager;
	/// <summary>
	/// Pooled background objects shared with GameObjectsManager; this class only toggles and moves
	/// them.
	/// </summary>
	private List<GameObject> backgrounds;

	private float backgroundYPos;
	private float defaultYPos;
	/// <summary>
	/// One-shot redirect: the next placement consumes it and clears it.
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

		// Get all backgrounds' list from GameObjectsManager
		backgrounds = gameObjsManager.Backgrounds;

		// Kept as the base height that BackgroundYPosition adds level offsets to.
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
			// Yields before working, so the first placement happens one frame after
			// OnObjectsCreated.
			yield return null;

			// Place a background
			ProceduralObjectsPlacement ();

			// Deactivate procedural objects which are away from player
			DeactivateProceduralObjects (backgrounds);
		}
	}

	private void ProceduralObjectsPlacement()
	{
		// The first piece is measured from proceduralObjectStart; later pieces are measured from
		// the end point of the piece placed last.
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

		// Place a background
		for (int i = 0; i < backgrounds.Count; ++i)
		{
			// If no inactive background matches the level, nothing is placed and the same check
			// repeats next frame.
			bool canPlaceBackground = CanPlaceBackground (backgrounds[i]);
			
			if ( !backgrounds[i].activeSelf && canPlaceBackground )
			{
				if (lastObject == null)
				{
					// The first piece keeps the start transform's y instead of using
					// BackgroundYPosition.
					backgrounds[i].transform.position = proceduralObjectStart.position;
				}
				else
				{
					Vector2 pos = lastObject.EndPoint.position;

					if (activeElevator != null)
					{
						BaseProceduralObject tempObj = activeElevator.GetComponent<BaseProceduralObject>();
						pos = tempObj.EndPoint.position;
						// Example: an elevator end point at x=500 puts the next background at
						// x=470.
						pos = new Vector2 (pos.x - 30, pos.y);
						activeElevator = null;
					}

					// Only x comes from the chain; y always comes from the level-specific height.
					float yPos = BackgroundYPosition();

					backgrounds[i].transform.position = new Vector2 (pos.x, yPos);
				}

				backgrounds[i].SetActive(true);

				lastObject = backgrounds[i].GetComponent<BaseProceduralObject>();

				break;
			}
		}
	}

	/// <summary>
	/// Maps the level sign to a type tag: below 0 takes "UnderwaterBG", above 0 "SpaceBG", exactly
	/// 0 "BG"; any other tag is never placed.
	/// </summary>
	private bool CanPlaceBackground(GameObject _proceduralGameObject)
	{
		BaseProceduralObject backgroundComponent = _proceduralGameObject.GetComponent<BaseProceduralObject> ();
	
		if (backgroundComponent.ObjectType == "UnderwaterBG" && GameData.GetInstance ().LevelBaseHeight < 0)
		{
			return true;
		}

		if (backgroundComponent.ObjectType == "SpaceBG" && GameData.GetInstance ().LevelBaseHeight > 0)
		{
			return true;
		}

		if (backgroundComponent.ObjectType == "BG" && GameData.GetInstance ().LevelBaseHeight == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The three checks cover every sign of LevelBaseHeight. Example: with defaultYPos 0 and a
	/// positive height, the result is SpaceLevelBGHeight.
	/// </summary>
	private float BackgroundYPosition()
	{
		if (GameData.GetInstance ().LevelBaseHeight > 0)
		{
			backgroundYPos = defaultYPos + GameData.GetInstance ().SpaceLevelBGHeight;
		}

		if (GameData.GetInstance ().LevelBaseHeight < 0)
		{
			backgroundYPos = defaultYPos + GameData.GetInstance ().WaterLevelBGHeight;
		}

		if (GameData.GetInstance().LevelBaseHeight == 0)
		{
			backgroundYPos = defaultYPos;
		}

		return backgroundYPos;
	}
}
