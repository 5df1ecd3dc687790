/*
 * Shows the player's droplet and coin totals and runs a timed reward sequence: a droplet icon
 * grows, flies to the droplet counter and shrinks, and only then is the time bonus added to the
 * saved droplet total. Initialize runs on every enable and resets the animator state, the cover,
 * the icon's position and scale, and the next-reward display, so each opening starts from the same
 * state. GiveReward starts the RewardPlayer coroutine, which walks through the sequence and
 * restores that same state at its end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimeBonusPanel : BasePanel
{
    [SerializeField]
    private Text droplets, coins, nextTimeBonus;
        
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject coverPanel;

    [SerializeField]
    private GameObject dropletReward;

    [SerializeField]
    private Text rewardText;

    [SerializeField]
    private Text nextRewardCount;

    [SerializeField]
    private GameObject nextReward;

    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        StartCoroutine(OnOpenAnimation());
        animator.Play("NormalTimeBonus");
        coverPanel.SetActive(false);
        UpdatePanel();

        // Puts the icon back at its start point and at zero scale, because a finished RewardPlayer
        // leaves it moved onto the droplet counter and shrunk to zero.
        dropletReward.transform.localPosition = new Vector2(0, -30);
        dropletReward.transform.localScale = Vector2.zero;
        nextReward.SetActive(true);
    }

    public Text NextTimeBonus
    {
        get { return nextTimeBonus; }
    }

    public Text NextRewardCount
    {
        get { return nextRewardCount; }
    }

    private void UpdatePanel()
    {
        SetCount(droplets, PlayerData.GetInstance().Droplets);
        SetCount(coins, PlayerData.GetInstance().Coins);
    }

    public void GiveReward()
    {
        StartCoroutine(RewardPlayer());
    }

    IEnumerator RewardPlayer()
    {
        nextReward.SetActive(false);

        // Timing is 0.5s before the animation, 2s for "Timebonus", 1s of growth, then 1s of move
        // and shrink, about 4.5 seconds in all before droplets are added.
        yield return new WaitForSeconds(0.5f);

        // The reward amount is read after the first wait, so the value held in PlayerData at that
        // moment is both shown and paid.
        int timeBonusRewardCount = PlayerData.GetInstance().TimeBonusReward;
        coverPanel.SetActive(true);
        animator.Play("Timebonus");
        rewardText.text = timeBonusRewardCount.ToString();
        yield return new WaitForSeconds(2f);
        Vector2 scale = new Vector2(1f, 1f);
        LTDescr scaleTween = LeanTween.scale(dropletReward, scale, 1f);
        yield return new WaitForSeconds(1f);
        // Sets the scale to exactly 1 in case the growth tween has not quite finished when the
        // 1-second wait ends, so the shrink starts from full size.
        dropletReward.transform.localScale = new Vector2(1f, 1f);
        LeanTween.move(dropletReward, droplets.transform.position, 1f);
        scale = new Vector2(0f, 0f);
        LeanTween.scale(dropletReward, scale, 1f);
        yield return new WaitForSeconds(1f);
        // Droplets are added only once the icon has reached the counter; the save comes before the
        // counter is redrawn.
        PlayerData.GetInstance().Droplets += timeBonusRewardCount;
        SaveData.SaveProgress();
        SetCount(droplets, PlayerData.GetInstance().Droplets);
        coverPanel.SetActive(false);
        animator.Play("NormalTimeBonus");
        nextReward.SetActive(true);
    }
}
