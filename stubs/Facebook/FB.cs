// Stand-in for the sign-in and sharing service (Facebook.Unity): initialization and login succeed,
// and a share prints what is shared and answers with a result neither cancelled nor failed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public static class FB
    {
        class Result : ILoginResult, IShareResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get; set; }
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Marks the SDK initialized and calls onInitComplete at once, in the same call; the real
        /// FB.Init finishes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) {
                onInitComplete();
            }
        }

        public static void ActivateApp() { }

        /// <summary>
        /// Logs in at once with no dialog, answering synchronously with no error and not cancelled,
        /// unlike the real login.
        /// </summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = true;
            if (callback != null) {
                callback(new Result { RawResult = "{\"permissions\":\"" + string.Join(",", permissions) + "\"}" });
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("[share] " + contentURL + " " + contentTitle + " " + contentDescription + " " + photoURL);
            if (callback != null) {
                callback(new Result { RawResult = "{\"postId\":\"1\"}" });
            }
        }
    }
}
