/*
 * An obstacle that starts moving when the player enters its trigger. It then moves every frame
 * toward a target worked out from its first connected object. For types other than "ForkLift", an
 * alert sign is pinned at the right edge of the screen while the obstacle is still to the right,
 * and a warning sound plays followed by the travel sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingObstacle : BaseProceduralObject 
{
	// Data members

	[SerializeField] private float speed = 10.0f;
	[SerializeField] private List<Transform> tyres = new List<Transform>();
	[SerializeField] private float tyreSpeed = 10.0f;
	private Vector2 destination;

	[SerializeField] private GameObject alertSign;
	[SerializeField] private Transform obstacleT;

	private bool isGameOver;

	SoundManager soundManager;

	// Functions

	private void OnEnable()
	{
		// Re-shows the visible body each time the pooled object is reactivated.
		if (ObjectType != "ForkLift") {
			obstacleT.gameObject.SetActive (true);
		}
		EventManager.GetInstance ().OnGameOver += OnGameOver;
		EventManager.GetInstance ().OnRevive += OnRevive;
	}

	private void OnDisable()
	{
		EventManager.GetInstance ().OnGameOver -= OnGameOver;
		EventManager.GetInstance ().OnRevive -= OnRevive;
	}

	private void OnRevive()
	{
		isGameOver = false;
	}

	private void OnGameOver()
	{
		isGameOver = true;
	}

	/// <summary>
	/// Uses viewport x: when the body is at 0.7 or more, the sign is unparented and placed at
	/// viewport x 0.9 at the body's height; otherwise it is reparented and hidden.
	/// </summary>
	private void ShowAlertSign()
	{
		if (ObjectType == "ForkLift") {
			return;
		}

		Vector2 pos = obstacleT.position;
		pos = Camera.main.WorldToViewportPoint (pos);

		if (pos.x < 0.7f) {
			alertSign.transform.parent = transform;
			alertSign.SetActive (false);
		} else {
			alertSign.SetActive (true);
			alertSign.transform.parent = null;
			pos = new Vector2 (0.9f, pos.y);
			pos = Camera.main.ViewportToWorldPoint (pos);
			alertSign.transform.position = pos;
		}

	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player")
		{
			if (ObjectType != "ForkLift") {
				soundManager = GameData.GetInstance ().SoundManager;
				AudioClip clip = soundManager.GetAudioClipByName ("MissileAlert");
				soundManager.PlaySound (clip, 0.5f);

				// The travel sound follows the alert sound after half a second.
				StartCoroutine (PlayMissileSound());
			}
			StartCoroutine(Travel());
		}
	}

	private IEnumerator PlayMissileSound()
	{
		yield return new WaitForSeconds (0.5f);
		AudioClip clip = soundManager.GetAudioClipByName ("Missile");
		soundManager.PlaySoundOnObject (clip, 0.5f, gameObject);
	}

	private IEnumerator Travel()
	{
		// The target is recomputed every frame, so the loop ends only when the obstacle actually
		// reaches the current target.
		while ( (Vector2) transform.position != destination)
		{
			ShowAlertSign ();

			if (ObjectType == "Missile" || ObjectType == "Meteor") {
				// Example: with the parent at x=100, a Missile heads for x=-100 and sweeps past
				// the player. Other types stop at x=105, and also stop early on game over.
				destination = new Vector2 (connectingObjects [0].transform.position.x - 200.0f, transform.position.y);
			} else {
				destination = new Vector2 (connectingObjects [0].transform.position.x + 5.0f, transform.position.y);

				if (isGameOver) {
					break;
				}
			}

			// Example: speed 10 with a deltaTime of 0.02 moves the obstacle 0.2 units per frame.
			transform.position = Vector2.MoveTowards (transform.position, destination, speed * Time.deltaTime);

			for (int i = 0; i < tyres.Count; ++i)
			{
				tyres[i].Rotate (Vector3.forward, tyreSpeed * Time.deltaTime);
			}

			yield return null;
		}
	}
}
