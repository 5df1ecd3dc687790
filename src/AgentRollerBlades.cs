/*
 * Drives a 2D player body that spins a blade effect, jumps on a fresh touch outside the UI, and
 * counts trigger pickups by tag. Update runs the effect, the drop check, the state reset, touch
 * polling and then the jump each frame, and does nothing while the game-over flag is set. OnEnable
 * subscribes to the game-over and revive events and caches the rigidbody before Start runs. A jump
 * is taken only from TRAVEL, and the state returns to TRAVEL when the body stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class AgentRollerBlades: BaseAgent
{
    private Animator animator;
    private Rigidbody2D rigidBody2D;

    [SerializeField]
    private PlayerStates playerState;
    private bool isJumpButtonPressed;
    private bool canJump;

    private KeyCode jumpButton;

    [SerializeField]
    private Transform cameraTarget;
    public Transform CameraTarget{get{return cameraTarget;}}

    [SerializeField]
    private Transform rollerBladeEffect;

    private bool isGameOver;

    private enum PlayerStates
    {
        TRAVEL = 0,
        JUMP = 1,
    }

    private void OnEnable()
    {
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;

        // Calling this here means rigidBody2D is ready before Start and before any revive event
        // uses it.
        Initialize();
    }

    private void OnDisable()
    {
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }

    private void OnGameOver()
    {
        isGameOver = true;
    }

    private void OnRevive()
    {
        // Velocity is zeroed before the move so the body keeps no fall speed at the safe spot, and
        // the flag is cleared last so Update resumes only after repositioning.
        rigidBody2D.velocity = Vector2.zero;
        transform.position = SafePosition();
        DestroyNearbyObstacles();
        isGameOver = false;
    }

    private void Start()
    {
        playerState = PlayerStates.TRAVEL;
        ResumeInput();
        animator = GetComponent<Animator>();
        soundManager = GameData.GetInstance().SoundManager;
        vfxManager = GameData.GetInstance().VfxManager;
    }

    private void Update()
    {
        if (isGameOver) return;

        RollerBladeEffect();
        GameOverOnDrop();
        Travel();
        JumpButton();
        Jump();
    }

    private void RollerBladeEffect()
    {
        // Turns 300 degrees per second about z regardless of frame rate, which is about 5 degrees
        // per frame at 60 fps.
        rollerBladeEffect.Rotate(Vector3.forward, 300 * Time.deltaTime);
    }

    private void JumpMovement()
    {
        rigidBody2D.velocity = Vector2.zero;
        // Zeroing velocity first makes every jump the same 850 upward impulse, even when the body
        // is falling.
        Vector2 newVelocity = new Vector2(0f, 850f);
        rigidBody2D.AddForce(newVelocity, ForceMode2D.Impulse);
        StopCoroutine(Gravity());
        StartCoroutine(Gravity());
    }

    /// <summary>
    /// Gravity is off for 0.2 seconds after a jump so the body rises on the impulse alone, then
    /// returns to the same scale of 4 that Initialize sets.
    /// </summary>
    private IEnumerator Gravity()
    {
        rigidBody2D.gravityScale = 0f;
        yield return new WaitForSeconds(0.2f);
        rigidBody2D.gravityScale = 4f;
    }

    private void Initialize()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
        rigidBody2D.gravityScale = 4f;
    }

    private void Jump()
    {
        if (!isJumpButtonPressed) return;

        if (!canJump)
        {
            isJumpButtonPressed = false;
            return;
        }

        // A press made while already in JUMP is still consumed at the end, so it is discarded
        // instead of being saved for later.
        if (playerState != PlayerStates.JUMP)
        {
            JumpMovement();
            playerState = PlayerStates.JUMP;
        }

        isJumpButtonPressed = false;
    }

    private void Travel()
    {
        if (playerState != PlayerStates.TRAVEL)
        {
            // The exact zero test moves back to TRAVEL only when the body is fully at rest.
            if (rigidBody2D.velocity.magnitude == 0)
            {
                playerState = PlayerStates.TRAVEL;
            }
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

    private void JumpButton()
    {
        if (Input.touchCount > 0)
        {
            // Only the Began phase of the first touch counts, so holding a finger down does not
            // repeat the jump.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!IsPointerOverGameObject())
                {
                    isJumpButtonPressed = true;
                }
            }
        }
    }

    private bool IsPointerOverGameObject()
    {
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            return true;

        return false;
    }

    private void PlayAnimation(string _animName)
    {
        animator.Play(_animName);
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        // Every trigger looks up the clip, and the three pickup tags share it at volume 0.2, while
        // other tags are ignored.
        AudioClip clip = soundManager.GetAudioClipByName("Pickup");

        if (_collider.tag == "Coin")
        {
            soundManager.PlaySound(clip, 0.2f);
            GameData.GetInstance().CoinsCollected++;
            // The pickup is deactivated so it cannot trigger again.
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Droplet")
        {
            soundManager.PlaySound(clip, 0.2f);
            GameData.GetInstance().DropletsCollected++;
            _collider.gameObject.SetActive(false);
        }
        if (_collider.tag == "Life")
        {
            soundManager.PlaySound(clip, 0.2f);
            GameData.GetInstance().LivesCollected++;
            _collider.gameObject.SetActive(false);
        }
    }
}
