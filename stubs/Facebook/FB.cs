// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: it initialises at once, logs in with the user id
// in the setting FACEBOOK_USER_ID (no setting: the login fails), and its share and invite report success.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }

    sealed class Result : ILoginResult, IShareResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// onHideUnity is never called in this stub; the Facebook SDK calls it when its own dialogs
        /// cover or uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing in this stub, while the Facebook SDK logs an app-activation event for its
        /// analytics.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var id = Environment.GetEnvironmentVariable("FACEBOOK_USER_ID");
            var result = new Result();
            if (string.IsNullOrEmpty(id)) result.Error = "No Facebook user is set";
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken { UserId = id };
                result.ResultDictionary["user_id"] = id;
            }
            callback?.Invoke(result);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            callback?.Invoke(new Result { ResultDictionary = { ["posted"] = link?.ToString() } });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                callback?.Invoke(new Result { ResultDictionary = { ["invited"] = appLinkUrl?.ToString() } });
            }
        }
    }

    public static class Utilities
    {
        public static string ToJson(IDictionary<string, object> dictionary) =>
            "{" + string.Join(",", dictionary.Select(kv => $"\"{kv.Key}\":\"{kv.Value}\"")) + "}";
    }
}
