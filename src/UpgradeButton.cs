/*
 * Holds an upgrade button's coin image and cost text and exposes both read-only to other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour 
{
    [SerializeField]
    private Image coin;

    [SerializeField]
    private Text costText;

    public Image Coin
    {
        get { return coin; }
    }

    public Text CostText
    {
        get { return costText; }
    }
}
