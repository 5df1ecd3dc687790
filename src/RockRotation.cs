/*
 * Spins the object endlessly about its z axis, one full turn every 4 to 9 seconds.
 */
using UnityEngine;

public class RockRotation : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        float rotSpeed = UnityEngine.Random.Range(4,10);
        LeanTween.rotateAround(this.gameObject, Vector3.forward, 360, rotSpeed).setRepeat(-1);
    }
}
