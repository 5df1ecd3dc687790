/*
 * GameScene's shared instance: the scene's managers and player, the level's values and the run's
 * counters. It also runs the run: after the intro it starts the level, then each frame moves the
 * player right at the level speed until game over, and unlocks the missions the run has met.
 * Awake registers it, so GetInstance works in every other script's Awake and Start when it comes
 * first in the scene.
 */
using System.Collections;
using UnityEngine;
using Util;

/// <summary>
/// GameData is a component, so it lives only as long as its scene.
/// </summary>
public class GameData : MonoBehaviour
{
	/// <summary>
	/// Awake sets this field, so the component that wakes last is the one returned.
	/// </summary>
	private static GameData instance;

	#region VARIABLES

	[SerializeField] private SoundManager soundManager;
	[SerializeField] private VFXManager vfxManager;
	[SerializeField] private GameObjectsManager gameObjsManager;
	[SerializeField] private MainAgent mainAgent;
	[SerializeField] private CameraControl cameraControl;
	[SerializeField] private Ghost ghost;
	[SerializeField] private AdsManager adsMngr;
	[SerializeField] private GoogleAnalyticsV4 googleAnalytics;

	/// <summary>
	/// The intro delay is in seconds; StartLevel waits this long before the level moves.
	/// </summary>
	[SerializeField] private float introDuration = 1f;
	/// <summary>
	/// Speed is in units per second: at 15 and a 1/60 s frame, the runner moves 0.25 units each
	/// frame.
	/// </summary>
	[SerializeField] private float desiredLevelSpeed = 15f;
	[SerializeField] private float jetPackDuration = 15f;
	[SerializeField] private float rocketDuration = 15f;
	[SerializeField] private float cameraBaseHeight = 3f;
	[SerializeField] private float cameraHeight = 3f;
	[SerializeField] private float spaceLevelBGHeight = 100f;
	[SerializeField] private float waterLevelBGHeight = -100f;
	[SerializeField] private float spaceLevelParallaxHeight = 100f;
	[SerializeField] private float waterLevelParallaxHeight = -100f;
	[SerializeField] private float movingObstacleStartOffsetX = 60f;

	/// <summary>
	/// Level speed stays 0 until the intro ends, so Update moves nothing before then; its public
	/// setter lets other scripts change it.
	/// </summary>
	private float levelSpeed;
	private float rollerBladesDuration;
	private float shieldDuration;
	private float magnetDuration;
	private float invisibilityDuration;
	private float levelBaseHeight;
	private BaseProceduralObject nearestElevator;
	private Texture2D screenShotImage;
	/// <summary>
	/// This flag is set by the game-over event and cleared by the revive event.
	/// </summary>
	private bool isGameOver;

	#endregion

	#region PROPERTIES

	public static GameData GetInstance()
	{
		return instance;
	}

	public SoundManager SoundManager { get { return soundManager; } }
	public VFXManager VfxManager { get { return vfxManager; } }
	public GameObjectsManager GameObjsManager { get { return gameObjsManager; } }
	public MainAgent MainAgent { get { return mainAgent; } }
	public CameraControl CameraControl { get { return cameraControl; } }
	public Ghost Ghost { get { return ghost; } }
	public AdsManager AdsMngr { get { return adsMngr; } }
	public GoogleAnalyticsV4 GoogleAnalytics { get { return googleAnalytics; } }

	public float DesiredLevelSpeed { get { return desiredLevelSpeed; } }
	public float LevelSpeed { get { return levelSpeed; } set { levelSpeed = value; } }
	public float JetPackDuration { get { return jetPackDuration; } }
	public float RocketDuration { get { return rocketDuration; } }
	public float RollerBladesDuration { get { return rollerBladesDuration; } set { rollerBladesDuration = value; } }
	public float ShieldDuration { get { return shieldDuration; } set { shieldDuration = value; } }
	public float MagnetDuration { get { return magnetDuration; } set { magnetDuration = value; } }
	public float InvisibilityDuration { get { return invisibilityDuration; } set { invisibilityDuration = value; } }
	public float CameraBaseHeight { get { return cameraBaseHeight; } }
	public float CameraHeight { get { return cameraHeight; } set { cameraHeight = value; } }
	public float LevelBaseHeight { get { return levelBaseHeight; } set { levelBaseHeight = value; } }
	public float SpaceLevelBGHeight { get { return spaceLevelBGHeight; } }
	public float WaterLevelBGHeight { get { return waterLevelBGHeight; } }
	public float SpaceLevelParallaxHeight { get { return spaceLevelParallaxHeight; } }
	public float WaterLevelParallaxHeight { get { return waterLevelParallaxHeight; } }
	public float MovingObstacleStartOffsetX { get { return movingObstacleStartOffsetX; } }
	public BaseProceduralObject NearestElevator { get { return nearestElevator; } set { nearestElevator = value; } }
	public Texture2D ScreenShotImage { get { return screenShotImage; } set { screenShotImage = value; } }

