/*
 * One leaderboard row. LeaderboardPanel fills its texts and profile image through these read-only
 * properties and turns on the HardDrive object only for the first row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour {

	[SerializeField]
	private Text rankText;
	
	[SerializeField]
	private Image profileImage;
	
	[SerializeField]
	private Text userNameText;
	
	[SerializeField]
	private Text distanceText;

	[SerializeField]
	private GameObject hardDrive;

	public Text RankText {
		get {
			return rankText;
		}
	}

	public Image ProfileImage {
		get {
			return profileImage;
		}
	}

	public Text UserNameText {
		get {
			return userNameText;
		}
	}

	public Text DistanceText {
		get {
			return distanceText;
		}
	}

	public GameObject HardDrive {
		get {
			return hardDrive;
		}
	}

}
