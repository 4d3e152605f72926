// Stands in for the Facebook SDK for Unity (Facebook.Unity): Init succeeds, nobody is logged in and
// a login answers cancelled, unless a test's own call FBStandIn.LogInNextAs names the user the next
// login signs in, or the setting FACEBOOK_USER the user every login signs in. Logins are recorded in
// FBStandIn.Logins, shares in FBStandIn.Shares (answered success).
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        internal AccessToken(string userId)
        {
            UserId = userId;
            TokenString = Guid.NewGuid().ToString("N");
        }
    }

    internal class Result : ILoginResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Here onInitComplete runs before Init returns and onHideUnity is never called, while the
        /// SDK calls onHideUnity when its own views show or hide over the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            FBStandIn.Touch();
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing in this stub, while the SDK logs an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// permissions are ignored: a named user gets a token with nothing asked, while the SDK
        /// requests these read permissions during login.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string userId = FBStandIn.nextUser ?? Environment.GetEnvironmentVariable("FACEBOOK_USER");
            FBStandIn.nextUser = null;
            FBStandIn.Logins.Add(string.IsNullOrEmpty(userId) ? "cancelled" : userId);
            Result result = new Result();
            if (string.IsNullOrEmpty(userId))
            {
                result.Cancelled = true;
                result.RawResult = "{\"cancelled\":true}";
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(userId);
                result.AccessToken = AccessToken.CurrentAccessToken;
                result.RawResult = "{\"user_id\":\"" + userId + "\"}";
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// No share dialog is shown and every share answers success at once, while the SDK opens
        /// its share dialog, which can come back cancelled or with an error.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            FBStandIn.Shares.Add(contentURL + "|" + contentTitle + "|" + contentDescription);
            callback?.Invoke(new Result { RawResult = "{}" });
        }
    }

    // The stand-in's own controls for tests.
    public static class FBStandIn
    {
        public static readonly List<string> Logins = new List<string>();
        public static readonly List<string> Shares = new List<string>();
        internal static string nextUser;

        static FBStandIn()
        {
            UnityEngine.EngineHost.ResetHooks += () =>
            {
                Logins.Clear();
                Shares.Clear();
                nextUser = null;
                FB.IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        internal static void Touch()
        {
        }

        // The next login signs this user in (once).
        public static void LogInNextAs(string userId)
        {
            nextUser = userId;
        }
    }
}
