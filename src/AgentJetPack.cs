/*
 * Controls the jetpack form: each tap zeroes velocity and gives an upward impulse. A weightless
 * window follows, then normal gravity, and the exhaust particles show for a few seconds. Height is
 * capped near the top of the screen. A Landing trigger disables taps, stops the level, and glides
 * the agent onto the marker. It then restores level speed and asks the main agent to leave jetpack
 * mode. Rocks and blasters hide the agent and dispatch game over. Revive re-shows it at the stored
 * safe position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class AgentJetPack : BaseAgent
{
    private Animator animator;
    private Rigidbody2D rigidBody2D;
    private bool isJumpButtonPressed;
    private bool canJump;
    private KeyCode jumpButton;
    [SerializeField]
    private Transform cameraTarget;
    [SerializeField]
    private GameObject agentParticle;
    private ParticleSystem jetPackParticle;
    private Transform landingTarget;
    private bool isGameOver;
    private Coroutine gravityRoutine;
    public Transform CameraTarget
    {
        get { return cameraTarget; }
    }

    void OnEnable()
    {
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;
        // Every re-enable resets gravity, exhaust, animation and input. It relies on Awake having
        // already fetched the Rigidbody2D and particle system.
        Initialize();
    }

    void OnDisable()
    {
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }

    void Initialize()
    {
        // Gravity scale 4 here versus 3 on foot, so the jetpack falls faster between taps.
        rigidBody2D.gravityScale = 4;
        jetPackParticle.enableEmission = false;
        PlayAnimation("Start");
        ResumeInput();
    }

    void OnGameOver()
    {
        isGameOver = true;
    }

    void OnRevive()
    {
        rigidBody2D.velocity = Vector2.zero;
        ActivateAgent();
        ResumeInput();
        // safePosition is set in OnCollisionEnter2D from SafePosition() at the moment of death.
        transform.position = safePosition;
        DestroyNearbyObstacles();
        isGameOver = false;
    }

    void Awake()
    {
        ResumeInput();
        animator = GetComponent<Animator>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        jetPackParticle = agentParticle.GetComponent<ParticleSystem>();
        soundManager = GameData.GetInstance().SoundManager;
        vfxManager = GameData.GetInstance().VfxManager;
    }

    void Update()
    {
        // No death animation runs here; the agent was already hidden by DeactivateAgent when the
        // hit happened.
        if (isGameOver)
            return;

        GameOverOnDrop();
        JumpButton();
        Jump();
        ClampPlayerPosition();
    }

    void JumpMovement()
    {
        jetPackParticle.enableEmission = true;
        rigidBody2D.velocity = Vector2.zero;
        Vector2 jumpVector = new Vector2(0f, 560f);
        rigidBody2D.AddForce(jumpVector, ForceMode2D.Impulse);
        if (gravityRoutine != null)
            StopCoroutine(gravityRoutine);
        gravityRoutine = StartCoroutine(Gravity());
    }

    void ClampPlayerPosition()
    {
        Vector2 viewportMaximum = new Vector2(0f, .85f);
        viewportMaximum = Camera.main.ViewportToWorldPoint(viewportMaximum);
        Vector2 position = transform.position;
        float clampY = position.y;
        // Using y itself as the lower bound leaves it free downward and only caps it at 85% of the
        // viewport height in world space.
        clampY = Mathf.Clamp(clampY, clampY, viewportMaximum.y);
        position = new Vector2(position.x, clampY);
        transform.position = new Vector2(transform.position.x, position.y);
    }

    IEnumerator Gravity()
    {
        rigidBody2D.gravityScale = 0;
        yield return new WaitForSeconds(.2f);
        rigidBody2D.gravityScale = 4;
        // Each tap restarts this routine, so the exhaust stays on until 3.2 s after the last tap.
        yield return new WaitForSeconds(3f);
        jetPackParticle.enableEmission = false;
    }

    void Jump()
    {
        if (!isJumpButtonPressed)
            return;

        if (!canJump)
        {
            isJumpButtonPressed = false;
            return;
        }

        JumpMovement();
        isJumpButtonPressed = false;
    }

    public void StopInput()
    {
        canJump = false;
    }

    public void ResumeInput()
    {
        canJump = true;
    }

    void JumpButton()
    {
        if (Input.touchCount > 0)
        {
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


    void DeactivateAgent()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        agentParticle.SetActive(false);
        GetComponent<Collider2D>().enabled = false;
    }

    void ActivateAgent()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        agentParticle.SetActive(true);
        GetComponent<Collider2D>().enabled = true;
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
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

        if (_collider.tag == "Landing")
        {
            // Taps are disabled for the glide. canJump returns only through Initialize on the next
            // enable, or through OnRevive.
            StopInput();
            landingTarget = _collider.transform;
            StartCoroutine(Landing());
        }

    }

    IEnumerator Landing()
    {
        // Zeroing level speed stops the scrolling world while the agent flies to the marker.
        GameData.GetInstance().LevelSpeed = 0;

        Vector2 position = transform.position;
        // Stopping the routine keeps its delayed gravity reset and exhaust shut-off from firing
        // mid-glide.
        if (gravityRoutine != null)
            StopCoroutine(gravityRoutine);

        while (Vector2.Distance(transform.position, landingTarget.position) > 1f)
        {
            jetPackParticle.enableEmission = true;
            // The position is advanced from a local copy and written back each frame, so physics
            // motion between frames is overwritten. At 20 units per second, a marker 11 units away
            // is reached within 1 unit in about 0.5 s.
            position = Vector2.MoveTowards(position, landingTarget.position, 20f * Time.deltaTime);


            transform.position = position;
            yield return null;
        }
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        GameData.GetInstance().MainAgent.DeactivateJetPackState();

    }

    Vector2 SafePosition()
    {
        // A viewport point 20% from the left edge and halfway up, converted to world space for the
        // revive spawn.
        Vector2 position = new Vector2(.2f, .5f);
        position = Camera.main.ViewportToWorldPoint(position);
        return position;
    }

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if (_collision.collider.tag == "Rock")
        {
            AudioClip crash = soundManager.GetAudioClipByName("Blast");
            soundManager.PlaySound(crash, 1f);
            safePosition = SafePosition();
            // The explosion is placed at the agent here, but at the missile's position in the
            // Blaster case.
            vfxManager.Explosion(transform.position);
            // Hiding the renderer and disabling the collider stops further hits and pickups until
            // ActivateAgent runs on revive.
            DeactivateAgent();
            EventManager.GetInstance().DispatchOnGameOver();
        }
        if (_collision.collider.tag == "Blaster")
        {

            AudioClip explosion = soundManager.GetAudioClipByName("Blast");
            if (_collision.collider.GetComponentInParent<BaseProceduralObject>().ObjectType == "Missile")
            {
                GameData.GetInstance().MissilesCollidedWith++;
                AudioSource missileSound = _collision.collider.GetComponentInParent<AudioSource>();
                Destroy(missileSound);
            }
            soundManager.PlaySound(explosion, 1f);

            vfxManager.Explosion(_collision.collider.transform.position);
            DeactivateAgent();
            _collision.gameObject.SetActive(false);
            safePosition = SafePosition();
            EventManager.GetInstance().DispatchOnGameOver();

        }
    }
}
