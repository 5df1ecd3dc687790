/*
 * Holds the widgets of one mission row. MissionsPanel instantiates the prefab that carries this
 * component and fills its text, check mark, reward block and droplet count through these read-only
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionUI : MonoBehaviour
{

	[SerializeField]
	private Text contentText;
	[SerializeField]
	private GameObject check;
	[SerializeField]
	private GameObject rewardContent;
	[SerializeField]
	private Text dropletReward;

	#region PROPERTIES

	public Text DropletReward { get { return dropletReward; } }

	public Text ContentText { get { return contentText; } }

	public GameObject Check { get { return check; } }

	public GameObject RewardContent { get { return rewardContent; } }

	#endregion
}
