/*
 * Moves a platform to a given height and keeps its x; z becomes zero because a Vector2 is
 * assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class ElevatorExtented
{
    [SerializeField]
    Transform platform;

    public void PositionPlatform(Vector2 _position)
    {
        Vector2 position = new Vector2(platform.position.x, _position.y);
        platform.position = position;
    }
}
