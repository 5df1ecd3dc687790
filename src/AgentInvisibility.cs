/*
 * Starts the invisibility animation on enable and resets it to None on disable.
 */
using UnityEngine;

public class AgentInvisibility : MonoBehaviour
{
    [SerializeField]
    Agent agent;

    private void OnEnable()
    {
        agent.PlayPowerUpAnimation("InvisibilityStart",1);
    }

    private void OnDisable()
    {
        agent.PlayPowerUpAnimation("None",0);
    }

}
