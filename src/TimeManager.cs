/*
 * Times the spawning of droplets and power-ups during a run by dispatching EventManager events at
 * random intervals. Each frame, unless the game is over, it adds Time.deltaTime to two counters.
 * The droplet counter fires every 60 to 89 whole seconds. The power-up counter fires every 20 to
 * 24 seconds, then stops until OnPowerUpGenerated re-arms it. A space level forces an immediate
 * power-up, and a revive clears the game-over flag so both counters continue from where they
 * stopped.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class TimeManager : MonoBehaviour
{
    #region VARIABLES

    private float dropletGenerationTime;

    private float dropletGenerationInterval;

    private float powerUpGenerationTime;

    private float powerUpGenerationInterval;

    private bool isGameOver;

    /// <summary>
    /// Starts true, so the first power-up is timed from the start of play.
    /// </summary>
    private bool runPowerUpTimer = true;

    #endregion

    #region UNITY_EVENT_METHODS

    private void OnEnable()
    {
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnPowerUpGenerated += OnPowerUpGenerated;

        EventManager.GetInstance().OnSpaceLevel += OnSpaceLevel;
        EventManager.GetInstance().OnRevive += OnRevive;
    }

    private void OnDisable()
    {
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnPowerUpGenerated -= OnPowerUpGenerated;

        EventManager.GetInstance().OnSpaceLevel -= OnSpaceLevel;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }

    #endregion

    #region EVENT_CALLBACKS

    private void OnRevive()
    {
        isGameOver = false;
    }

    private void OnGameOver()
    {
        isGameOver = true;
    }

    private void OnSpaceLevel(Vector2 _position)
    {
        // Forces a power-up right away and resets its interval and counter, even if the timer was
        // partway through.
        OnGeneratePowerUp();
    }

    private void OnPowerUpGenerated()
    {
        runPowerUpTimer = true;
    }

    #endregion

    #region MONO_BEHAVIOUR_METHODS

    private void Start()
    {
        // The int overload of Random.Range excludes its maximum, so intervals are whole seconds
        // from 60 to 89 and from 20 to 24.
        dropletGenerationInterval = Random.Range(60, 90);
        powerUpGenerationInterval = Random.Range(20, 25);
    }

    private void Update()
    {
        // The counters are frozen, not reset, during game over.
        if (isGameOver) return;


        DropletTime();
        PowerupTime();
    }

    #endregion

    #region CUSTOM_METHODS

    private void PowerupTime()
    {
        if (runPowerUpTimer == true)
        {
            powerUpGenerationTime += Time.deltaTime;
        }

        // This check still runs while the timer is paused. After a generation the counter is 0, so
        // it cannot fire again until time accumulates. Example: with an interval of 22 and a
        // counter of 22.01, the event fires.
        if(powerUpGenerationTime > powerUpGenerationInterval)
        {
            OnGeneratePowerUp();
        }

    }

    private void OnGeneratePowerUp()
    {
        EventManager.GetInstance().DispatchOnGeneratePowerUp();
        powerUpGenerationInterval = Random.Range(20, 25);
        powerUpGenerationTime = 0;
        // Pauses the power-up timer until OnPowerUpGenerated sets it running again.
        runPowerUpTimer = false;
    }

    private void DropletTime()
    {
        dropletGenerationTime += Time.deltaTime;
        if (dropletGenerationTime > dropletGenerationInterval)
        {
            EventManager.GetInstance().DispatchOnGenerateDroplet();
            dropletGenerationInterval = Random.Range(60, 90);
            dropletGenerationTime = 0;
        }
    }

    #endregion
}
