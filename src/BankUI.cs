/*
 * A clickable bank offer that trades a serialized coin cost for a serialized number of droplets.
 * Start writes both amounts into the offer's labels. A pointer click checks the player's coins.
 * With enough coins it deducts the cost, adds the droplets, saves, and dispatches OnBankBuy;
 * otherwise it dispatches OnBankBuyFail with the same two values.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BankUI : MonoBehaviour, IPointerClickHandler
{
    #region VARIABLES

    [SerializeField]
    private int dropletReward;

    [SerializeField]
    private int cost;

    public int DropletReward { get { return dropletReward; } }
    public int Cost { get { return cost; } }
    #endregion

    #region VARIABLES

    [SerializeField]
    private Text droplets;

    [SerializeField]
    private Text coins;

    #endregion

    private void Start()
    {
        droplets.text = dropletReward.ToString();
        coins.text = cost.ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnBuy();
    }

    private void OnBuy()
    {
        // An exact balance is enough: with 100 coins and a cost of 100, the purchase goes through
        // and leaves 0 coins.
        if(PlayerData.GetInstance().Coins >= cost)
        {
            PlayerData.GetInstance().Coins -= cost;
            PlayerData.GetInstance().Droplets += dropletReward;
            // Progress is saved before the event fires, so listeners that read PlayerData already
            // see the new totals.
            SaveData.SaveProgress();
            EventManager.GetInstance().DispatchOnBankBuy(dropletReward, cost);
        }
        else
        {
            EventManager.GetInstance().DispatchOnBankBuyFail(dropletReward, cost);
        }
    }
}
