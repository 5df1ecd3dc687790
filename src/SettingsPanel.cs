/*
 * Settings screen. Each time it is enabled, it runs the open animation and syncs the sound and
 * music buttons and the currency counters with PlayerData. Every frame it scrolls the credits back
 * and forth. The sound and music toggles flip the stored flag, save, update the button and
 * dispatch the new state. The reset button goes through a confirmation panel that clears all
 * progress before re-syncing the audio settings and counters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsPanel : BasePanel
{
	[SerializeField]
	private Text droplets;
	[SerializeField]
	private Text coins;
	[SerializeField]
	private Image soundImage;
	[SerializeField]
	private Text soundText;
	[SerializeField]
	private Image musicImage;
	[SerializeField]
	private Text musicText;
	/// <summary>
	/// Index 0 is the on sprite and index 1 the off sprite, so each list needs at least two
	/// entries.
	/// </summary>
	[SerializeField]
	private List<Sprite> soundSprites;
	[SerializeField]
	private List<Sprite> musicSprites;
	[SerializeField]
	private ConfirmationPanel confirmationPanel;
	[SerializeField]
	private RectTransform creditsArea;
	[SerializeField]
	private GameObject infoPanel;
	/// <summary>
	/// The credits alternate between y = 60 and y = -100. A direction of 1 heads up to 60, and -1
	/// heads down to -100.
	/// </summary>
	Vector2 creditsDestination;
	int creditsDirection = 1;

	void OnEnable ()
	{
		Initialize ();
	}
	void AutoScroll ()
	{
		if (creditsDirection == 1)
		{
			creditsDestination = new Vector2 (0.5f, 60f);
			// The direction flips once the credits are within 0.1 units of their target.
			if (Vector2.Distance (creditsArea.localPosition, creditsDestination) < 0.1f)
			{
				creditsDirection = -1;
			}
		}
		else
		{
			creditsDestination = new Vector2 (0.5f, -100f);
			if (Vector2.Distance (creditsArea.localPosition, creditsDestination) < 0.1f)
			{
				creditsDirection = 1;
			}
		}
		// Moves at 20 units per second, so the 160-unit span takes about eight seconds each way.
		creditsArea.localPosition = Vector2.MoveTowards (creditsArea.localPosition, creditsDestination, 20f * Time.deltaTime);	
	}
	void Update ()
	{
		AutoScroll ();
	}
	public void OnInfoPanel ()
	{
		infoPanel.SetActive (true);
	}

    void Initialize ()
	{
		StartCoroutine (OnOpenAnimation ());
		AdjustSoundImage ();
		AdjustMusicImage ();
		UpdatePanel ();
	}
	void UpdatePanel ()
	{
		SetCount (droplets, PlayerData.GetInstance ().Droplets);
		SetCount (coins, PlayerData.GetInstance ().Coins);
	}

	#region SOUND Y MUSIC

	void AdjustSoundImage ()
	{
		if (PlayerData.GetInstance ().IsSoundOn)
		{
			soundImage.sprite = soundSprites [0];
			soundText.text = "SFX: ON";
		}
		else
		{
			soundImage.sprite = soundSprites [1];
			soundText.text = "SFX: OFF";
		}
	}
	void AdjustMusicImage ()
	{
		if (PlayerData.GetInstance ().IsMusicOn)
		{
			musicImage.sprite = musicSprites [0];
			musicText.text = "Music: ON";
		}
		else
		{
			musicImage.sprite = musicSprites [1];
			musicText.text = "Music: OFF";
		}
	}

	public void OnSoundToggle ()
	{
		// The flag is saved before the event is dispatched, so listeners and the next load see the
		// same value.
		PlayerData.GetInstance ().IsSoundOn = !PlayerData.GetInstance ().IsSoundOn;
		SaveData.SaveProgress ();
		AdjustSoundImage ();
		EventManager.GetInstance ().DispatchOnSoundToggle (PlayerData.GetInstance ().IsSoundOn);
	}
	public void OnMusicToggle ()
	{
		PlayerData.GetInstance ().IsMusicOn = !PlayerData.GetInstance ().IsMusicOn;
		SaveData.SaveProgress ();
		AdjustMusicImage ();
		EventManager.GetInstance ().DispatchOnMusicToggle (PlayerData.GetInstance ().IsMusicOn);
	}



	#endregion

	#region RESET

	public void OnResetButton ()
	{
		confirmationPanel.gameObject.SetActive (true);
		confirmationPanel.Message.text = "All progress will be lost!";
		// These listeners are removed on both Yes and No, so each press of the reset button adds
		// exactly one set.
		confirmationPanel.YesButton.onClick.AddListener (OnReset);
		confirmationPanel.NoButton.onClick.AddListener (OnCancelReset);
	}
	void OnCancelReset ()
	{
		confirmationPanel.YesButton.onClick.RemoveAllListeners ();
		confirmationPanel.NoButton.onClick.RemoveAllListeners ();
		confirmationPanel.OnClose ();
	}

	void OnReset ()
	{
		confirmationPanel.YesButton.onClick.RemoveAllListeners ();
		confirmationPanel.NoButton.onClick.RemoveAllListeners ();
		// After progress is cleared, GameCount is incremented and the time bonus is reinitialised
		// before saving again.
		SaveData.ClearProgress ();
        PlayerData.GetInstance().GameCount++;
        MenuData.GetInstance().TimeBonusHandler.Initialize();
        SaveData.SaveProgress();
		// Re-dispatches the audio flags as they stand after the clear, so listeners match the
		// reset data.
		EventManager.GetInstance ().DispatchOnSoundToggle (PlayerData.GetInstance ().IsSoundOn);
		EventManager.GetInstance ().DispatchOnMusicToggle (PlayerData.GetInstance ().IsMusicOn);
        AdjustSoundImage();
        AdjustMusicImage();
		UpdatePanel ();
		confirmationPanel.OnClose ();
	}

	#endregion
}