	/// <summary>
	/// The run's counters are the values that MissionProgress compares with each mission's target.
	/// </summary>
	public float DistanceTravelled { get; set; }
	public int CoinsCollected { get; set; }
	public int DropletsCollected { get; set; }
	public int LivesCollected { get; set; }
	public int ForkLiftsCollidedWith { get; set; }
	public int MissilesCollidedWith { get; set; }
	public int PowerUpsUsed { get; set; }
	public int RollerBladesUsed { get; set; }
	public int ShieldsUsed { get; set; }
	public int InvisibiltiesUsed { get; set; }
	public int MagnetsUsed { get; set; }

	#endregion

	#region MONO_BEHAVIOUR_METHODS

	private void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		// Each += here is paired with a -= in OnDisable, so the long-lived EventManager drops this
		// component whenever it is disabled.
		EventManager.GetInstance().OnGameOver += OnGameOver;
		EventManager.GetInstance().OnRevive += OnRevive;
	}

	private void OnDisable()
	{
		EventManager.GetInstance().OnGameOver -= OnGameOver;
		EventManager.GetInstance().OnRevive -= OnRevive;
	}

	private void Start()
	{
		// Start launches the coroutine that ends the intro after introDuration.
		StartCoroutine(StartLevel());
	}

	private void Update()
	{
		// Missions are checked before the game-over return, so they are checked on every frame,
		// during game over as well.
		CheckMissions();

		if (isGameOver)
			return;

		// The step scales with the frame time, so distance per second does not depend on the frame
		// rate.
		float step = levelSpeed * Time.deltaTime;
		mainAgent.transform.position += new Vector3(step, 0f, 0f);
		// Distance grows by the same step as the runner's x, starting from the first frame after
		// the intro.
		DistanceTravelled += step;
	}

	#endregion

	#region CUSTOM_METHODS

	private void OnGameOver()
	{
		isGameOver = true;
	}

	private void OnRevive()
	{
		isGameOver = false;
	}

	/// <summary>
	/// The runner slides in while Agent.CanMoveOnStart holds and the camera starts following; then
	/// the runner's body takes over and the level moves.
	/// </summary>
	private IEnumerator StartLevel()
	{
		// WaitForSeconds counts scaled time, so a paused time scale stretches the intro.
		yield return new WaitForSeconds(introDuration);
		Agent agent = mainAgent.Agent.GetComponent<Agent>();
		// The intro slide is switched off, and the body is set to non-kinematic so that physics
		// takes it over.
		agent.CanMoveOnStart = false;
		agent.ToggleRigidbodyKinematic(false);
		// Setting the speed last makes Update start moving the runner from the next frame on.
		levelSpeed = desiredLevelSpeed;
	}

	private void CheckMissions()
	{
		PlayerData playerData = PlayerData.GetInstance();
		for (int i = 0; i < playerData.Missions.Count; i++)
		{
			Mission mission = playerData.Missions[i];
			// A mission is skipped when it is already unlocked or its progress is below target;
			// with a distance target of 1000, progress of 999.9 is skipped and 1000 unlocks it.
			if (mission.IsUnlocked || MissionProgress(mission.MissionType) < mission.Target)
				continue;

			// Marking the mission unlocked stops later frames from adding it again.
			mission.IsUnlocked = true;
			playerData.RecentlyUnlockedMissions.Add(mission);
			// Progress is saved once for each mission newly unlocked on this frame.
			SaveData.SaveProgress();
		}
	}

	private float MissionProgress(Mission.MissionTypes _missionType)
	{
		// The int counters widen to float to match DistanceTravelled.
		switch (_missionType)
		{
			case Mission.MissionTypes.DISTANCE: return DistanceTravelled;
			case Mission.MissionTypes.FORKLIFTS: return ForkLiftsCollidedWith;
			case Mission.MissionTypes.MISSILES: return MissilesCollidedWith;
			case Mission.MissionTypes.POWERUPS: return PowerUpsUsed;
			case Mission.MissionTypes.ROLLERBLADES: return RollerBladesUsed;
			case Mission.MissionTypes.SHIELDS: return ShieldsUsed;
			case Mission.MissionTypes.INVISIBILITIES: return InvisibiltiesUsed;
			// Every type without its own case, MAGNETS included, reads MagnetsUsed.
			default: return MagnetsUsed;
		}
	}

	#endregion
}
