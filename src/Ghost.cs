/*
 * The ghost of the next higher score that GameAI shows during a run: its name and rank texts and
 * its normal and space looks. Its Collider2D gives the bounds that elevators check.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ghost : MonoBehaviour
{
	[SerializeField]
	private Text ghostName;

	[SerializeField]
	private Text ghostRank;

	private Animator animator;

	public Text GhostName { get { return ghostName; } }
	public Text GhostRank { get { return ghostRank; } }

	public void InitializeGhost()
	{
		animator = GetComponent<Animator>();
	}

	public void OnGhostInSpace()
	{
		animator.Play("GhostSpace");
	}

	public void OnGhostNormal()
	{
		animator.Play("GhostNormal");
	}
}
