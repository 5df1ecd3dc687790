/*
 * Guides the player through one-time bank and upgrade tutorials on the main menu. After the
 * OnSignedUp event, a three-second delay sets canUpdate. From then on, each frame with no open
 * menu panel checks whether the player qualifies. The bank tutorial starts once coins reach 100,
 * and the upgrade tutorial once coins reach MinimumUpgradeCost. Each is marked played and saved
 * when it starts. A running tutorial disables the other buttons, points the tap icon at its
 * target, and waits for that button's click before re-enabling all buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMenu : MonoBehaviour
{
    #region VARIABLES

    [SerializeField]
    private GameObject tutorialPanel;

    [SerializeField]
    private GameObject tapIcon;

    [SerializeField]
    private Button bankButton;

    [SerializeField]
    private List<Button> otherButtons;

    [SerializeField]
    private Button upgradeButton;

    private bool playingBankTutorial;

    private bool playingUpgradeTutorial;

    /// <summary>
    /// Stays false until three seconds after sign-up; this class never sets it back to false.
    /// </summary>
    private bool canUpdate;

    #endregion

    #region UNITY_EVENT_METHODS

    private void OnEnable()
    {
        EventManager.GetInstance().OnSignedUp += OnSignedUp;
    }

    private void OnDisable()
    {
        EventManager.GetInstance().OnSignedUp -= OnSignedUp;
    }

    #endregion

    #region EVENT_CALLBACKS

    private void OnSignedUp()
    {
        StartCoroutine(StartUpdate());
    }

    #endregion

    #region CUSTOM_METHODS

    private IEnumerator StartUpdate()
    {
        yield return new WaitForSeconds(3);
        canUpdate = true;
    }

    private void Update()
    {
        if(!canUpdate)
        {
            return;
        }

        // Tutorials only start when no panel is open, so they never appear over an open panel.
        if(MenuData.GetInstance().MMenu.ActivePanel == MainMenu.Panels.NONE)
        {
            // The bank check runs first, so in the same frame the upgrade check already sees
            // playingBankTutorial. Example: with 150 coins, an upgrade cost of 50 and neither
            // tutorial played, the bank tutorial starts and the upgrade one waits until the bank
            // button is clicked.
            CheckForBankTutorial();
            CheckForUpgradeTutorial();
        }
    }

    private void CheckForUpgradeTutorial()
    {
        if (playingBankTutorial == true)
        {
            return;
        }

        if (PlayerData.GetInstance().PlayedUpgradeTutorial == false &&
            PlayerData.GetInstance().Coins >= PlayerData.GetInstance().MinimumUpgradeCost)
        {
            StartCoroutine(PlayUpgradeTutorial());
            // The played flag is set and saved when the tutorial starts, not when it ends.
            PlayerData.GetInstance().PlayedUpgradeTutorial = true;
            SaveData.SaveProgress();
            playingUpgradeTutorial = true;
        }
    }

    private void CheckForBankTutorial()
    {
        if (PlayerData.GetInstance().PlayedBankTutorial == false && 
            PlayerData.GetInstance().Coins >= 100)
        {
            StartCoroutine(PlayBankTutorial());
            PlayerData.GetInstance().PlayedBankTutorial = true;
            SaveData.SaveProgress();
            playingBankTutorial = true;
        }
    }

    /// <summary>
    /// Disabling a Button component stops it from reacting to clicks while the tutorial runs.
    /// </summary>
    private void ActivateOnlyBankButton()
    {
        bankButton.enabled = true;
        upgradeButton.enabled = false;
        for (int i = 0; i < otherButtons.Count; i++)
        {
            otherButtons[i].enabled = false;
        }
    }

    private void ActivateOnlyUpgradeButton()
    {
        upgradeButton.enabled = true;
        bankButton.enabled = false;
        for (int i = 0; i < otherButtons.Count; i++)
        {
            otherButtons[i].enabled = false;
        }
    }

    private void ActivateAllButtons()
    {
        upgradeButton.enabled = true;
        bankButton.enabled = true;
        for (int i = 0; i < otherButtons.Count; i++)
        {
            otherButtons[i].enabled = true;
        }
    }

    private IEnumerator PlayUpgradeTutorial()
    {
        ActivateOnlyUpgradeButton();

        // StartCoroutine runs this method up to its first yield immediately, so the listener is
        // attached before the caller sets playingUpgradeTutorial. A click during the one-second
        // delay makes the wait loop end at once.
        upgradeButton.onClick.AddListener(OnUpgradeButton);
        yield return new WaitForSeconds(1);
        tutorialPanel.SetActive(true);
        tapIcon.transform.position = upgradeButton.transform.position;

        while (playingUpgradeTutorial == true)
        {
            yield return null;
        }

        tutorialPanel.SetActive(false);
        ActivateAllButtons();
    }

    private IEnumerator PlayBankTutorial()
    {
        ActivateOnlyBankButton();

        bankButton.onClick.AddListener(OnBankButton);
        yield return new WaitForSeconds(1);
        tutorialPanel.SetActive(true);
        tapIcon.transform.position = bankButton.transform.position;

        while (playingBankTutorial == true)
        {
            yield return null;
        }

        tutorialPanel.SetActive(false);
        ActivateAllButtons();
    }

    private void OnBankButton()
    {
        playingBankTutorial = false;
        // RemoveAllListeners removes only listeners added at runtime, so the button's Inspector
        // handlers still run.
        bankButton.onClick.RemoveAllListeners();
    }

    private void OnUpgradeButton()
    {
        playingUpgradeTutorial = false;
        upgradeButton.onClick.RemoveAllListeners();
    }
    #endregion
}
