/*
 * Shared helpers for agent subclasses: detect a fall below the camera, clear obstacles and
 * power-ups relative to the agent's x position, and pick a respawn point. safePosition is written
 * by the drop check and by subclasses, and it is read back when no platform safe spot exists.
 * soundManager and vfxManager are left for subclasses to assign.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class BaseAgent : MonoBehaviour {
    
    protected SoundManager soundManager;
    protected VFXManager vfxManager;
    protected Vector2 safePosition;
    [SerializeField] protected BaseProceduralObject currentPlayerPlatform;

    protected void GameOverOnDrop() {
        Vector2 playerPos = transform.position;
        playerPos = Camera.main.WorldToViewportPoint(playerPos);

        // A viewport y below 0 means the agent is under the bottom edge; the respawn point is set
        // 10 units above where it fell.
        if(playerPos.y < 0f) {
            AudioClip deathSound = soundManager.GetAudioClipByName("Death");
            soundManager.PlaySound(deathSound, 1f);
            EventManager.GetInstance().DispatchOnGameOver();
            safePosition = transform.position + new Vector3(0, 10, 0);
        }
    }

    protected void DestroyNearbyObstacles() {
        List<GameObject> obstacles = GameData.GetInstance().GameObjsManager.Obstacles;
        for(int i = 0; i < obstacles.Count; i++) {
            if(obstacles[i].activeSelf) {
                float playerPosX = transform.position.x;
                float obstaclePosX = obstacles[i].transform.position.x;
                float distance = obstaclePosX - playerPosX;
                
                // Distance is signed, so everything behind the agent is hidden along with anything
                // up to 50 units ahead: with the player at x 100, obstacles at 140 and 20 are
                // hidden, while one at 160 stays.
                if(distance < 50) {
                    obstacles[i].SetActive(false);
                }
            }
        }
    }

    protected void DestroyNearbyPowerUps() {
        List<GameObject> powerUps = GameData.GetInstance().GameObjsManager.PowerUps;
        for(int i = 0; i < powerUps.Count; i++) {
            if(powerUps[i].activeSelf) {
                float playerPosX = transform.position.x;
                float platformPosX = powerUps[i].transform.position.x;
                float distance = platformPosX - playerPosX;
                
                // Only power-ups behind the agent are hidden; those ahead stay.
                if(distance < 0) {
                    powerUps[i].SetActive(false);
                }
            }
        }
    }

    protected Vector2 SafePosition() {
        // Uses the safe spot of the platform's second connecting object when all three checks
        // pass, else falls back to the last stored safePosition.
        if(currentPlayerPlatform != null && currentPlayerPlatform.ConnectingObjects.Count > 1
            && currentPlayerPlatform.ConnectingObjects[1].SafeSpot != null) {
                return currentPlayerPlatform.ConnectingObjects[1].SafeSpot.position;
            }
        return safePosition;
    }
}
