using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropsGenerator : BaseProceduralObjects
{
		// Data members

	private GameObjectsManager gameObjsManager;

	private List<GameObject> coins;
	private List<GameObject> droplets;
	private List<GameObject> powerUps;
	private List<float> xPositions;
	private List<string> lastPowerups = new List<string> ();
	private string lastSpacePowerUp = string.Empty;

	private int xPositionCurrentID;

	private bool canGenerateDroplet;
	private bool canGeneratePowerUp;
	private bool canGenerateLife;

		// Functions

	private void OnEnable()
	{
		EventManager.GetInstance ().OnGenerateDrops += OnGenerateDrops;
		EventManager.GetInstance ().OnGenerateDroplet += OnGenerateDroplet;
		EventManager.GetInstance ().OnGeneratePowerUp += OnGeneratePowerUp;
		EventManager.GetInstance ().OnObjectsCreated += OnObjectsCreated;
		EventManager.GetInstance ().OnPlayerTransformChange += OnPlayerTransformChange;
	}

	private void OnDisable()
	{
		EventManager.GetInstance ().OnGenerateDrops -= OnGenerateDrops;
		EventManager.GetInstance ().OnGenerateDroplet -= OnGenerateDroplet;
		EventManager.GetInstance ().OnGeneratePowerUp -= OnGeneratePowerUp;
		EventManager.GetInstance ().OnObjectsCreated -= OnObjectsCreated;
		EventManager.GetInstance ().OnPlayerTransformChange -= OnPlayerTransformChange;
	}

	private void OnObjectsCreated()
	{
		GameData.GetInstance ().RollerBladesDuration = 6 + PlayerData.GetInstance().RollerBladesUpgrade.CurrentLevel * 3;
		GameData.GetInstance ().ShieldDuration = 6 + PlayerData.GetInstance().ShieldUpgrade.CurrentLevel * 3;
		GameData.GetInstance ().MagnetDuration = 6 + PlayerData.GetInstance().MagnetUpgrade.CurrentLevel * 3;
		GameData.GetInstance ().InvisibilityDuration = 6 + PlayerData.GetInstance().InvisibilityUpgrade.CurrentLevel * 3;
		// Get GameObjectsManager from singleton GameData class
		gameObjsManager = GameData.GetInstance().GameObjsManager;

		// Get a list of coins from GameObjectsManager
		this.coins = gameObjsManager.Coins;

		// Get a list of droplets from GameObjectsManager
		this.droplets = gameObjsManager.Droplets;

		// Get a list of power ups from GameObjectsManager
		this.powerUps = gameObjsManager.PowerUps;

		// Shuffle the list of power ups
		CommonData.GetInstance().ShuffleGameObjects(powerUps);

		// Generate x-positions for generating drops
		GenerateXPositions();

		// Shuffle x-positions for random placement of drops
		CommonData.GetInstance().ShuffleFloats(xPositions);

		// Manage procedural objects
		StartCoroutine(ManageProceduralObjects());
	}

	private void OnPlayerTransformChange()
	{
		playerTransform = GameData.GetInstance ().MainAgent.PlayerTransform;
	}

	private void OnGenerateDrops(Vector2 _position, BaseProceduralObject _parent)
	{
		// Shuffle x-positions for random placement of drops
		CommonData.GetInstance().ShuffleFloats(xPositions);

		// Reset the current position to 0
		xPositionCurrentID = 0;

		// Generate coins
		GenerateCoins(_position, _parent);

		// Generate droplets
		GenerateDroplets(_position, _parent);

		// Generate power ups
		GeneratePowerUps(_position, _parent);
	}

	private void GenerateCoins(Vector2 _position, BaseProceduralObject _parent)
	{
		// Declare a coinsCount variable and initialize it with a random integer b/w 1 and 2
		int coinsCount = Random.Range(1, 3);

		// Generate coins
		for (int i = 0; i < coinsCount; ++i)
		{
			for (int j = 0; j < coins.Count; ++j) 
			{
				if (!coins[j].activeSelf)
				{
					// Activate the coin
					coins[j].SetActive(true);

					// Generate x and y positions
					float xPos = _position.x + xPositions[xPositionCurrentID];
					++xPositionCurrentID;
					float yPos = _position.y + YOffset();

					// Get baseProceduralObject component and initialize it
					BaseProceduralObject dropProceduralObject = coins[j].GetComponent<BaseProceduralObject>();
					dropProceduralObject.Initialize();
					dropProceduralObject.ConnectingObjects.Add(_parent);

					// Set the position of drop
					coins[j].transform.position = new Vector2(xPos, yPos);

					break;
				}
			}
		}
	}

	private void GenerateDroplets(Vector2 _position, BaseProceduralObject _parent)
	{
		if (!canGenerateDroplet)
			return;

		// Declare a dropletsCount variable and initialize it with 1
		int dropletsCount = 1;

		// Generate droplets
		for (int i = 0; i < dropletsCount; ++i)
		{
			for (int j = 0; j < droplets.Count; ++j) 
			{
				if (!droplets[j].activeSelf)
				{
					// Activate the droplet
					droplets[j].SetActive(true);

					// Generate x and y positions
					float xPos = _position.x + xPositions[xPositionCurrentID];
					++xPositionCurrentID;
					float yPos = _position.y + YOffset();

					// Get baseProceduralObject component and initialize it
					BaseProceduralObject dropProceduralObject = droplets[j].GetComponent<BaseProceduralObject>();
					dropProceduralObject.Initialize();
					dropProceduralObject.ConnectingObjects.Add(_parent);

					// Set the position of drop
					droplets[j].transform.position = new Vector2(xPos, yPos);

					break;
				}
			}
		}

		canGenerateDroplet = false;
	}

	private void GeneratePowerUps(Vector2 _position, BaseProceduralObject _parent)
	{
		if (!canGeneratePowerUp)
			return;
		
		int powerUpsCount = 1;

		if (lastPowerups.Count >= 3)
		{
			lastPowerups = new List<string>();
			CommonData.GetInstance().ShuffleGameObjects(powerUps);
		}

		float levelHeight = GameData.GetInstance ().LevelBaseHeight;
		for (int i = 0; i < powerUpsCount; ++i)
		{
			for (int j = 0; j < powerUps.Count; ++j) 
			{
				PowerUp powerUp = powerUps[j].GetComponent<PowerUp> ();

				if (powerUp.ObjectType == "Rocket" || powerUp.ObjectType == "JetPack")
				{
					if (levelHeight <= 0)
						continue;

					// Last power up cannot be same
					if (lastSpacePowerUp == powerUp.ObjectType)
						continue;
				}
				else if (powerUp.ObjectType == "RollerBlades")
				{
					if (levelHeight >= 0)
						continue;
				}
				else
				{
					if (levelHeight > 0)
						continue;
					
					if (lastPowerups.Contains (powerUp.ObjectType))
						continue;
				}

				if (!powerUps[j].activeSelf)
				{
					// Activate the power up
					powerUps[j].SetActive(true);

					// Generate x and y positions
					float xPos = _position.x + xPositions[xPositionCurrentID];
					++xPositionCurrentID;
					float yPos = _position.y + YOffset();

					// Initialize the power up
					powerUp.Initialize();
					powerUp.ConnectingObjects.Add(_parent);

					float delay = powerUp.Delay ();

					if (powerUp.ObjectType == "Rocket" || powerUp.ObjectType == "JetPack")
					{
						xPos = _position.x - 7;
						yPos = _position.y - 2;
						lastSpacePowerUp = powerUp.ObjectType;
						EventManager.GetInstance ().DispatchOnSpacePowerUpGenerated ();
					}
					else if (powerUp.ObjectType != "RollerBlades")
					{
						lastPowerups.Add (powerUp.ObjectType);
					}

					// Set the position of power up
					powerUps[j].transform.position = new Vector2(xPos, yPos);

					break;
				}
			}
		}

		canGeneratePowerUp = false;
	}

	private IEnumerator DispatchPowerUpGenerationAfterDelay(float _delay)
	{
		yield return new WaitForSeconds (_delay + 15);
		EventManager.GetInstance ().DispatchOnPowerUpGenerated ();
	}
		
	private void OnGenerateDroplet()
	{
		canGenerateDroplet = true;
	}

	private void OnGeneratePowerUp()
	{
		canGeneratePowerUp = true;
	}

	private void GenerateXPositions()
	{
		xPositions = new List<float>();

		float xPos = -7.0f;

		for (int i = 0; i < 6; ++i)
		{
			xPositions.Add(xPos);
			xPos = xPos + 2.0f;
		}
	}

	private float YOffset()
	{
		float yOffset = Random.Range(4, -2);
		return yOffset;
	}

	private IEnumerator ManageProceduralObjects()
	{
		while (!isGameOver)
		{
			yield return null;

			// Deactivate procedural objects which are away from player
			DeactivateProceduralObjects (coins);
			DeactivateProceduralObjects (droplets);
			DeactivatePowerups (powerUps);
		}
	}

	private void DeactivatePowerups(List<GameObject> _powerUps)
	{
		for (int i = 0; i < _powerUps.Count; ++i)
		{
			if (_powerUps[i].activeSelf)
			{
				float playerXPos = playerTransform.position.x;
				float objectXPos = _powerUps[i].transform.position.x;

				if (objectXPos < playerXPos - 40)
				{
					_powerUps[i].SetActive(false);
					EventManager.GetInstance ().DispatchOnPowerUpGenerated ();
				}
			}
		}
	}
}
