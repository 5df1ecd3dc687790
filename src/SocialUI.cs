/*
 * Drives the Facebook invite and share buttons through Soomla Profile and the SocialIntegration
 * helper, and shows an automatic message panel while an action runs. While enabled it listens to
 * Soomla's static invite, login and social-action events. Every failed, cancelled or finished
 * outcome except a successful login closes that panel. Inviting while logged out first starts a
 * Facebook login and records "Invite" in faceBookLoginPurpose, so the login-finished callback can
 * continue into the invite. Without an internet connection, both buttons show the manual panel
 * with a retry message instead.
 */
using UnityEngine;
using Soomla.Profile;
using System.Collections.Generic;
using UnityEngine.UI;

public class SocialUI : MonoBehaviour
{


    #region VARIABLES

    [SerializeField]
    private MessagePanel messagePanelAuto;
    [SerializeField]
    private MessagePanel messagePanelManual;
    private GameObject shareScreen;


    /// <summary>
    /// Empty means no action is pending after login; "Invite" means OnInviteFriends started a login
    /// and the invite should follow once that login finishes.
    /// </summary>
    private string faceBookLoginPurpose = string.Empty;

	#endregion


    #region  Mono Behaviour Methods

    private void Start()
    {

    }


    /// <summary>
    /// Things to do when this object is disabled.
    /// </summary>
    protected void OnDisable()
    {
        // The Soomla events are static, so handlers must be removed here or they would stay
        // attached after this object is disabled.
        ProfileEvents.OnInviteFinished -= OnInviteFinished;
        ProfileEvents.OnInviteFailed -= OnInviteFailed;
        ProfileEvents.OnInviteCancelled -= OnInviteCancelled;

        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLoginFailed -= OnLoginFailed;
        ProfileEvents.OnLoginCancelled -= OnLoginCancelled;

        ProfileEvents.OnSocialActionFinished -= OnSocialActionFinished;
        ProfileEvents.OnSocialActionFailed -= OnSocialActionFailed;
        ProfileEvents.OnSocialActionCancelled -= OnSocialActionCancelled;
    }

    /// <summary>
    /// Things to do when this object is enabled.
    /// </summary>
    protected void OnEnable()
    {
        ProfileEvents.OnInviteFinished += OnInviteFinished;
        ProfileEvents.OnInviteFailed += OnInviteFailed;
        ProfileEvents.OnInviteCancelled += OnInviteCancelled;

        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLoginFailed += OnLoginFailed;
        ProfileEvents.OnLoginCancelled += OnLoginCancelled;

        ProfileEvents.OnSocialActionFinished += OnSocialActionFinished;
        ProfileEvents.OnSocialActionFailed += OnSocialActionFailed;
        ProfileEvents.OnSocialActionCancelled += OnSocialActionCancelled;
    }

	#endregion


    #region PRIVATE_METHODS

    private void OnFacebookLogin()
    {
        // Only the invite purpose is handled; any other value leaves the finished login with no
        // follow-up.
        if (faceBookLoginPurpose == "Invite")
        {
            StartCoroutine(SocialIntegration.GetInstance().InviteFriendsOnFacebook());
        }
    }

	#endregion


	#region  BUTTON_CALLBACKS

    public void OnInviteFriends()
    {
        // The panel is shown before the connection check; the offline path closes it again through
        // OnOfflineClick.
        messagePanelAuto.gameObject.SetActive(true);
        // Clears any purpose left over from an earlier attempt, so an old value cannot trigger an
        // invite on an unrelated login.
        faceBookLoginPurpose = string.Empty;
        if (SocialIntegration.CheckForInternetConnection() == false)
        {
            OnOfflineClick();
            return;
        }

        Time.timeScale = 0;
        // An existing Facebook session goes straight to the invite; otherwise the invite is
        // deferred until OnLoginFinished.
        if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK) == true)
        {
            StartCoroutine(SocialIntegration.GetInstance().InviteFriendsOnFacebook());
        }
        else
        {
            SocialIntegration.GetInstance().FacebookLogin();
            faceBookLoginPurpose = "Invite";
        }
    }

    public void OnMultiShare()
    {
        if (SocialIntegration.CheckForInternetConnection() == false)
        {
            OnOfflineClick();
            return;
        }

        // The player's high score is the value passed into the share.
        int _score = PlayerData.GetInstance().HighScore;
        StartCoroutine(SocialIntegration.GetInstance().MultiShare(_score));
    }


    private void OnOfflineClick()
    {
        // Closes the automatic panel first, so only the manual retry message stays visible.
        messagePanelAuto.OnClose();

        messagePanelManual.gameObject.SetActive(true);
        messagePanelManual.Message.text = "Check internet connection \n and try again";
    }

	#endregion


    #region CUST_METHODS

    /// <summary>
    /// Each outcome handler here only closes the automatic panel and ignores its arguments.
    /// </summary>
    private void OnInviteFailed(Provider provider, string message, string payload)
    {
        messagePanelAuto.OnClose();
    }

    private void OnSocialActionFinished(Provider provider, SocialActionType actionType, string payload)
    {
        messagePanelAuto.OnClose();
    }


    private void OnSocialActionFailed(Provider provider, SocialActionType actionType, string message, string payload)
    {
        messagePanelAuto.OnClose();
    }

    private void OnSocialActionCancelled(Provider arg1, SocialActionType arg2, string arg3)
    {
        messagePanelAuto.OnClose();
    }

    private void OnInviteFinished(Provider arg1, string arg2, List<string> arg3, string arg4)
    {
        messagePanelAuto.OnClose();
    }

    private void OnInviteCancelled(Provider arg1, string arg2)
    {
        messagePanelAuto.OnClose();
    }

    private void OnLoginFinished(UserProfile userProfileJson, string payload)
    {
        // Logins through other providers do nothing here.
        if (userProfileJson.Provider == Provider.FACEBOOK)
        {
            OnFacebookLogin();
        }
    }


    private void OnLoginFailed(Provider arg1, string arg2, string arg3)
    {
        messagePanelAuto.OnClose();
    }


    private void OnLoginCancelled(Provider arg1, string arg2)
    {
        messagePanelAuto.OnClose();
    }
	#endregion
}
