/*
 * Initializes Unity Ads, shows rewarded videos and reports each outcome through a shared message
 * panel. The result of a show call picks one of three UI methods. Each sets the panel text and
 * attaches a close-button handler. That handler clears the button's listeners and then grants
 * coins, dispatches a revive event or restores the time scale. The loaded scene name decides which
 * reward applies.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    [SerializeField]
    MessagePanel messagePanel;

    /// <summary>
    /// Initialization runs in Awake so it comes before any Start that may request an ad.
    /// </summary>
    private void Awake()
    {
        InitializeADs();
    }
    // Use this for initialization
    void Start()
    {
        // A new ad counter is rolled each time the menu scene starts.
        if (Application.loadedLevelName == "MenuScene")
            SetShowAdCount();
    }
    public void SetShowAdCount()
    {
        // Integer Random.Range excludes its upper bound, so the count is 3, 4 or 5.
        PlayerData.GetInstance().ShowAdCount = Random.Range(3, 6);
    }
    void InitializeADs()
    {
        // The isInitialized check skips a second initialization, for example when the scene loads
        // again.
        if (!Advertisement.isInitialized)
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }


    public void WatchAdOnRetry()
    {
        // The ad is shown with no result callback, so this call opens no panel and gives no
        // reward.
        if (Advertisement.IsReady())
            Advertisement.Show("rewardedVideoZone");
    }
    // Watch ad on Start Game screen for rewarding the player additional coins.
    public void WatchAdInBank()
    {
        if (!Advertisement.IsReady())
        {
            OnADFailUI();
            return;
        }
        Advertisement.Show("rewardedVideoZone", new ShowOptions
        {
            resultCallback = result =>
            {
                // Results are compared by their string form. Any result other than Finished or
                // Failed, such as Skipped, gets the skip message.
                if (result.ToString() == "Finished")
                {
                    OnADWatchSuccessUI();
                }
                else if (result.ToString() == "Failed")
                {
                    OnADFailUI();
                }
                else
                {
                    OnSkipADUI();
                }
            }
        });
    }
    // Watch ad on Game screen for reviving player.
    public void WatchAdForRevive()
    {
        if (!Advertisement.IsReady())
        {
            OnADFailUI();
            return;
        }
        // The game is paused while the ad plays. The success, fail and skip close handlers set
        // timeScale back to 1.
        Time.timeScale = 0;
        Advertisement.Show("rewardedVideoZone", new ShowOptions
        {
            resultCallback = result =>
            {
                if (result.ToString() == "Finished")
                {
                    OnADWatchSuccessUI();
                }
                else if (result.ToString() == "Failed")
                {
                    OnADFailUI();
                }
                else
                {
                    OnSkipADUI();
                }
            }
        });
    }

    private void OnADWatchSuccessUI()
    {
        messagePanel.gameObject.SetActive(true);
        // The scene name picks the reward: the menu gets coins and the game scene gets a revive.
        // In any other scene the panel opens with no close handler attached.
        if (Application.loadedLevelName == "MenuScene")
        {
            messagePanel.CloseButton.onClick.AddListener(OnFinishedWatchADBank);
            messagePanel.Message.text = "Thanks for watching!\nReward:";
            messagePanel.Coins.SetActive(true);
            messagePanel.CoinsText.text = "50";

        }

        if (Application.loadedLevelName == "GameScene")
        {
            messagePanel.CloseButton.onClick.AddListener(OnFinishedWatchAD);
            messagePanel.Message.text = "Thanks for watching! Revive successful!";
            
        }
    }
    private void OnADFailUI()
    {
        messagePanel.gameObject.SetActive(true);
        messagePanel.CloseButton.onClick.AddListener(OnFailWatchAd);
        messagePanel.Message.text = "Please check internet connection";
    }
    private void OnSkipADUI()
    {
        messagePanel.gameObject.SetActive(true);
        messagePanel.CloseButton.onClick.AddListener(OnFailWatchAd);
        messagePanel.Message.text = "Oops! Watch Ad wasn't successful";
    }


    void OnFailWatchAd()
    {
        // Clearing the listeners first keeps handlers added by earlier panels from firing on the
        // next close.
        messagePanel.CloseButton.onClick.RemoveAllListeners();
        Time.timeScale = 1;
    }
    void OnFinishedWatchAD()
    {
        messagePanel.CloseButton.onClick.RemoveAllListeners();
        EventManager.GetInstance().DispatchOnWatchADSuccessRevive();
        Time.timeScale = 1;
    }
    void OnFinishedWatchADBank()
    {
        messagePanel.CloseButton.onClick.RemoveAllListeners();
        // Coins are granted when the panel is closed, not when the ad finishes. They are saved
        // before listeners are notified.
        PlayerData.GetInstance().Coins += 50;
        SaveData.SaveProgress();
        EventManager.GetInstance().DispatchOnWatchADSuccess();
    }
}
