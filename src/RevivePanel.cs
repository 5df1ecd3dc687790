/*
 * Offers a revive during play with a five-second countdown bar. The player can pay droplets, or
 * use an invite or an ad, and the panel shows one of the two buttons on alternate openings. A
 * droplet revive or a successful invite or ad closes the panel without the revive-close event,
 * stops the timer loop, and after half a second raises the cost by one and dispatches the revive
 * event. If the countdown runs out, the panel closes through OnClose, which dispatches the
 * revive-close event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Soomla.Profile;
using Soomla;

public class RevivePanel : BasePanel
{
	[SerializeField]
	private Text droplets;
	[SerializeField]
	private Image timerSlider;       //value 0 -> 1
	[SerializeField]
	private Text reviveCostText;
	[SerializeField]
	private MessagePanel messagePanel;
    [SerializeField]
    private GameObject inviteButton, watchAdButton;

    private float timer;
    private float maxReviveTime = 5f;
    /// <summary>
    /// Starts at 1 and grows by one per successful revive. Initialize doesn't reset it, so it keeps
    /// rising while this instance lives.
    /// </summary>
    private int reviveCost = 1;
    /// <summary>
    /// Cleared by a successful revive so InitializeTimer leaves its loop without calling OnClose.
    /// </summary>
    private bool canRunTimer = true;

    /// <summary>
    /// Unsubscribes the same handlers OnEnable adds, so a hidden panel doesn't react to invite,
    /// login or ad results.
    /// </summary>
    protected void OnDisable()
    {
        ProfileEvents.OnInviteFinished -= OnInviteFinished;
        ProfileEvents.OnInviteFailed -= OnInviteFailed;
        ProfileEvents.OnInviteCancelled -= OnInviteCancelled;
        ProfileEvents.OnLoginFailed -= OnLoginFailed;
        ProfileEvents.OnLoginCancelled -= OnLoginCancelled;
        EventManager.GetInstance().OnWatchADSuccessRevive -= OnWatchADSuccessRevive;
    }
    protected void OnEnable()
    {
        Initialize();
        InviteOrWatchAD();
        StartCoroutine(InitializeTimer());
        ProfileEvents.OnInviteFinished += OnInviteFinished;
        ProfileEvents.OnInviteFailed += OnInviteFailed;
        ProfileEvents.OnInviteCancelled += OnInviteCancelled;
        ProfileEvents.OnLoginFailed += OnLoginFailed;
        ProfileEvents.OnLoginCancelled += OnLoginCancelled;
        EventManager.GetInstance().OnWatchADSuccessRevive += OnWatchADSuccessRevive;
    }
    private void OnWatchADSuccessRevive()
    {
        ReviveOnSuccess();
    }
    void InviteOrWatchAD()
    {
        // Flipping the flag makes openings alternate: the ad on one, the invite on the next.
        if (PlayerData.GetInstance().CanShowADOnRevive)
        {
            watchAdButton.SetActive(true);
            inviteButton.SetActive(false);
            PlayerData.GetInstance().CanShowADOnRevive = false;
        }
        else
        {
            watchAdButton.SetActive(false);
            inviteButton.SetActive(true);
            PlayerData.GetInstance().CanShowADOnRevive = true;
        }
    }
	void OnSuccess ()
	{
		messagePanel.gameObject.SetActive (true);
		messagePanel.Message.text = "Success";
		// The revive itself happens only when the player closes the success message.
		messagePanel.CloseButton.onClick.AddListener(ReviveOnSuccess);  
	}
	void OnFailure ()
	{
		messagePanel.gameObject.SetActive (true);
		messagePanel.Message.text = "Oops! Something went wrong. \n Please try again";
		messagePanel.CloseButton.onClick.AddListener (ResumeOnFailure);
	}
	void ResumeOnFailure ()
	{
		// Restores normal time but leaves the revive panel open, so the countdown continues.
		Time.timeScale = 1f;  //Continue on soomla revive
        messagePanel.CloseButton.onClick.RemoveAllListeners();
	}
	void ReviveOnSuccess ()
	{
		Time.timeScale = 1f;      //Continue on soomla revive
        messagePanel.CloseButton.onClick.RemoveAllListeners();
		// Uses base.OnClose so the revive-close event isn't dispatched on a successful revive.
		base.OnClose ();
		canRunTimer = false;
		LeanTween.delayedCall (0.5f, SuccessfulReviveActionOnInvite);
	}
    private void OnInviteCancelled(Provider arg1, string arg2)     //cancelled invite
    {
        Time.timeScale = 1f; 
    }

    private void OnInviteFailed(Provider provider, string message, string payload)  // failed invite
    {
        OnFailure();
    }

    private void OnInviteFinished(Provider arg1, string arg2, List<string> arg3, string arg4)   //used invite           (give revive)
    {
        OnSuccess();
    }

    private void OnLoginFailed(Provider arg1, string arg2, string arg3)
    {
        //LOGIN FAILED
       OnFailure();
    }

    private void OnLoginCancelled(Provider arg1, string arg2)
    {
        //LOGIN CANCELED
         Time.timeScale = 1f;
    }

    void Initialize ()
	{
		StartCoroutine (OnOpenAnimation ());
		timer = 0f;
		droplets.text = PlayerData.GetInstance ().Droplets.ToString ();
		SetReviveCost ();
	}

	void SetReviveCost ()
	{
		string text = string.Empty;
		text += reviveCost.ToString ();
		reviveCostText.text = text;
	}

	IEnumerator InitializeTimer ()
	{
        // Resets on every enable, so each opening gets a fresh countdown.
        canRunTimer = true;
		while (timer < maxReviveTime)
		{
            if (!canRunTimer)
                break;
			RunTimer ();
			yield return null;
		}
        // Closes only when the time ran out; a revive that stopped the loop has already closed the
        // panel.
        if(canRunTimer)
		    OnClose ();
	}
	void RunTimer ()
	{
		// Uses scaled delta time, so the countdown stands still while Time.timeScale is 0. After
		// 2.5 seconds the fill is 2.5 / 5 = 0.5.
		timer += Time.deltaTime;
		timerSlider.fillAmount = timer / maxReviveTime;
	}

   
	/// <summary>
	/// The revive-close event is dispatched only through this path: when the timer expires or a
	/// close button calls it.
	/// </summary>
	public override void OnClose ()
	{
		base.OnClose ();
		EventManager.GetInstance ().DispatchOnReviveClose ();
	}
	public void OnRevive ()
	{
		TryRevive ();
	}
	void SuccessfulReviveAction ()
	{
		StopCoroutine (InitializeTimer ());
		// Droplets are deducted only on a paid revive; the invite and ad path in
		// SuccessfulReviveActionOnInvite charges nothing but still raises the cost.
		PlayerData.GetInstance ().Droplets -= reviveCost;
		reviveCost++;
		SetCount (droplets, PlayerData.GetInstance ().Droplets);
		SetReviveCost ();
		EventManager.GetInstance ().DispatchOnRevive ();
	}
	void SuccessfulReviveActionOnInvite ()
	{
		StopCoroutine (InitializeTimer ());
		reviveCost++;
		SetReviveCost ();
		EventManager.GetInstance ().DispatchOnRevive ();
	}
	void MessagePopup (string _message)
	{
		messagePanel.gameObject.SetActive (true);
		messagePanel.Message.text = _message;
	}
	void TryRevive ()
	{
		// Taps after the countdown has finished are ignored.
		if (timer >= maxReviveTime)
			return;
		int availableDroplets = PlayerData.GetInstance ().Droplets;
		// With 3 droplets and a cost of 2, the revive goes ahead; with a cost of 4, the shortage
		// message appears and the timer keeps running.
		if (availableDroplets >= reviveCost)
		{
			base.OnClose ();
			canRunTimer = false;
			LeanTween.delayedCall (0.5f, SuccessfulReviveAction);
		}
        else
        {
            MessagePopup("Not enough droplets!");
        }
	}
}
