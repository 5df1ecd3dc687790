/*
 * Keeps the camera on the current player target horizontally while easing its height toward a
 * requested value. Update moves the shared GameData.CameraHeight toward cameraYPos at ySpeed units
 * per second. LateUpdate then places the camera at the target's x, that height and a z of -10. The
 * target is re-read from GameData's MainAgent whenever the player-transform-change event fires,
 * and game over freezes both steps until revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    Transform target;
    [SerializeField]
    float speed = 10f;
    /// <summary>
    /// The height the camera is heading for; GameData.CameraHeight holds the height it has reached
    /// so far.
    /// </summary>
    float cameraYPos;
    float ySpeed = 50;
    bool isGameOver;
    bool canFollowPlayer;

    private void OnEnable()
    {
        EventManager.GetInstance().OnPlayerTransformChange += OnPlayerTransformChange;
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;
    }
    private void OnDisable()
    {
        EventManager.GetInstance().OnPlayerTransformChange -= OnPlayerTransformChange;
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
    }
    void OnRevive()
    {
        isGameOver = false;
    }
    void OnGameOver()
    {
        isGameOver = true;
    }
    void OnPlayerTransformChange()
    {
        target = GameData.GetInstance().MainAgent.CameraTarget;
    }
    void Start()
    {
        cameraYPos = GameData.GetInstance().CameraHeight;
        // LateUpdate places nothing until this sets canFollowPlayer, one second after Start.
        StartCoroutine(StartPlayerFollow());
    }
    IEnumerator StartPlayerFollow()
    {
        yield return new WaitForSeconds(1f);
        canFollowPlayer = true;
    }
    void Update()
    {
        if (isGameOver)
            return;
        CameraYPos();
    }
    void LateUpdate()
    {
        if (isGameOver)
            return;
        if (!canFollowPlayer)
            return;
        CameraMovement();
    }
    public void SetTarget(float _cameraYPos)
    {
        cameraYPos = _cameraYPos;
    }
    void CameraYPos()
    {
        float cameraHeight = GameData.GetInstance().CameraHeight;
        // MoveTowards never overshoots: at 60 fps each step is 50 × 0.0167 ≈ 0.83 units.
        cameraHeight = Mathf.MoveTowards(cameraHeight, cameraYPos, ySpeed * Time.deltaTime);
        GameData.GetInstance().CameraHeight = cameraHeight;
    }

    void CameraMovement()
    {
        float cameraHeight = GameData.GetInstance().CameraHeight;
        Vector3 pos = new Vector3(target.position.x, cameraHeight, -10f);
        transform.position = pos;
    }
}
