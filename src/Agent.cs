/*
 * Drives the on-foot runner from touch input, physics and collisions through a small state machine
 * (IDLE, RUN, JUMP, DOUBLEJUMP, LAND, DEAD). Each frame Update walks fixed steps in a set order:
 * an intro slide, drop check, idle, run, land, tap capture, jump, then animation. Obstacle and
 * missile hits knock the body back and dispatch game over through EventManager. The OnGameOver
 * subscription then sets isGameOver, so later frames only run Dead. OnRevive undoes the crash
 * physics and returns to IDLE. Pickups update GameData or PlayerData counters and raise power-up
 * events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class Agent : BaseAgent
{
    private Animator animator;
    private float lastAnimatorSpeed;
    [SerializeField]
    private PlayerStates playerState;
    private PlayerStates lastPlayerState;
    private Rigidbody2D rigidBody2D;
    private bool isJumpButtonPressed;
    /// <summary>
    /// Stays false until ResumeInput is called, so taps are ignored before the level hands over
    /// control.
    /// </summary>
    private bool canJump;
    private bool isGameOver;
    /// <summary>
    /// While true, InitialMovementOnStart holds the runner's x at -2 every frame.
    /// </summary>
    private bool canMoveOnStart = true;
    [SerializeField]
    private Transform cameraTarget;
    private Coroutine gravityRoutine;
    public Transform CameraTarget
    {
        get { return cameraTarget; }
    }
    public bool CanMoveOnStart
    {
        get { return canMoveOnStart; }
        set { canMoveOnStart = value; }
    }
    public BaseProceduralObject CurrentPlayerPlatform
    {
        get { return currentPlayerPlatform; }
    }


    void OnEnable()
    {
        // AgentAnimations also runs at the end of every Update, so this subscription only adds
        // extra refreshes when the event fires.
        EventManager.GetInstance().OnStateChange += AgentAnimations;
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;
    }

    void OnDisable()
    {
        EventManager.GetInstance().OnStateChange -= AgentAnimations;
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }

    void OnRevive()
    {        
        GetComponent<Collider2D>().isTrigger = false;
        rigidBody2D.freezeRotation = true;
        transform.position = SafePosition();
        transform.rotation = Quaternion.identity;
        rigidBody2D.velocity = Vector2.zero;
        rigidBody2D.angularVelocity = 0;
        DestroyNearbyObstacles();
        isJumpButtonPressed = false;
        isGameOver = false;
        // IDLE rather than RUN; the Run step switches back to RUN once LevelSpeed is non-zero and
        // vertical velocity is exactly zero.
        playerState = PlayerStates.IDLE;
    }

    void OnGameOver()
    {
        isGameOver = true;
    }

    public void DefaultState()
    {
        rigidBody2D.gravityScale = 3;
        playerState = PlayerStates.RUN;
    }

    void Start()
    {
        playerState = PlayerStates.IDLE;
        animator = GetComponentInChildren<Animator>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        soundManager = GameData.GetInstance().SoundManager;
        vfxManager = GameData.GetInstance().VfxManager;
        // Kinematic at start, so gravity and forces don't move the body until
        // ToggleRigidbodyKinematic(false) is called.
        ToggleRigidbodyKinematic(true);
    }

    void Update()
    {
        if (isGameOver)
        {
            // Dead guards on the DEAD state, so calling it every frame starts the death animation
            // and collider coroutine only once.
            Dead();           
            return;
        }

        // The order matters: Idle can override a state set earlier in the frame, and Jump consumes
        // the tap that JumpButton captured in the same frame.
        InitialMovementOnStart();
        GameOverOnDrop();
        Idle();
        Run();
        Land();
        JumpButton();
        Jump();
        AgentAnimations();
    }

    void InitialMovementOnStart()
    {
        if (!canMoveOnStart)
            return;

        // y is kept as-is, so only x is pulled in. At 10 units per second, a start at x = -6
        // reaches -2 in about 0.4 s.
        Vector3 movePosition = new Vector3(-2f, transform.position.y);
        transform.position = Vector2.MoveTowards(transform.position, movePosition, 10f * Time.deltaTime);
    }

    void JumpMovement()
    {
        // Zeroing velocity first makes every jump the same height, whether the body was falling or
        // still rising.
        rigidBody2D.velocity = Vector2.zero;
        Vector2 jumpVector = new Vector2(0f, 560f);
        rigidBody2D.AddForce(jumpVector, ForceMode2D.Impulse);
        // Without stopping the older routine, it could restore gravity part-way through a double
        // jump's weightless window.
        if (gravityRoutine != null)
            StopCoroutine(gravityRoutine);
        gravityRoutine = StartCoroutine(Gravity());
    }

    IEnumerator Gravity()
    {
        // For 0.2 s the impulse carries the body up at constant speed. After that, gravity scale 3
        // brings it down.
        rigidBody2D.gravityScale = 0;
        yield return new WaitForSeconds(.2f);
        rigidBody2D.gravityScale = 3;
    }

    void Jump()
    {
        if (!isJumpButtonPressed)
            return;

        if (!canJump)
        {
            // Clearing the latch keeps a tap made during lockout from firing once input resumes.
            isJumpButtonPressed = false;
            return;
        }

        // A jump is allowed from RUN, and from JUMP as a double jump. DOUBLEJUMP, LAND and IDLE
        // fall through to the else branch, so at most two jumps chain before the next landing.
        if (playerState == PlayerStates.JUMP)
        {
            JumpMovement();
            PlayAnimation("DoubleJump");
            playerState = PlayerStates.DOUBLEJUMP;
        }
        else if (playerState == PlayerStates.RUN)
        {
            JumpMovement();
            PlayAnimation("Jump");
            playerState = PlayerStates.JUMP;
        }
        else
        {
            isJumpButtonPressed = false;
            return;
        }
        isJumpButtonPressed = false;
    }

    void Run()
    {
        if (GameData.GetInstance().LevelSpeed == 0)
            return;

        if (playerState != PlayerStates.RUN)
        {
            // Exact zero vertical velocity is the ground test. It also fires for an instant at the
            // top of an arc, which can return the state to RUN mid-air.
            if (rigidBody2D.velocity.y == 0)
            {
                StopCoroutine(LandAndRun());
                StartCoroutine(LandAndRun());
            }
        }
    }

    void Land()
    {
        if (playerState == PlayerStates.RUN)
        {
            // A downward velocity while in RUN means the runner left a platform edge without
            // jumping, so the state becomes LAND. From LAND no jump is accepted until Run resets
            // it.
            if (rigidBody2D.velocity.y < 0)
            {
                PlayAnimation("Fall");
                playerState = PlayerStates.LAND;
            }
        }
    }

    IEnumerator LandAndRun()
    {
        PlayAnimation("Run");
        playerState = PlayerStates.RUN;
        yield return null;
    }

    void AgentAnimations()
    {
        switch (playerState)
        {
            case PlayerStates.IDLE:
            PlayAnimation("Idle");
            break;

            case PlayerStates.RUN:
            // Nothing is played here; the Run clip is started once by LandAndRun when the state
            // changes.
            break;

            case PlayerStates.JUMP:
            PlayAnimation("Jump");
            break;

            case PlayerStates.DOUBLEJUMP:
            PlayAnimation("DoubleJump");
            break;

            case PlayerStates.DEAD:

            PlayAnimation("Death");
            break;

            case PlayerStates.LAND:

            PlayAnimation("Fall");
            break;

            default:
            break;
        }

    }

    void DetectStateChange()
    {
        if (playerState != lastPlayerState)
        {
            lastPlayerState = playerState;
        }
    }

    void Idle()
    {
        // A level speed of zero forces IDLE every frame, overriding any state set earlier.
        if (GameData.GetInstance().LevelSpeed == 0)
        {
            PlayAnimation("Idle");
            playerState = PlayerStates.IDLE;
        }
    }

    public void StopInput()
    {
        canJump = false;
    }

    public void ResumeInput()
    {
        canJump = true;
    }

    void Dead()
    {
        if (playerState != PlayerStates.DEAD)
        {
            PlayAnimation("Death");
            // The delay lets the knock-back play against colliders for a quarter second before the
            // body turns into a trigger and falls through.
            StartCoroutine(ColliderToTrigger());
            playerState = PlayerStates.DEAD;
        }
    }

    IEnumerator ColliderToTrigger()
    {
        yield return new WaitForSeconds(.25f);
        GetComponent<Collider2D>().isTrigger = true;
    }

    void JumpButton()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch, and only the frame it begins, counts. A held finger doesn't
            // repeat jumps.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!IsPointerOverGameObject())
                {
                    isJumpButtonPressed = true;
                }
            }
        }
    }

    bool IsPointerOverGameObject()
    {
        // Touches that land on UI elements are excluded, so pressing on-screen buttons doesn't
        // also make the runner jump.
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            return true;
        }
        return false;
    }

    void PlayAnimation(string _animName)
    {
        animator.Play(_animName);
    }

    public void PlayPowerUpAnimation(string _animName, float _layerWeight)
    {
        // Layer 1 carries the power-up overlay; its weight sets how strongly that overlay blends
        // over the base animation on layer 0.
        animator.Play(_animName, 1);
        animator.SetLayerWeight(1, _layerWeight);
    }

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if (_collision.collider.tag == "Floor")
        {
            // Only Floor contacts update the platform, so the last solid floor touched stays
            // recorded while airborne.
            if (currentPlayerPlatform != _collision.transform.GetComponentInParent<BaseProceduralObject>())
                currentPlayerPlatform = _collision.transform.GetComponentInParent<BaseProceduralObject>();

        }
        if (isGameOver)
            return;
        if (_collision.collider.tag == "Vehicle" || _collision.collider.tag == "Box")
        {
            if (_collision.collider.tag == "Vehicle")
            {
                GameData.GetInstance().ForkLiftsCollidedWith++;
            }

            AudioClip crash = soundManager.GetAudioClipByName("Death");
            soundManager.PlaySound(crash, 1f);
            // The crash spot is stored for revive before the knock-back moves the body away.
            safePosition = transform.position;
            rigidBody2D.freezeRotation = false;
            rigidBody2D.velocity = Vector2.zero;
            // Velocity is zeroed, then an up-and-back impulse is applied with spin, after rotation
            // was unfrozen so the spin shows.
            Vector2 vector = new Vector2(-500f, 600f);
            rigidBody2D.AddForce(vector, ForceMode2D.Impulse);
            rigidBody2D.AddTorque(50f, ForceMode2D.Impulse);

            // This raises game over for all listeners, including this object's OnGameOver, which
            // switches Update to the Dead path from the next frame.
            EventManager.GetInstance().DispatchOnGameOver();


        }
         if (_collision.collider.tag == "Blaster")
        {

            AudioClip explosion = soundManager.GetAudioClipByName("Blast");
            if (_collision.collider.GetComponentInParent<BaseProceduralObject>().ObjectType == "Missile")
            {
                GameData.GetInstance().MissilesCollidedWith++;
                // Removing the missile's AudioSource silences its looping sound even though only
                // the hit collider's object is deactivated.
                AudioSource missileSound = _collision.collider.GetComponentInParent<AudioSource>();
                Destroy(missileSound);
            }
            soundManager.PlaySound(explosion, 1f);

            vfxManager.Explosion(_collision.collider.transform.position);
            _collision.gameObject.SetActive(false);

            safePosition = transform.position;
            rigidBody2D.freezeRotation = false;
            rigidBody2D.velocity = Vector2.zero;
            Vector2 vector = new Vector2(-500f, 600f);
            rigidBody2D.AddForce(vector, ForceMode2D.Impulse);
            rigidBody2D.AddTorque(50f, ForceMode2D.Impulse);

            EventManager.GetInstance().DispatchOnGameOver();

        }
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        // Every pickup plays the same clip at volume 0.2 and deactivates the collected object so
        // it can't be collected twice.
        AudioClip pickup = soundManager.GetAudioClipByName("Pickup");
        if (_collider.tag == "Coin")
        {
            soundManager.PlaySound(pickup, 0.2f);
            GameData.GetInstance().CoinsCollected++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Droplet")
        {
            soundManager.PlaySound(pickup, 0.2f);
            GameData.GetInstance().DropletsCollected++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Life")
        {
            soundManager.PlaySound(pickup, 0.2f);
            GameData.GetInstance().LivesCollected++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Rocket")
        {
            soundManager.PlaySound(pickup, 0.2f);
            EventManager.GetInstance().DispatchOnCollectRocket();
            _collider.gameObject.SetActive(false);
            PlayerData.GetInstance().RocketsUsed++;
            // The first rocket ever collected (a persistent PlayerData count of 1) shows tutorial
            // 2. Later pickups resume input on the rocket agent directly.
            if (PlayerData.GetInstance().RocketsUsed == 1)
            {
                EventManager.GetInstance().DispatchOnPlayTutorial(2);
            }
            else
            {
                GameData.GetInstance().MainAgent.AgentRocket.GetComponent<AgentRocket>().ResumeInput();
            }
        }
        if (_collider.tag == "RollerBlades")
        {
            soundManager.PlaySound(pickup, 0.2f);
            EventManager.GetInstance().DispatchOnCollectRollerBlades();
            GameData.GetInstance().PowerUpsUsed++;
            GameData.GetInstance().RollerBladesUsed++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Jetpack")
        {
            soundManager.PlaySound(pickup, 0.2f);
            EventManager.GetInstance().DispatchOnCollectJetPack();
            _collider.gameObject.SetActive(false);
            PlayerData.GetInstance().JetPacksUsed++;
            // The first jetpack ever collected shows tutorial 1. Unlike the rocket, no input is
            // resumed here.
            if (PlayerData.GetInstance().JetPacksUsed == 1)
            {
                EventManager.GetInstance().DispatchOnPlayTutorial(1);
            }
        }
        if (_collider.tag == "Shield")
        {
            soundManager.PlaySound(pickup, 0.2f);
            EventManager.GetInstance().DispatchOnCollectShield();
            GameData.GetInstance().PowerUpsUsed++;
            GameData.GetInstance().ShieldsUsed++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Invisibility")
        {
            soundManager.PlaySound(pickup, 0.2f);
            EventManager.GetInstance().DispatchOnCollectInvisibility();
            GameData.GetInstance().PowerUpsUsed++;
            GameData.GetInstance().InvisibiltiesUsed++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Magnet")
        {
            soundManager.PlaySound(pickup, 0.2f);
            EventManager.GetInstance().DispatchOnCollectMagnet();
            GameData.GetInstance().PowerUpsUsed++;
            GameData.GetInstance().MagnetsUsed++;
            _collider.gameObject.SetActive(false);
        }

    }

    public void ToggleRigidbodyKinematic(bool _isKinematic)
    {
        rigidBody2D.isKinematic = _isKinematic;
    }

    /// <summary>
    /// The numeric values are fixed but aren't used numerically in this class; state checks compare
    /// enum members only.
    /// </summary>
    private enum PlayerStates
    {
        IDLE = 0,
        RUN = 1,
        JUMP = 2,
        DOUBLEJUMP = 3,
        DEAD = 4,
        LAND = 5
    }
}
