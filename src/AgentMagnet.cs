/*
 * Pulls active coins and droplets within 20 units toward this object each frame while spinning it.
 * The object lists and the pull speed are read from GameData on enable, so the speed stays fixed
 * until the component is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentMagnet : MonoBehaviour
{
    List<GameObject> coins;
    List<GameObject> droplets;
    float speed;
    private void OnEnable()
    {
        coins = GameData.GetInstance().GameObjsManager.Coins;
        droplets = GameData.GetInstance().GameObjsManager.Droplets;
        // Pull speed is the level speed plus 5. A level speed of 10 gives 15 units per second.
        speed = GameData.GetInstance().LevelSpeed + 5f;
    }

    private void Update()
    {
        MagneticProperties();
        MagnetEffect();
    }

    void MagnetEffect()
    {
        transform.Rotate(Vector3.forward, 300f * Time.deltaTime);
    }

    void MagneticProperties()
    {
        // A null coin list returns early, so droplets are not pulled either.
        if (coins == null)
            return;
        for (int i = 0; i < coins.Count; i++)
        {
            if (coins[i].activeSelf)
            {
                float distance = Vector2.Distance(transform.position, coins[i].transform.position);
                // MoveTowards never overshoots, so a coin near the magnet comes to rest on its
                // position.
                if (distance < 20)
                    coins[i].transform.position = Vector2.MoveTowards(coins[i].transform.position, transform.position, speed * Time.deltaTime);
            }
        }

        if (droplets != null)
            for (int i = 0; i < droplets.Count; i++)
            {
                if (droplets[i].activeSelf)
                {
                    float distance = Vector2.Distance(transform.position, droplets[i].transform.position);
                    if (distance < 20)
                        droplets[i].transform.position = Vector2.MoveTowards(droplets[i].transform.position, transform.position, speed * Time.deltaTime);
                }
            }
        
    }
}
