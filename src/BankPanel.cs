/*
 * Shows the player's droplet and coin totals on a bank panel and reacts to purchase and ad events
 * from EventManager. It subscribes to those events while enabled and unsubscribes when disabled.
 * On enable it starts the open animation and fills both counters from PlayerData. A successful
 * purchase opens the message panel and waits for its close button before refreshing the counters.
 * A failed purchase only shows a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BankPanel : BasePanel
{
    #region VARIABLES

    [SerializeField]
    private Text droplets;

    [SerializeField]
    private Text coins;

    [SerializeField]
    private MessagePanel messagePanel;

    #endregion

    #region UNITY_EVENT_METHODS

    private void OnEnable()
    {
        // The matching removals in OnDisable keep a disabled panel from being called by the shared
        // EventManager.
        EventManager.GetInstance().OnWatchADSuccess += OnWatchADSuccess;

        EventManager.GetInstance().OnBankBuy += OnBankBuy;
        EventManager.GetInstance().OnBankBuyFail += OnBankBuyFail;
        Initialize();
    }

    private void OnDisable()
    {
        EventManager.GetInstance().OnWatchADSuccess -= OnWatchADSuccess;

        EventManager.GetInstance().OnBankBuy -= OnBankBuy;
        EventManager.GetInstance().OnBankBuyFail -= OnBankBuyFail;
    }

    #endregion

    #region EVENT_CALLBACKS

    private void OnWatchADSuccess()
    {
        // Refreshes only the coin counter, because an ad reward changes coins here, not droplets.
        SetCount(coins, PlayerData.GetInstance().Coins);
    }

    private void OnBankBuy(int drop, int cost)
    {
        messagePanel.gameObject.SetActive(true);
        messagePanel.Message.text = "You purchased " + drop.ToString() + " droplets with " + cost.ToString() + " chips!";
        // The refresh runs when the message is dismissed, not right away. UpdatePanelOnBuy removes
        // this listener, so each purchase triggers exactly one refresh.
        messagePanel.CloseButton.onClick.AddListener(UpdatePanelOnBuy);
    }

    private void UpdatePanelOnBuy()
    {
        // Clears runtime listeners first, so the next purchase does not stack a second refresh on
        // the same button.
        messagePanel.CloseButton.onClick.RemoveAllListeners();
        SetCount(coins, PlayerData.GetInstance().Coins);
        SetCount(droplets, PlayerData.GetInstance().Droplets);
    }

    private void OnBankBuyFail(int drop, int cost)
    {
        messagePanel.gameObject.SetActive(true);
        // No close listener is added here, so the counters stay unchanged after a failed purchase.
        messagePanel.Message.text = "You do not have enough chips!";
    }

    #endregion

    #region CUSTOM_METHODS

    private void Initialize()
    {
        StartCoroutine(OnOpenAnimation());

        SetCount(droplets, PlayerData.GetInstance().Droplets);
        SetCount(coins, PlayerData.GetInstance().Coins);
    }

    #endregion
}
