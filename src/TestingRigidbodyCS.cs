/*
 * Turns the scene object named Sphere1 by -90 degrees about forward, then after one second moves
 * it repeatedly to a fixed point.
 */
using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour {

	GameObject ball1;
	void Start () {

		ball1 = GameObject.Find("Sphere1");
		LeanTween.rotateAround(ball1, Vector3.forward, -90, 1f);
		LeanTween.move(ball1, new Vector3(2f,0f,7f), 1f).setDelay(1f).setRepeat(-1);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
