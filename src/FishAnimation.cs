/*
 * Replays a "Fish" animation for 2 seconds, then returns to "Normal", after a random wait picked
 * on each enable. Disabling stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishAnimation : MonoBehaviour
{
	// Data members

	private float delay;

	private Animator animator;

		// Functions

	private void OnEnable()
	{
		delay = Random.Range (2, 10);
		animator = GetComponent<Animator> ();
		StartCoroutine (PlayAnimation ());
	}

	private IEnumerator PlayAnimation()
	{
		yield return new WaitForSeconds (delay);
		animator.Play ("Fish");
		yield return new WaitForSeconds (2);
		animator.Play ("Normal");
		// Restarts itself, so the same delay repeats until the object is disabled.
		StartCoroutine (PlayAnimation ());
	}

	private void OnDisable()
	{
		StopAllCoroutines ();
	}
}
