/*
 * Places platforms and elevators one after another ahead of the player. Once the pools arrive
 * through OnObjectsCreated, a per-frame coroutine first chooses a pool: elevators when enough
 * distance has passed and elevators are allowed, otherwise platforms. It then reactivates one free
 * piece at the end point of the last piece, offsets it by the current pattern's x gap and a random
 * height step, links it to its neighbour and lets the previous platform add obstacles and drops.
 * Power-up and space-level events toggle the elevator gate, and a space level's end restarts the
 * chain further ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldGenerator : BaseProceduralObjects {
    private GameObjectsManager gameObjsManager;
    private List<GameObject> platforms;
    private List<GameObject> elevators;
    private List<GameObject> proceduralObjects;
    /// <summary>
    /// Cleared while a power-up is pending or a space power-up is generated, and set again once a
    /// power-up is placed or a space level ends; AddElevator returns false while it is off.
    /// </summary>
    private bool canGenerateElevator = true;
    private bool canGeneratePlatform = true;
    private int levelPattern;
    [SerializeField]
    private List<float> xVariations;
    [SerializeField]
    private List<float> yVariations;
    /// <summary>
    /// A shuffled bag of 100 pattern indices, read in order through generalPatternCount and
    /// reshuffled once it is used up.
    /// </summary>
    private List<int> generalPattern;
    private int generalPatternCount;
    /// <summary>
    /// The distance at which the last elevator was chosen, and how much further the player must
    /// travel before the next one.
    /// </summary>
    private float lastElevatorDistance;
    private float nextElevatorDistance;

    void Start() {
        GeneralPattern();
        CommonData.GetInstance().ShuffleIntegers(generalPattern);
        // The first elevator comes after 150 to 199 units of travel, because the integer Range
        // excludes its upper bound.
        nextElevatorDistance = UnityEngine.Random.Range(150, 200);
    }

    void OnEnable() {
        EventManager.GetInstance().OnObjectsCreated += OnObjectsCreated;
        EventManager.GetInstance().OnGeneratePowerUp += OnGeneratePowerUp;
        EventManager.GetInstance().OnPowerUpGenerated += OnPowerUpGenerated;
        EventManager.GetInstance().OnSpacePowerUpGenerated += OnSpacePowerUpGenerated;
        EventManager.GetInstance().OnSpaceLevelEnd += OnSpaceLevelEnd;
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnPlayerTransformChange += OnPlayerTransformChange;
    }

    void OnDisable() {
        EventManager.GetInstance().OnObjectsCreated -= OnObjectsCreated;
        EventManager.GetInstance().OnGeneratePowerUp -= OnGeneratePowerUp;
        EventManager.GetInstance().OnPowerUpGenerated -= OnPowerUpGenerated;
        EventManager.GetInstance().OnSpacePowerUpGenerated -= OnSpacePowerUpGenerated;
        EventManager.GetInstance().OnSpaceLevelEnd -= OnSpaceLevelEnd;
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnPlayerTransformChange -= OnPlayerTransformChange;
    }

    void OnGameOver() {

    }

    void OnGeneratePowerUp() {
        canGenerateElevator = false;
    }

    void OnPowerUpGenerated() {
        canGenerateElevator = true;
    }

    void OnSpacePowerUpGenerated() {
        canGenerateElevator = false;
    }

    void OnSpaceLevelEnd(Vector2 _position) {
        // A zero threshold makes the next frame choose an elevator as soon as any distance has
        // passed since the last one.
        nextElevatorDistance = 0;
        // The new start point takes its height from lastObject, so it must be read before
        // lastObject is cleared; a null lastObject is what makes the next piece start at this
        // point.
        proceduralObjectStart.position = new Vector2(playerTransform.position.x + 120f, lastObject.EndPoint.position.y);
        lastObject = null;
        canGenerateElevator = true;
        canGeneratePlatform = true;
    }

    void OnObjectsCreated() {
        gameObjsManager = GameData.GetInstance().GameObjsManager;
        platforms = gameObjsManager.Platforms;
        elevators = gameObjsManager.Elevators;
        // Platforms are the default pool until NextPiece switches it.
        proceduralObjects = platforms;
        StartCoroutine(GenerateProceduralObjects());
    }

    void OnPlayerTransformChange() {
        playerTransform = GameData.GetInstance().MainAgent.PlayerTransform;
    }

    IEnumerator GenerateProceduralObjects() {
        while (!isGameOver) {
            yield return null;
            // The order each frame is: choose the pool, place at most one piece, then hand both
            // pools to the base class's DeactivateProceduralObjects.
            NextPiece();
            ProceduralObjectsPlacement();
            DeactivateProceduralObjects(platforms);
            DeactivateProceduralObjects(elevators);
        }
    }

    void ProceduralObjectsPlacement() {
        // Spawning pauses while more than five pieces of the current pool are active.
        if (ActiveProceduralObjectCount(proceduralObjects) > 5) {
            return;
        }
        if (!canGeneratePlatform) {
            return;
        }
        float levelBaseHeight = GameData.GetInstance().LevelBaseHeight;
        for (int i = 0; i < proceduralObjects.Count; i++) {
            BaseProceduralObject objToSpawn = proceduralObjects[i].GetComponent<BaseProceduralObject>();
            // Space platforms are used only when the base height is above zero, and ground
            // platforms only at or below zero; any other type, such as an elevator, is always
            // eligible.
            if (objToSpawn.ObjectType == "SpacePlatform") {
                if (levelBaseHeight <= 0) {
                    continue;
                }
            }
            else if (objToSpawn.ObjectType == "Platform") {
                if (levelBaseHeight > 0) {
                    continue;
                }
            }
            // The first inactive eligible piece is reused, and the loop breaks after it, so at
            // most one piece is placed per frame.
            if (!proceduralObjects[i].activeSelf) {
                // This must run before XPattern, which reads the levelPattern it sets.
                PlatformPatterns();
                //Start Position
                if (lastObject == null) {
                    proceduralObjects[i].transform.position = proceduralObjectStart.position;
                }
                else {
                    proceduralObjects[i].transform.position = lastObject.EndPoint.transform.position;
                }
                //X Position
                float xAmount = XPattern();
                float finalXPos = proceduralObjects[i].transform.position.x + xAmount;
                //Y Position
                float yPos = YPattern(xAmount, levelBaseHeight);
                float finalYPos = proceduralObjects[i].transform.position.y + yPos;
                // The height is clamped to within 3 units of the base height. For example, with
                // base 0, a previous end at y 2 and a step of 2, the value 4 becomes 3.
                finalYPos = FinalYPosition(finalYPos);
                Vector2 finalPosition = new Vector2(finalXPos, finalYPos);
                proceduralObjects[i].transform.position = finalPosition;
                proceduralObjects[i].SetActive(true);
                //Connecting Platform
                //This will call everytime it is spawned
                //Because it is reusable
                objToSpawn.Initialize();
                //Connect objects
                if (lastObject != null) {
                    // Links go both ways, so each piece knows its neighbour.
                    objToSpawn.ConnectingObjects.Add(lastObject);
                    lastObject.ConnectingObjects.Add(objToSpawn);
                    //add obstacles & powerups
                    if (lastObject.ObjectType == "Platform" || lastObject.ObjectType == "SpacePlatform") {
                        Platform prevPlatform = (Platform)lastObject;
                        // levelPattern has already been set for the new piece, so the previous
                        // platform gets obstacles only when the new gap uses pattern 0; drops are
                        // added in every case.
                        if (levelPattern == 0) {
                            prevPlatform.GenerateObstacles();
                        }
                        prevPlatform.GenerateDrops();
                    }
                }
                //Elevator
                if (objToSpawn.ObjectType == "Elevator") {
                    GameData.GetInstance().NearestElevator = objToSpawn;
                }
                //Last Object
                lastObject = objToSpawn;
                break;
            }
        }
    }

    void PlatformPatterns() {
        levelPattern = LevelPattern();
    }

    /// <summary>
    /// Returns 0 for elevators, for the piece after an elevator, in the first 15 units of travel
    /// and whenever the base height is not zero; otherwise it draws the next entry from the
    /// shuffled bag.
    /// </summary>
    int LevelPattern() {
        //Return early for elevator
        if (proceduralObjects == elevators) {
            return 0;
        }
        if (lastObject != null && lastObject.ObjectType == "Elevator") {
            return 0;
        }
        int pattern = 0;
        float distTravelled = GameData.GetInstance().DistanceTravelled;
        float levelHeight = GameData.GetInstance().LevelBaseHeight;
        if (distTravelled < 15 || levelHeight < 0 || levelHeight > 0) {
            pattern = 0;
        }
        else {
            // When the bag is exhausted, it is reshuffled and restarted, so every 100 draws
            // contain exactly 60 zeros, 25 ones and 15 twos.
            if (generalPatternCount > generalPattern.Count - 1) {
                CommonData.GetInstance().ShuffleIntegers(generalPattern);
                generalPatternCount = 0;
            }
            pattern = generalPattern[generalPatternCount];
            generalPatternCount++;
        }
        return pattern;
    }

    void NextPiece() {
        float distTravelled = GameData.GetInstance().DistanceTravelled;
        if (AddElevator(distTravelled)) {
            proceduralObjects = elevators;
        }
        else {
            proceduralObjects = platforms;
        }
    }

    bool AddElevator(float _distanceTravelled) {
        if (!canGenerateElevator) {
            return false;
        }
        // For example, if the last elevator was at 100 and the threshold is 170, an elevator is
        // chosen at distance 271, and the next one comes 450 to 499 units after that.
        float distSpawned = _distanceTravelled - lastElevatorDistance;
        if (distSpawned > nextElevatorDistance) {
            lastElevatorDistance = _distanceTravelled;
            nextElevatorDistance = UnityEngine.Random.Range(450, 500);
            return true;
        }
        return false;
    }

    void GeneralPattern() {
        generalPattern = new List<int>();
        // Fills the bag with 60 entries of pattern 0, 25 of pattern 1 and 15 of pattern 2.
        for (int i = 0; i < 100; i++) {
            if (i < 60) {
                generalPattern.Add(0);
            }
            else if (i < 85) {
                generalPattern.Add(1);
            }
            else {
                generalPattern.Add(2);
            }
        }
    }

    float XPattern() {
        // levelPattern ranges from 0 to 2, so xVariations needs at least three entries.
        return xVariations[levelPattern];
    }

    float YPattern(float xAmount, float levelBaseHeight) {
        float yAmount = 0f;
        // Only a piece with a horizontal gap gets a random height step; with a zero x gap, the new
        // piece stays at the previous end height before clamping.
        if (xAmount != 0) {
            int yRand = UnityEngine.Random.Range(0, yVariations.Count);
            yAmount = yVariations[yRand];
        }
        return yAmount;
    }

    float FinalYPosition(float _yPos) {
        float _finalYPos = _yPos;
        if (_finalYPos < GameData.GetInstance().LevelBaseHeight - 3) {
            _finalYPos = GameData.GetInstance().LevelBaseHeight - 3;
        }
        if (_finalYPos > GameData.GetInstance().LevelBaseHeight + 3) {
            _finalYPos = GameData.GetInstance().LevelBaseHeight + 3;
        }
        return _finalYPos;
    }
}
