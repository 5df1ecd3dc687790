/*
 * An elevator level piece that, on Initialize, picks a destination height and moves its end point
 * and platform there. From base height 0 it goes to 100 (up) or -100 (down); from anywhere else it
 * goes back to 0. It then chains backdrop pieces along the shaft and announces that it has been
 * placed. When the player's Agent enters the trigger, Travel parks the agent in the car, stops the
 * level, moves the camera and the car, then restores control and switches the music and the ghost
 * region. Every frame it also moves an overlapping ghost by 100 units between regions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Elevator : BaseProceduralObject
{
	private Vector2 defaultLocalPosition = new Vector2();

	[SerializeField]
	private Animator animator = null;

	[SerializeField]
	private Transform center = null;

	[SerializeField]
	private Transform elevator = null;

	[SerializeField]
	private ElevatorExtented elevatorExtended = null;

	[SerializeField]
	private List<Transform> bgStarts = null;
	private Vector2 bgStartPos = new Vector2();

	[SerializeField]
	private List<GameObject> stations = null;

	[SerializeField]
	private List<GameObject> beginStations = null;

	[SerializeField]
	private Collider2D elevatorBoundsCollider = null;

	private Ghost ghost = null;

	private float speed = 50;
	private Vector2 destination = new Vector2();
	private Vector2 lastDestination = new Vector2();
	private List<GameObject> elevatorBGs = null;

	private bool isGameOver = false;

	private bool canOpenDoor = false;
	private bool hasPlayerTriggeredElevator = false;

	private Vector2 baseEndPointLocalPosition = new Vector2();

	private SoundManager soundManager = null;

	/// <summary>
	/// Starts at -1, then holds 0 (up) or 1 (down) after a trip from base, so the next trip from
	/// base goes the other way.
	/// </summary>
	int lastElevatorTravelFromBase = -1;

	public override void Initialize()
	{
		base.Initialize();
		SetDirection();
		canOpenDoor = false;
		hasPlayerTriggeredElevator = false;
	}

	void Awake()
	{
		// Captured once so OnDisable can put the car back at its starting spot, and SetDirection
		// can reset the end point each time.
		defaultLocalPosition = elevator.localPosition;
		baseEndPointLocalPosition = endPoint.localPosition;
	}

	void Start()
	{
		soundManager = GameData.GetInstance().SoundManager;
		ghost = GameData.GetInstance().Ghost;
	}

	void OnDisable()
	{
		EventManager.GetInstance().OnGameOver -= OnGameOver;
		EventManager.GetInstance().OnRevive -= OnRevive;
		elevator.localPosition = defaultLocalPosition;
	}

	void OnEnable()
	{
		// All stations start hidden; SetDirection turns on only those that match the chosen route.
		stations[0].SetActive(false);
		stations[1].SetActive(false);
		beginStations[0].SetActive(false);
		beginStations[1].SetActive(false);

		EventManager.GetInstance().OnGameOver += OnGameOver;
		EventManager.GetInstance().OnRevive += OnRevive;
	}

	void SetBackgrounds(float _direction)
	{
		elevatorBGs = GameData.GetInstance().GameObjsManager.ElevatorBGs;

		// _direction is -1 when the destination lies above this piece, so those backdrops are the
		// upward ones. With a positive destination (a trip to space), the third start point is
		// used at a fixed height.
		if (_direction == -1) {
			bgStartPos = bgStarts[1].position;
			if (destination.y > 0) {
				bgStartPos = bgStarts[2].position;

				bgStartPos = new Vector2(bgStartPos.x, -51.65f);

			}
		}else {
			bgStartPos = bgStarts[0].position;
		}

		// Always use this if we're returning to base
		if (lastDestination.y == 100) {
			bgStartPos = bgStarts[3].position;
		}

		// Detached first so each backdrop is placed in world space, then reattached so it travels
		// with this piece.
		for (int i = 0; i < elevatorBGs.Count; i++) {
			elevatorBGs[i].transform.SetParent(null);
		}


		for (int i = 0; i < elevatorBGs.Count; i++) {

			elevatorBGs[i].SetActive(true);

			if (_direction == -1) {
				elevatorBGs[i].transform.rotation = Quaternion.Euler(0, 0, 180);
			}else {
				elevatorBGs[i].transform.rotation = Quaternion.identity;
			}

			elevatorBGs[i].transform.position = bgStartPos;
	
			elevatorBGs[i].transform.SetParent(transform);

			// Each backdrop begins at the previous one's end point, chaining them along the shaft.
			bgStartPos = elevatorBGs[i].GetComponent<BaseProceduralObject>().EndPoint.position;
		}
	}

	void OnGameOver()
	{
		isGameOver = true;
	}

	void OnRevive()
	{
		isGameOver = false;
	}

	void SetDirection()
	{
		PlayAnimation("None");

		// Reset the endpoint position before placing the elevator
		endPoint.localPosition = baseEndPointLocalPosition;

		// A base height of 0 means the player is at base level, so this trip goes to space or
		// underwater.
		if (GameData.GetInstance().LevelBaseHeight == 0) {
			int direction = Random.Range(0, 2);

			// Example: the first trip is random, say 0 (up). The next trip from base is forced to
			// 1 (down), then 0 again, and so on.
			if (lastElevatorTravelFromBase == 0) { // Alternate with the direction travelled from base last time
				direction = 1;
			} else if (lastElevatorTravelFromBase == 1) {
				direction = 0;
			}

			if (direction == 0) {
				destination = new Vector2(0, 100);
				stations[0].SetActive(true);
				beginStations[1].SetActive(true);
			} else {
				destination = new Vector2(0, -100);
				stations[1].SetActive(true);
				beginStations[1].SetActive(true);
			}

			lastElevatorTravelFromBase = direction;
		} else {
			// From space or underwater the elevator always returns to height 0.
			destination = new Vector2(0, 0);
			stations[1].SetActive(true);

			if (lastDestination.y == 100) {
				beginStations[0].SetActive(true);
			}else {
				beginStations[1].SetActive(true);
			}
		}

		float locY = destination.y;
		float locX = endPoint.position.x;

		endPoint.position = new Vector2(locX, locY);

		// Stored right away so the next elevator placed sees the new level height.
		GameData.GetInstance().LevelBaseHeight = locY;

		if (locY > 0) {
			Vector2 destinationPoint = endPoint.position;
			EventManager.GetInstance().DispatchOnSpaceLevel(destinationPoint);
		}

		elevatorExtended.PositionPlatform(endPoint.position);

		// Example: a piece at y 0 heading to 100 gives Sign(-100) = -1, so the backdrops are
		// flipped; heading to -100 gives +1. Mathf.Sign(0) returns 1.
		float newDirection = Mathf.Sign(transform.position.y - locY);
		SetBackgrounds(newDirection);

		lastDestination = destination;

		EventManager.GetInstance().DispatchOnElevatorPlaced(this);
	}

	void Update()
	{
		CheckBoundsForGhost();
	}

	void CheckBoundsForGhost()
	{
		if (!ghost.gameObject.activeInHierarchy) {
			return;
		}

		Bounds ghostBounds = ghost.GetComponent<Collider2D>().bounds;

		float dir = 1;
		// dir is -1 when the piece sits above its destination, meaning the trip goes down.
		if (transform.position.y > destination.y) {
			dir = -1;
		}else {
			dir = 1;
		}

		if (elevatorBoundsCollider.bounds.Intersects(ghostBounds)) {

			// Example: with destination 100 the ghost jumps up 100 into space. With destination 0
			// coming from space (dir -1) it drops 100; coming from underwater it rises 100.
			if (destination.y > 0) {
				ghost.transform.position += new Vector3(0, 100, 0);
				ghost.OnGhostInSpace();
			}else {
				if (dir == -1) {
					ghost.transform.position -= new Vector3(0, 100, 0);
				}else {
					ghost.transform.position += new Vector3(0, 100, 0);
				}

				ghost.OnGhostNormal();
			}
		}
	}

	IEnumerator Travel(GameObject agentObject)
	{
		// Rocket and jetpack agents get a half-second delay before the ride begins.
		if (agentObject.GetComponent<AgentRocket>()) {
			yield return new WaitForSeconds(0.5f);
		}

		if (agentObject.GetComponent<AgentJetPack>()) {
			yield return new WaitForSeconds(0.5f);
		}

		Agent agent = GameData.GetInstance().MainAgent.Agent.GetComponent<Agent>();
		agent.StopInput();

		// There is no timeout: the ride does not start until the agent is within 2 units of the
		// center.
		while (Vector2.Distance(agent.transform.position, center.transform.position) > 2) { // Wait while the agent moves to center
			yield return null;
		}

		// Level speed 0 stops the scrolling. Parenting the agent to the car makes it ride along.
		GameData.GetInstance().LevelSpeed = 0;
		agent.transform.SetParent(elevator);

		// The car's own x is kept so that MoveTowards moves it only vertically.
		destination = new Vector2(elevator.position.x, destination.y);

		PlayAnimation("LiftCloseLeft");
		AudioClip clip = GameData.GetInstance().SoundManager.GetAudioClipByName("LiftBell");
		soundManager.PlaySound(clip, 0.2f);

		yield return new WaitForSeconds(1f);

		float cameraDestinationY = destination.y + GameData.GetInstance().CameraBaseHeight;

		// Underwater trips aim the camera 1.5 units higher than other trips.
		if (destination.y < 0) {
			cameraDestinationY = destination.y + GameData.GetInstance().CameraBaseHeight + 1.5f;
		}

		GameData.GetInstance().CameraControl.SetTarget(cameraDestinationY);

		AudioClip bgClip = GameData.GetInstance().SoundManager.GetBGMusicClipByName("Lift");
		soundManager.PlayBackgroundMusic(bgClip);

		// The exact comparison ends the loop because MoveTowards returns the target itself once
		// the target is within one step.
		while ((Vector2)elevator.position != destination) {
			elevator.position = Vector2.MoveTowards(elevator.position, destination, speed * Time.deltaTime);
			yield return null;
		}

		PlayAnimation("LiftOpenRight");
		soundManager.PlaySound(clip, 0.2f);

		yield return new WaitForSeconds(1f);

		// The agent goes back under MainAgent before the level speed is restored, so it stops
		// moving with the car.
		agent.transform.SetParent(GameData.GetInstance().MainAgent.transform);

		GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;

		agent.ResumeInput();

		// The sign of the destination picks the music and the ghost region: positive is Space,
		// negative is Underwater, zero is Normal.
		if (destination.y > 0) {
			bgClip = GameData.GetInstance().SoundManager.GetBGMusicClipByName("Space");
			soundManager.PlayBackgroundMusic(bgClip);
			EventManager.GetInstance().DispatchOnGhostRegion("Space");
		}else if (destination.y < 0) {
			bgClip = GameData.GetInstance().SoundManager.GetBGMusicClipByName("Underwater");
			soundManager.PlayBackgroundMusic(bgClip);
			EventManager.GetInstance().DispatchOnGhostRegion("Underwater");
		}else {
			bgClip = GameData.GetInstance().SoundManager.GetBGMusicClipByName("Normal");
			soundManager.PlayBackgroundMusic(bgClip);
			EventManager.GetInstance().DispatchOnGhostRegion("Normal");
		}
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player") {
			// The flag allows only one ride per Initialize, even if the player's colliders enter
			// the trigger again.
			if (_collider.gameObject.GetComponent<Agent>() && !hasPlayerTriggeredElevator) {
				StartCoroutine(Travel(_collider.gameObject));
				hasPlayerTriggeredElevator = true;
			}
		}

		// Any collider, not only the player's, opens the door, and only once per Initialize.
		if (!canOpenDoor) {
			PlayAnimation("LiftOpenLeft");
			canOpenDoor = true;
		}
	}

	void PlayAnimation(string _animName)
	{
		animator.Play(_animName);
	}
}
