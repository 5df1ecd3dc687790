/*
 * Each time it is shown, displays the higher of this run's whole-metre distance and the stored
 * high score; for example, 150.7 against 120 shows "Best: 150m".
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathCamPanel : MonoBehaviour {

	[SerializeField]
	private Text best;


	private void OnEnable ()
	{
		if(GameData.GetInstance().DistanceTravelled > PlayerData.GetInstance().HighScore) {

			int distance = (int)GameData.GetInstance().DistanceTravelled;
			best.text = "Best: "+ distance.ToString() + "m";
		}

		else {
			best.text = "Best: "+ PlayerData.GetInstance().HighScore.ToString() + "m";
		}
	}
}
