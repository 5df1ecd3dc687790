/*
 * Switches the player between a plain body and power-up states raised by collect events, and
 * tracks one current state with a timer. Jetpack, rocket and rollerblades swap in a separate body
 * placed where the player stands. They repoint playerTransform and cameraTarget and dispatch a
 * transform-change event so listeners re-read them. Magnet, shield and invisibility keep the plain
 * body and enable an extra object. Each power-up sets GameData.LevelSpeed, and ending one restores
 * DesiredLevelSpeed and dispatches OnPowerUpGenerated. Update runs every state handler each frame,
 * only the one matching the current state does work, and game over pauses them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainAgent : MonoBehaviour
{
    public enum MainAgentStates
    {
        NORMAL, JETPACK, ROCKET, MAGNET, SHIELD, ROLLERBLADES, INVISIBILITY
    }
    /// <summary>
    /// The single current state; a collect overwrites it directly, and powerUpTimer is zeroed only
    /// when a state ends.
    /// </summary>
    MainAgentStates mainAgentState;

    [SerializeField]
    Transform playerTransform;
    [SerializeField]
    Transform cameraTarget;
    [SerializeField]
    GameObject agent;
    [SerializeField]
    GameObject agentJetPack;
    [SerializeField]
    GameObject agentRollerBlades;
    [SerializeField]
    GameObject agentRocket;
    [SerializeField]
    GameObject agentMagnet;
    [SerializeField]
    GameObject agentShield;

    [SerializeField]
    GameObject agentInvisibility;

    [SerializeField]
    SpriteRenderer shieldRenderer;
    [SerializeField]
    SpriteRenderer rollerBladesRenderer;
    [SerializeField]
    GameObject shieldParticle;
    [SerializeField]
    GameObject magnetParticle;
    [SerializeField]
    GameObject rollerBladesParticle;

    [SerializeField]
    GameObject invisibilityParticle;

    bool isGameOver;
    /// <summary>
    /// Starts the flicker once per state and keeps FlickerEffect looping; clearing it ends that
    /// loop at the coroutine's next wake.
    /// </summary>
    bool canPlayFlickerEffect;
    /// <summary>
    /// Seconds spent in the current state, compared with maxPowerUpTime, which each ChangeTo method
    /// loads from GameData.
    /// </summary>
    float powerUpTimer;
    float maxPowerUpTime;
    /// <summary>
    /// These make sure OnSpaceLevelEnd is dispatched once per rocket or jetpack run.
    /// </summary>
    bool canRocketEnd;
    bool canJetPackEnd;

    public Transform CameraTarget
    {
        get { return cameraTarget; }
    }

    public MainAgentStates MainAgentState
    {
        get { return mainAgentState; }
    }
    public Transform PlayerTransform
    {
        get { return playerTransform; }
    }
    public GameObject Agent
    {
        get { return agent; }
    }
    public GameObject AgentMagnet
    {
        get { return agentMagnet; }
    }
    public GameObject AgentShield
    {
        get { return agentShield; }
    }
    public GameObject AgentJetPack
    {
        get { return agentJetPack; }
    }
    public GameObject AgentRollerBlades
    {
        get { return agentRollerBlades; }
    }
    public GameObject AgentRocket
    {
        get { return agentRocket; }
    }
    public GameObject AgentInvisibility
    {
        get { return agentInvisibility; }
    }
    private void OnEnable()
    {
        EventManager.GetInstance().OnCollectRollerBlades += OnCollectRollerBlades;
        EventManager.GetInstance().OnCollectJetPack += OnCollectJetPack;
        EventManager.GetInstance().OnCollectRocket += OnCollectRocket;
        EventManager.GetInstance().OnCollectMagnet += OnCollectMagnet;
        EventManager.GetInstance().OnCollectShield += OnCollectShield;
        EventManager.GetInstance().OnCollectInvisibility += OnCollectInvisibility;
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;
    }
    private void OnDisable()
    {
        EventManager.GetInstance().OnCollectRollerBlades -= OnCollectRollerBlades;
        EventManager.GetInstance().OnCollectJetPack -= OnCollectJetPack;
        EventManager.GetInstance().OnCollectRocket -= OnCollectRocket;
        EventManager.GetInstance().OnCollectMagnet -= OnCollectMagnet;
        EventManager.GetInstance().OnCollectShield -= OnCollectShield;
        EventManager.GetInstance().OnCollectInvisibility -= OnCollectInvisibility;
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }
    /// <summary>
    /// Only the magnet object is hidden on game over. Timers pause because Update returns early,
    /// and OnRevive shows the magnet again if that state is still current.
    /// </summary>
    void OnGameOver()
    {
        isGameOver = true;
        MagneticStateOnGameOver();
    }
    void OnRevive()
    {
        isGameOver = false;
        MagneticStateOnRevive();
    }
    void OnCollectJetPack()
    {
        ChangeToJetPackState();
    }
    void OnCollectRollerBlades()
    {
        ChangeToRollerBladeState();
    }
    void OnCollectRocket()
    {
        ChangeToRocketState();
    }
    void OnCollectMagnet()
    {
        ChangeToMagnetState();
    }
    void OnCollectShield()
    {
        ChangeToShieldState();
    }
    void OnCollectInvisibility()
    {
        ChangeToInvisibilityState();
    }
    void MagneticStateOnGameOver()
    {
        if (mainAgentState == MainAgentStates.MAGNET)
            agentMagnet.SetActive(false);
    }
    void MagneticStateOnRevive()
    {
        if (mainAgentState == MainAgentStates.MAGNET)
            agentMagnet.SetActive(true);
    }
    /// <summary>
    /// Starts in NORMAL on the plain body and announces its camera target so followers pick it up.
    /// </summary>
    void Start()
    {
        mainAgentState = MainAgentStates.NORMAL;
        playerTransform = agent.transform;
        cameraTarget = agent.GetComponent<Agent>().CameraTarget;
        EventManager.GetInstance().DispatchOnPlayerTransformChange();
    }
    /// <summary>
    /// Handlers that end a state only set NORMAL, which none of them handles, so at most one does
    /// work per frame.
    /// </summary>
    void Update()
    {
        if (isGameOver)
            return;

        StateJetPack();
        StateRocket();
        StateRollerBlades();
        StateMagnet();
        StateShield();
        StateInvisibility();
    }

    /// <summary>
    /// Returns from a swapped body to the plain one. It clears the timer and end flags, repoints
    /// playerTransform and cameraTarget to the agent and re-announces the transform. It then
    /// reactivates the agent and resets that agent's component. Callers must copy the swapped
    /// body's position to the agent first, since playerTransform is overwritten here.
    /// </summary>
    void DefaultState()
    {
        powerUpTimer = 0;
        canRocketEnd = false;
        canJetPackEnd = false;
        mainAgentState = MainAgentStates.NORMAL;
        playerTransform = agent.transform;
        cameraTarget = agent.GetComponent<Agent>().CameraTarget;
        EventManager.GetInstance().DispatchOnPlayerTransformChange();
        agent.SetActive(true);
        agent.GetComponent<Agent>().DefaultState();
    }
    /// <summary>
    /// Undoes the layer change made on entering invisibility.
    /// </summary>
    void ResetLayerCollisions()
    {
        agent.layer = LayerMask.NameToLayer("Player");
    }

    void ChangeToJetPackState()
    {
        GameData.GetInstance().LevelSpeed = 20;
        // Copied before playerTransform is reassigned, so the new body appears where the current
        // one stands; rollerblades and rocket keep the same order.
        agentJetPack.transform.position = playerTransform.position;
        playerTransform = agentJetPack.transform;
        cameraTarget = agentJetPack.GetComponent<AgentJetPack>().CameraTarget;
        EventManager.GetInstance().DispatchOnPlayerTransformChange();
        agent.SetActive(false);
        agentJetPack.SetActive(true);
        maxPowerUpTime = GameData.GetInstance().JetPackDuration;
        mainAgentState = MainAgentStates.JETPACK;
    }
    void ChangeToRollerBladeState()
    {
        GameData.GetInstance().LevelSpeed = 30;
        agentRollerBlades.transform.position = playerTransform.position;
        playerTransform = agentRollerBlades.transform;
        cameraTarget = agentRollerBlades.GetComponent<AgentRollerBlades>().CameraTarget;
        EventManager.GetInstance().DispatchOnPlayerTransformChange();
        agent.SetActive(false);
        agentRollerBlades.SetActive(true);
        // Forced on because an earlier flicker may have left the renderer disabled or the particle
        // inactive.
        rollerBladesRenderer.enabled = true;
        rollerBladesParticle.SetActive(true);
        maxPowerUpTime = GameData.GetInstance().RollerBladesDuration;
        mainAgentState = MainAgentStates.ROLLERBLADES;
    }
    void ChangeToRocketState()
    {
        GameData.GetInstance().LevelSpeed = 23;
        agentRocket.transform.position = playerTransform.position;
        playerTransform = agentRocket.transform;
        cameraTarget = agentRocket.GetComponent<AgentRocket>().CameraTarget;
        EventManager.GetInstance().DispatchOnPlayerTransformChange();
        agent.SetActive(false);
        agentRocket.SetActive(true);
        maxPowerUpTime = GameData.GetInstance().RocketDuration;
        mainAgentState = MainAgentStates.ROCKET;
    }
    void ChangeToMagnetState()
    {
        GameData.GetInstance().LevelSpeed = 22;
        // The plain body stays active; magnet, shield and invisibility only add an object on top
        // of it, so they end without DefaultState.
        agentMagnet.SetActive(true);
        magnetParticle.SetActive(true);
        maxPowerUpTime = GameData.GetInstance().MagnetDuration;
        mainAgentState = MainAgentStates.MAGNET;
    }
    void ChangeToShieldState()
    {
        GameData.GetInstance().LevelSpeed = 23;
        agentShield.SetActive(true);
        shieldRenderer.enabled = true;
        shieldParticle.SetActive(true);
        maxPowerUpTime = GameData.GetInstance().ShieldDuration;
        mainAgentState = MainAgentStates.SHIELD;
    }
    void ChangeToInvisibilityState()
    {
        GameData.GetInstance().LevelSpeed = 25;
        // Moving the agent to the Invisibility layer changes which colliders it meets under the
        // project's layer settings; ResetLayerCollisions restores Player when the state ends.
        agent.layer = LayerMask.NameToLayer("Invisibility");
        invisibilityParticle.SetActive(true);
        agentInvisibility.SetActive(true);
        maxPowerUpTime = GameData.GetInstance().InvisibilityDuration;
        mainAgentState = MainAgentStates.INVISIBILITY;
    }
    /// <summary>
    /// Counts jetpack time and dispatches OnSpaceLevelEnd once, five seconds before the duration.
    /// With a 15 s duration that happens at 10 s, and a duration under 5 s fires it on the first
    /// frame. The timer alone never returns to NORMAL here; DeactivateJetPackState does that.
    /// </summary>
    void StateJetPack()
    {
        if (mainAgentState != MainAgentStates.JETPACK)
            return;

        powerUpTimer += Time.deltaTime;
        if (powerUpTimer > maxPowerUpTime - 5f && !canJetPackEnd)
        {
            Vector2 pos = Vector2.zero;
            EventManager.GetInstance().DispatchOnSpaceLevelEnd(pos);
            canJetPackEnd = true;
        }

        if (powerUpTimer < maxPowerUpTime)
            return;
    }
    /// <summary>
    /// Public exit from the jetpack state. The agent is placed at the jetpack's position while
    /// playerTransform still points at it. DefaultState must follow, because it repoints
    /// playerTransform to the agent.
    /// </summary>
    public void DeactivateJetPackState()
    {
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        agent.transform.position = playerTransform.position;
        agentJetPack.SetActive(false);
        DefaultState();
        EventManager.GetInstance().DispatchOnPowerUpGenerated();
    }
    /// <summary>
    /// In the last second the renderer and particle flicker. With an 8 s duration, flicker starts
    /// after 7 s and toggles every 0.2 s until the timer reaches 8.
    /// </summary>
    void StateRollerBlades()
    {
        if (mainAgentState != MainAgentStates.ROLLERBLADES)
            return;

        powerUpTimer += Time.deltaTime;
        if (powerUpTimer > maxPowerUpTime - 1f && !canPlayFlickerEffect)
        {
            canPlayFlickerEffect = true;
            StartCoroutine(FlickerEffect(rollerBladesRenderer, rollerBladesParticle));
        }

        if (powerUpTimer < maxPowerUpTime)
            return;

        // Cleared first so the flicker coroutine leaves its loop when it next wakes.
        canPlayFlickerEffect = false;
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        // Copies the rollerblades position to the agent before DefaultState repoints
        // playerTransform.
        agent.transform.position = playerTransform.position;
        agentRollerBlades.SetActive(false);
        DefaultState();
        EventManager.GetInstance().DispatchOnPowerUpGenerated();
    }
    /// <summary>
    /// Same timing as the jetpack: OnSpaceLevelEnd fires once five seconds before RocketDuration,
    /// and DeactivateRocketState ends the state.
    /// </summary>
    void StateRocket()
    {
        if (mainAgentState != MainAgentStates.ROCKET)
            return;

        powerUpTimer += Time.deltaTime;
        if (powerUpTimer > maxPowerUpTime - 5f && !canRocketEnd)
        {
            Vector2 pos = Vector2.zero;
            EventManager.GetInstance().DispatchOnSpaceLevelEnd(pos);
            canRocketEnd = true;
        }

        if (powerUpTimer < maxPowerUpTime)
            return;
    }
    /// <summary>
    /// Same order as DeactivateJetPackState: position copy, then DefaultState, then the power-up
    /// event.
    /// </summary>
    public void DeactivateRocketState()
    {
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        agent.transform.position = playerTransform.position;
        agentRocket.SetActive(false);
        DefaultState();
        EventManager.GetInstance().DispatchOnPowerUpGenerated();
    }
    /// <summary>
    /// The magnet has no renderer, so only its particle flickers. On expiry the timer, flag and
    /// state are reset inline because the body was never swapped.
    /// </summary>
    void StateMagnet()
    {
        if (mainAgentState != MainAgentStates.MAGNET)
            return;

        powerUpTimer += Time.deltaTime;
        if (powerUpTimer > maxPowerUpTime - 1f && !canPlayFlickerEffect)
        {
            canPlayFlickerEffect = true;
            StartCoroutine(FlickerEffect(null, magnetParticle));
        }

        if (powerUpTimer < maxPowerUpTime)
            return;

        powerUpTimer = 0;
        canPlayFlickerEffect = false;
        mainAgentState = MainAgentStates.NORMAL;
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        EventManager.GetInstance().DispatchOnPowerUpGenerated();
        agentMagnet.SetActive(false);
    }
    void StateShield()
    {
        if (mainAgentState != MainAgentStates.SHIELD)
            return;

        powerUpTimer += Time.deltaTime;
        if (powerUpTimer > maxPowerUpTime - 1f && !canPlayFlickerEffect)
        {
            canPlayFlickerEffect = true;
            StartCoroutine(FlickerEffect(shieldRenderer, shieldParticle));
        }

        if (powerUpTimer < maxPowerUpTime)
            return;

        canPlayFlickerEffect = false;
        powerUpTimer = 0;
        mainAgentState = MainAgentStates.NORMAL;
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        EventManager.GetInstance().DispatchOnPowerUpGenerated();
        agentShield.SetActive(false);
    }
    void StateInvisibility()
    {
        if (mainAgentState != MainAgentStates.INVISIBILITY)
            return;

        powerUpTimer += Time.deltaTime;
        // During the last second the InvisibilityEnd animation is requested every frame, while the
        // flag makes sure the flicker starts only once.
        if (powerUpTimer > maxPowerUpTime - 1f)
        {
            agent.GetComponent<Agent>().PlayPowerUpAnimation("InvisibilityEnd", 1f);
            if (!canPlayFlickerEffect)
            {
                canPlayFlickerEffect = true;
                StartCoroutine(FlickerEffect(null, invisibilityParticle));
            }
        }

        if (powerUpTimer < maxPowerUpTime)
            return;

        powerUpTimer = 0;
        canPlayFlickerEffect = false;
        mainAgentState = MainAgentStates.NORMAL;
        GameData.GetInstance().LevelSpeed = GameData.GetInstance().DesiredLevelSpeed;
        EventManager.GetInstance().DispatchOnPowerUpGenerated();
        // Restores the Player layer; without it the agent would keep the invisibility collisions
        // after the state ends.
        ResetLayerCollisions();
        agentInvisibility.SetActive(false);
    }
    /// <summary>
    /// Runs while canPlayFlickerEffect holds and toggles the renderer's enabled flag and the
    /// particle's active state every 0.2 s; a null argument is skipped. The particle check reads
    /// activeInHierarchy, so under an inactive parent the particle is set active on every pass
    /// instead of toggled.
    /// </summary>
    IEnumerator FlickerEffect(SpriteRenderer _renderer = null, GameObject _particle = null)
    {
        while (canPlayFlickerEffect)
        {
            if (_renderer != null)
                _renderer.enabled = !_renderer.enabled;
            if (_particle != null)
                _particle.SetActive(!_particle.activeInHierarchy);

            yield return new WaitForSeconds(0.2f);
        }
    }
}
