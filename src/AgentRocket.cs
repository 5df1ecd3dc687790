/*
 * Drives a rocket-mode player: each frame, unless the game is over, it checks for a drop below the
 * screen, reads a new touch, steers vertically toward that touch and caps the height. Hitting a
 * rock or blaster explodes and hides the rocket, stores a respawn point and dispatches game over.
 * Pickups bump counters in GameData, and a landing pad stops input and glides the rocket onto it.
 * The revive event puts the rocket back at the stored respawn point. Steering works only after
 * ResumeInput sets canMove, since it starts false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Util;
using UnityEngine.SceneManagement;


public class AgentRocket : BaseAgent {
    /// <summary>
    /// Set by a touch and not cleared on arrival, so the rocket keeps steering toward the last
    /// touch's height while input is allowed.
    /// </summary>
    private bool isMoveButtonPressed = false;
    private bool canMove = false;
    /// <summary>
    /// Kept in screen pixels and converted to world space every frame, so the world target shifts
    /// with the camera.
    /// </summary>
    private Vector2 targetPosition;
    
    [SerializeField] private Transform cameraTarget;
    [SerializeField] private GameObject agentParticle;

    bool isGameOver;
    Transform landingTarget;


    public Transform CameraTarget { get { return cameraTarget; } }

    private void Start() {
        soundManager = GameData.GetInstance().SoundManager;
        vfxManager = GameData.GetInstance().VfxManager;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled rocket from reacting to
    /// game-over or revive events.
    /// </summary>
    private void OnEnable() {
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;
        Initialize();
    }

    private void OnDisable() {
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }

    private void Initialize() {
        
    }

    private void OnGameOver() {
        isGameOver = true;
    }

    /// <summary>
    /// Order matters: the rocket is made visible and collidable and input resumed, then it is moved
    /// to the safePosition stored by a crash or drop, and obstacles up to 50 units ahead are
    /// cleared so it does not die at once; clearing isGameOver last lets Update run again.
    /// </summary>
    private void OnRevive() {
        ActivateAgent();
        ResumeInput();
        transform.position = safePosition;
        DestroyNearbyObstacles();
        isGameOver = false;
        
    }

    private void Update() {

        if(isGameOver) {
            return;
        }

        GameOverOnDrop();
        MoveInput();
        Movement();
        ClampPlayerPosition();
    }
    
    private void Movement() {
        if(!isMoveButtonPressed) {
            return;
        }

        // A tap made while input is stopped is discarded rather than kept for later.
        if(!canMove) {
            isMoveButtonPressed = false;
            return;
        }

        Vector2 target = targetPosition;
        target = Camera.main.ScreenToWorldPoint(target);
        target = new Vector2(transform.position.x, target.y);
        // Only y changes; at 20 units per second and 60 fps each step is about 0.33 units.
        transform.position = Vector2.MoveTowards(transform.position, target, 20f * Time.deltaTime);
    }

    private void ClampPlayerPosition() {
        Vector2 maxUpWorldPoint = new Vector2(0, .85f);
        maxUpWorldPoint = Camera.main.ViewportToWorldPoint(maxUpWorldPoint);
        Vector2 playerPos = transform.position;
        float yPos = playerPos.y;
        // Using yPos as its own minimum leaves only the upper bound at 85% of the screen height;
        // falling is handled by GameOverOnDrop instead.
        yPos = Mathf.Clamp(yPos, yPos, maxUpWorldPoint.y);
        playerPos = new Vector2(playerPos.x, yPos);
        transform.position = new Vector2(transform.position.x, playerPos.y);
    }

    private void MoveInput() {
        if(Input.touchCount > 0) {
            
            // Only the first touch counts, only in its Began phase, and touches over UI elements
            // are ignored.
            if(Input.GetTouch(0).phase == TouchPhase.Began && !IsPointerOverGameObject()) {
                
                targetPosition = Input.GetTouch(0).position;
                isMoveButtonPressed = true;
            }
        } 
    }

    private bool IsPointerOverGameObject() {
        if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
            return true;
        } 
        return false;
    }

    private Vector2 SafePosition() {

        // Viewport (0.2, 0.5) is 20% in from the left edge at mid-height of the main camera's
        // view.
        Vector2 safePosition = new Vector2(.2f, .5f);

        safePosition = Camera.main.ViewportToWorldPoint(safePosition);

        return safePosition;
    }

    public void StopInput() {
        canMove = false;
    }

    public void ResumeInput() {
        canMove = true;
    }

    private void DeactivateAgent() {
        GetComponent<SpriteRenderer>().enabled = false;
        agentParticle.SetActive(false);
        GetComponent<Collider2D>().enabled = false;
    }

    private void ActivateAgent() {
        GetComponent<SpriteRenderer>().enabled = true;
        agentParticle.SetActive(true);
        GetComponent<Collider2D>().enabled = true;
    }

    private void OnTriggerEnter2D( Collider2D _collider ) {
        // Rock and Blaster hits both store the respawn point before game over is dispatched,
        // because OnRevive reads it.
        if(_collider.tag == "Rock") {
            AudioClip blastSound = soundManager.GetAudioClipByName("Blast");
            soundManager.PlaySound(blastSound, 1f);
            safePosition = SafePosition();
            vfxManager.Explosion(transform.position);
           
            DeactivateAgent();
            EventManager.GetInstance().DispatchOnGameOver();
        }

        if(_collider.tag == "Blaster") {
            AudioClip blastSound = soundManager.GetAudioClipByName("Blast");
            // A missile's AudioSource component is removed so its sound ends with it.
            if(_collider.GetComponentInParent<BaseProceduralObject>().ObjectType == "Missile") {
                GameData.GetInstance().MissilesCollidedWith++;
                AudioSource missileSFX = _collider.GetComponentInParent<AudioSource>();
                Destroy(missileSFX);
            }
            soundManager.PlaySound(blastSound, 1f);
            vfxManager.Explosion(_collider.transform.position);
            DeactivateAgent();
            _collider.gameObject.SetActive(false);
            safePosition = SafePosition();
            EventManager.GetInstance().DispatchOnGameOver();
        }

        // Fetched for every trigger contact, though only the three pickup tags below use it.
        AudioClip pickupSound = soundManager.GetAudioClipByName("Pickup");

        if(_collider.tag == "Coin") {
            soundManager.PlaySound(pickupSound, .2f);
            GameData.GetInstance().CoinsCollected++;
            _collider.gameObject.SetActive(false);
        }

        if(_collider.tag == "Droplet") {
            soundManager.PlaySound(pickupSound, .2f);
            GameData.GetInstance().DropletsCollected ++;
            _collider.gameObject.SetActive(false);
        }

        if(_collider.tag == "Life") {
            soundManager.PlaySound(pickupSound, .2f);
            GameData.GetInstance().LivesCollected ++;
            _collider.gameObject.SetActive(false);
        }

        // Input stops so a touch cannot pull against the landing glide.
        if(_collider.tag == "Landing") {
            StopInput();
            landingTarget = _collider.transform;
            StartCoroutine(Landing());
        }

    }

    /// <summary>
    /// The level is held still while the rocket moves toward the pad at 23 units per second until
    /// it is within 1 unit; from 10 units away that takes about 9 / 23 ≈ 0.39 s. Then the desired
    /// level speed is restored and the main agent leaves rocket state.
    /// </summary>
    IEnumerator Landing() {
        GameData.GetInstance().LevelSpeed = 0;
        float speed = 23;
        Vector2 position = transform.position;;

        while(Vector2.Distance(transform.position, landingTarget.position) > 1) {
            position = Vector2.MoveTowards(position, landingTarget.position, speed * Time.deltaTime);
            transform.position = position;
            yield return null;
        }

        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        GameData.GetInstance().MainAgent.DeactivateRocketState();
    }

}
