using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleGenerator : BaseProceduralObjects
{
		// Data members

	private GameObjectsManager gameObjsManager;
	private List<GameObject> obstacles;
	private List<float> xPositions;
	private List<float> yPositions;
	private int lastObstacleCount;

		// Functions

	private void OnEnable()
	{
		EventManager.GetInstance().OnGenerateObstacles += OnGenerateObstacles;
		EventManager.GetInstance ().OnObjectsCreated += OnObjectsCreated;
		EventManager.GetInstance ().OnPlayerTransformChange += OnPlayerTransformChange;
	}

	private void OnDisable()
	{
		EventManager.GetInstance().OnGenerateObstacles -= OnGenerateObstacles;
		EventManager.GetInstance ().OnObjectsCreated -= OnObjectsCreated;
		EventManager.GetInstance ().OnPlayerTransformChange -= OnPlayerTransformChange;
	}

	private void OnObjectsCreated()
	{
		// Get GameObjectsManager from singleton GameData class
		gameObjsManager = GameData.GetInstance().GameObjsManager;

		// Get a list of obstacles from GameObjectsManager
		this.obstacles = gameObjsManager.Obstacles;

		// Generate x positions for placement of obstacles
		GenerateXPositions();

		// Generate y positions for placement of obstacles
		GenerateYPositions();

		// Shuffle x positions
		CommonData.GetInstance().ShuffleFloats(xPositions);

		// Shuffle the list of obstacles
		CommonData.GetInstance().ShuffleGameObjects(obstacles);

		// Manage procedural objects
		StartCoroutine(ManageProceduralObjects());
	}

	private void OnPlayerTransformChange()
	{
		playerTransform = GameData.GetInstance ().MainAgent.PlayerTransform;
	}

	private IEnumerator ManageProceduralObjects()
	{
		while (!isGameOver)
		{
			yield return null;

			// Deactivate procedural objects which are away from player
			DeactivateProceduralObjects (obstacles);
		}
	}

	public void OnGenerateObstacles(Vector2 _position, BaseProceduralObject _parent)
	{
		float levelHeight = GameData.GetInstance ().LevelBaseHeight;

		// Declare an obstaclesCount variable
		int obstaclesCount = 0;

		if (levelHeight > 0)
		{
			obstaclesCount = Random.Range(1, 3);
		}
		else if (lastObstacleCount == 0)
		{
			obstaclesCount = 1;
		}
		else
		{
			obstaclesCount = 0;
		}

		// Shuffle x and y positions
		CommonData.GetInstance().ShuffleFloats(xPositions);
		CommonData.GetInstance().ShuffleFloats(yPositions);

		// Shuffle the list of obstacles
		CommonData.GetInstance().ShuffleGameObjects(obstacles);

		// Generate obstacles
		for (int i = 0; i < obstaclesCount; ++i)
		{
			for (int j = 0; j < obstacles.Count; ++j) 
			{
				// Get the baseProceduralObject component of the obstacle
				BaseProceduralObject obstacle = obstacles[j].GetComponent<BaseProceduralObject>();

				// Filter obstacles according to the levels
				if (obstacle.ObjectType == "Rock" || obstacle.ObjectType == "Meteor")
				{
					if (levelHeight <= 0)
						continue;

					if (obstacle.ObjectType == "Meteor" && obstaclesCount > 1)
						continue;
				}
				else if (obstacle.ObjectType == "Missile")
				{
					if (obstaclesCount > 1)
						continue;
				}
				else
				{
					if (levelHeight > 0)
						continue;
				}

				if (!obstacles[j].activeSelf)
				{
					// Activate the obstacle
					obstacles[j].SetActive(true);

					// Generate x and y positions
					float xPos = _position.x + xPositions[i];
					float yPos = _position.y;

					// Get baseProceduralObject component and initialize it
					obstacle.Initialize();
					obstacle.ConnectingObjects.Add(_parent);

					if (obstacle.ObjectType == "ForkLift")
					{
						xPos = _position.x + GameData.GetInstance().MovingObstacleStartOffsetX;
					}

					if (obstacle.ObjectType == "Missile" || obstacle.ObjectType == "Meteor")
					{
						xPos = _position.x + GameData.GetInstance().MovingObstacleStartOffsetX;
						yPos = _position.y + YOffset();
					}

					if (obstacle.ObjectType == "Rock")
					{
						yPos = _position.y + yPositions[i];
					}

					// Set the position of obstacle
					obstacles[j].transform.position = new Vector2(xPos, yPos);

					break;
				}
			}
		}

		lastObstacleCount = obstaclesCount;
	}

	private void GenerateXPositions()
	{
		xPositions = new List<float>();

		float xPos = -5.0f;

		for (int i = 0; i < 4; ++i)
		{
			xPositions.Add(xPos);
			xPos = xPos + 5.0f;
		}
	}

	private void GenerateYPositions()
	{
		yPositions = new List<float> ();

		float yPos = 0.0f;

		for (int i = 0; i < 5; ++i)
		{
			yPositions.Add(yPos);
			yPos = yPos + 3.0f;
		}
	}

	private float YOffset()
	{
		float yOffset = Random.Range(1.5f, 9f);
		return yOffset;
	}

	private float YOffsetSpace()
	{
		float yOffset = Random.Range(-3f, 12f);
		return yOffset;
	}

}
