// A plain stand-in for Soomla Profile's Facebook sign-in (Soomla, Soomla.Profile, Soomla.Store): no
// network or Facebook is reached. A login signs in a local profile and an invite is reported sent,
// each answer on a later frame as the phone's dialog would give it; with Fails set, both fail.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
    /// <summary>Only the namespace is used.</summary>
    public static class SoomlaUtils { }
}

namespace Soomla.Store
{
    /// <summary>Only the namespace is used; no store is called.</summary>
    public static class SoomlaStore { }
}

namespace Soomla.Profile
{
    public enum Provider { FACEBOOK }

    public enum SocialActionType { }

    public class UserProfile
    {
        public Provider Provider;
        public string ProfileId, Username;
    }

    public static class ProfileEvents
    {
        public static Action<UserProfile, string> OnLoginFinished = delegate { };
        public static Action<Provider, string, string> OnLoginFailed = delegate { };
        public static Action<Provider, string> OnLoginCancelled = delegate { };
        public static Action<Provider, string, List<string>, string> OnInviteFinished = delegate { };
        public static Action<Provider, string, string> OnInviteFailed = delegate { };
        public static Action<Provider, string> OnInviteCancelled = delegate { };
        public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate { };
        public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate { };
        public static Action<Provider, SocialActionType, string> OnSocialActionCancelled = delegate { };
    }

    public static class SoomlaProfile
    {
        static readonly Dictionary<Provider, UserProfile> loggedIn = new Dictionary<Provider, UserProfile>();
        /// <summary>When set, logins and invites fail.</summary>
        public static bool Fails;

        public static void Initialize() { Debug.Log("SoomlaProfile initialized"); }
        public static bool IsLoggedIn(Provider provider) => loggedIn.ContainsKey(provider);
        public static void Logout(Provider provider) { loggedIn.Remove(provider); }

        public static void Login(Provider provider, string payload = "")
        {
            Host.Later(0f, () =>
            {
                if (Fails)
                {
                    ProfileEvents.OnLoginFailed(provider, "Login failed", payload);
                    return;
                }
                string device = SystemInfo.deviceUniqueIdentifier;
                var profile = new UserProfile { Provider = provider, ProfileId = "fb-" + device, Username = "Player-" + device };
                loggedIn[provider] = profile;
                ProfileEvents.OnLoginFinished(profile, payload);
            }, true);
        }

        public static void Invite(Provider provider, string inviteMessage, string dialogTitle = null, string payload = "")
        {
            Host.Later(0f, () =>
            {
                if (Fails) ProfileEvents.OnInviteFailed(provider, "Invite failed", payload);
                else ProfileEvents.OnInviteFinished(provider, "request-1", new List<string> { "friend-1" }, payload);
            }, true);
        }

        internal static void Reset()
        {
            loggedIn.Clear();
            Fails = false;
        }
    }
}
