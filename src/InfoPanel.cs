/*
 * Shows the player's stored droplet and coin totals, refreshing them and playing the open
 * animation each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : BasePanel {

	[SerializeField]
	private Text droplets;

	[SerializeField]
	private Text coins;


	private void OnEnable ()
	{
		Initialize ();
	}

	private void Initialize ()
	{
		StartCoroutine (OnOpenAnimation());
		UpdatePanel ();
	}

	private void UpdatePanel ()
	{
		SetCount (droplets, PlayerData.GetInstance ().Droplets);
		SetCount (coins, PlayerData.GetInstance ().Coins);
	}
}
