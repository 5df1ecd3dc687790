/*
 * Lets the player spend coins on levels of four upgrades, showing each one's progress as an image
 * fill and its next price. Every enable, Initialize redraws the currency counts and, through
 * SetUpgradeSlidersAndCosts, sets each fill and cost text from the upgrade records in PlayerData.
 * Each public button handler passes its own slider, cost text, record and cost table to OnUpgrade.
 * OnUpgrade checks the level and the coins, then updates the record, recomputes the minimum
 * upgrade cost and saves. Last, PlaySliderAnimation tweens the fill toward the new level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradePanel : BasePanel
{
    [SerializeField]
    private Text droplets, coins;

    [SerializeField]
    private Image shieldSlider;
    [SerializeField]
    private Image magnetSlider;
    [SerializeField]
    private Image rollerBladesSlider;
    [SerializeField]
    private Image invisibilitySlider;

    [SerializeField]
    private UpgradeButton shieldUpgradeButton;
    [SerializeField]
    private UpgradeButton magnetUpgradeButton;
    [SerializeField]
    private UpgradeButton rollerBladesUpgradeButton;
    [SerializeField]
    private UpgradeButton invisibilityUpgradeButton;

    [SerializeField]
    private MessagePanel messagePanel;

    /// <summary>
    /// Each table is indexed by an upgrade's current level, so entry i is the price of the step
    /// from level i to i+1; a shield at level 2 costs 500.
    /// </summary>
    private int[] shieldCosts = {100, 250, 500, 1000, 2000};
    private int[] magnetCosts = {500, 1000, 1500, 2500, 5000};
    private int[] rollerBladeCosts = {250, 500, 1000, 2000, 4000};
    private int[] invisibilityCosts = {250, 500, 1000, 2000, 4000};


    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        StartCoroutine(OnOpenAnimation());
        SetCount(droplets, PlayerData.GetInstance().Droplets);
        SetCount(coins, PlayerData.GetInstance().Coins);

        SetUpgradeSlidersAndCosts(shieldSlider, shieldUpgradeButton.CostText, PlayerData.GetInstance().ShieldUpgrade, shieldCosts);
        SetUpgradeSlidersAndCosts(magnetSlider, magnetUpgradeButton.CostText, PlayerData.GetInstance().MagnetUpgrade, magnetCosts);
        SetUpgradeSlidersAndCosts(rollerBladesSlider, rollerBladesUpgradeButton.CostText, PlayerData.GetInstance().RollerBladesUpgrade, rollerBladeCosts);
        SetUpgradeSlidersAndCosts(invisibilitySlider, invisibilityUpgradeButton.CostText, PlayerData.GetInstance().InvisibilityUpgrade, invisibilityCosts);
    }

    private void SetUpgradeSlidersAndCosts(Image _image, Text _text, PlayerUpgrades _playerUpgrade, int[] _upgradeCosts)
    {
        // The levels are copied to floats so the division is not integer division: level 2 with a
        // max of 5 gives a fill of 0.4 instead of 0.
        float currentLevel = _playerUpgrade.CurrentLevel;
        float maxLevel = _playerUpgrade.MaxLevel;
        _image.fillAmount = currentLevel / maxLevel;
        int cost = 0;
        string displayCost = "FULL";
        // The cost table is read only below the max level; at the max, the text shows "FULL".
        if (_playerUpgrade.CurrentLevel != _playerUpgrade.MaxLevel)
        {
            cost = _upgradeCosts[_playerUpgrade.CurrentLevel];
            displayCost = cost.ToString();
        }
        _text.text = displayCost;
    }

    private void PlaySliderAnimation(Image _image, Text _text, PlayerUpgrades _playerUpgrade)
    {
        // The tween starts from the fill currently shown, so the bar slides from the old level to
        // the new one. The price comes from the record's stored CurrentUpgradeCost, not from the
        // table.
        float currentValue = _image.fillAmount;
        float currentLevel = _playerUpgrade.CurrentLevel;
        float maxLevel = _playerUpgrade.MaxLevel;
        float targetValue = currentLevel / maxLevel;

        int currentCost = _playerUpgrade.CurrentUpgradeCost;
        string displayCost = currentCost.ToString();
        if (_playerUpgrade.CurrentLevel == _playerUpgrade.MaxLevel)
        {
            displayCost = "FULL";
        }
        _text.text = displayCost;

        // This tween on the image's GameObject is what OnUpgrade's isTweening check detects, so
        // presses on that upgrade are ignored for its one second.
        LTDescr tween = LeanTween.value(_image.gameObject, currentValue, targetValue, 1f);
        // Each case binds the callback that writes to that upgrade's own slider; an UpgradeType
        // without a case gets no update callback, so its fill does not move.
        switch (_playerUpgrade.UpgradeType)
        {
            case PlayerUpgrades.PlayerUpgradesTypes.SHIELD:
                tween.setOnUpdate(UpdateShieldSlider);
                break;
            case PlayerUpgrades.PlayerUpgradesTypes.MAGNET:
                tween.setOnUpdate(UpdateMagnetSlider);
                break;
            case PlayerUpgrades.PlayerUpgradesTypes.ROLLERBLADES:
                tween.setOnUpdate(UpdateRollerBladesSlider);
                break;
            case PlayerUpgrades.PlayerUpgradesTypes.INVISIBILITY:
                tween.setOnUpdate(UpdateInvisibilitySlider);
                break;
        }
    }

    private void UpdateShieldSlider(float _value)
    {
        shieldSlider.fillAmount = _value;
    }

    private void UpdateMagnetSlider(float _value)
    {
        magnetSlider.fillAmount = _value;
    }

    private void UpdateRollerBladesSlider(float _value)
    {
        rollerBladesSlider.fillAmount = _value;
    }

    private void UpdateInvisibilitySlider(float _value)
    {
        invisibilitySlider.fillAmount = _value;
    }

    public void OnShieldUpgrade()
    {
        OnUpgrade(shieldSlider, shieldUpgradeButton.CostText, PlayerData.GetInstance().ShieldUpgrade, shieldCosts);
    }

    public void OnMagnetUpgrade()
    {
        OnUpgrade(magnetSlider, magnetUpgradeButton.CostText, PlayerData.GetInstance().MagnetUpgrade, magnetCosts);
    }

    public void OnRollerBladesUpgrade()
    {
        OnUpgrade(rollerBladesSlider, rollerBladesUpgradeButton.CostText, PlayerData.GetInstance().RollerBladesUpgrade, rollerBladeCosts);
    }

    public void OnInvisibilityUpgrade()
    {
        OnUpgrade(invisibilitySlider, invisibilityUpgradeButton.CostText, PlayerData.GetInstance().InvisibilityUpgrade, invisibilityCosts);
    }

    private void OnUpgrade(Image _image, Text _text, PlayerUpgrades _playerUpgrade, int[] _upgradeCosts)
    {
        if (LeanTween.isTweening(_image.gameObject) == true)
        {
            return;
        }

        // Throughout OnUpgrade, upgrades and _playerUpgrade name the same record.
        PlayerUpgrades upgrades = _playerUpgrade;

        if (upgrades.CurrentLevel == upgrades.MaxLevel)
        {
            MessagePopup("Fully Upgraded!");
            return;
        }

        int coins = PlayerData.GetInstance().Coins;
        int upgradeCost = upgrades.CurrentUpgradeCost;

        // The level is raised before the lookup, so the new index gives the price of the following
        // step. For example, a shield at level 1 costs 250: with 250 coins it goes to level 2, the
        // coins go to 0, and the next cost becomes 500. On reaching the max, no new cost is set.
        if (coins >= upgradeCost)
        {
            upgrades.CurrentLevel++;
            if (upgrades.CurrentLevel != upgrades.MaxLevel)
            {
                upgrades.CurrentUpgradeCost = _upgradeCosts[upgrades.CurrentLevel];
            }
            PlayerData.GetInstance().Coins -= upgradeCost;
            // The minimum is recomputed after this record's level and cost change and before the
            // save, so the saved data includes it.
            CheckForMinimumUpgradeCost();
            SaveData.SaveProgress();
        }
        else
        {
            MessagePopup("Not enough chips!");
        }

        // This also runs after a failed purchase, redrawing unchanged values and starting a tween
        // that blocks that button for a second.
        PlaySliderAnimation(_image, _text, upgrades);
        SetCount(this.coins, PlayerData.GetInstance().Coins);
   }

    private void CheckForMinimumUpgradeCost()
    {
        // Gathers all four records to find the lowest price among upgrades that are not maxed, and
        // the lowest current level.
        List<PlayerUpgrades> upgrades = new List<PlayerUpgrades>();
        upgrades.Add(PlayerData.GetInstance().ShieldUpgrade);
        upgrades.Add(PlayerData.GetInstance().MagnetUpgrade);
        upgrades.Add(PlayerData.GetInstance().RollerBladesUpgrade);
        upgrades.Add(PlayerData.GetInstance().InvisibilityUpgrade);

        // 5000 is the highest entry in the cost tables, so lowestCost stays 5000 unless some
        // unmaxed upgrade is cheaper. With unmaxed prices 1000, 2500 and 2000, the result is 1000.
        int lowestCost = 5000;
        int lowestCurrentLevel = 5;

        for (int i = 0; i < upgrades.Count; i++)
        {
            if (upgrades[i].CurrentLevel != upgrades[i].MaxLevel && upgrades[i].CurrentUpgradeCost < lowestCost)
            {
                lowestCost = upgrades[i].CurrentUpgradeCost;
            }

            if (upgrades[i].CurrentLevel < lowestCurrentLevel)
            {
                lowestCurrentLevel = upgrades[i].CurrentLevel;
            }
        }

        int minimumCost = lowestCost;
        // The result is -1 only when every upgrade is at level 5 or higher, whatever each MaxLevel
        // is.
        if (lowestCurrentLevel == 5)
        {
            minimumCost = -1;
        }

        PlayerData.GetInstance().MinimumUpgradeCost = minimumCost;
    }

    /// <summary>
    /// Activates the message panel and sets its text; nothing here hides it again.
    /// </summary>
    private void MessagePopup(string _message)
    {
        messagePanel.gameObject.SetActive(true);
        messagePanel.Message.text = _message;
    }

    public void OnCloseInGame()
    {
        // The in-game close event is dispatched before the base OnClose runs.
        EventManager.GetInstance().DispatchOnUpgradeCloseInGame();
        OnClose();
    }
}
