namespace Facebook.Unity
{
    using UnityEngine;

    /// <summary>
    /// Method signature for a callback that will be called by FB.Init
    /// </summary>
    /// <remarks>
    /// This callback method is optional, but necessary if you
    /// need to pause your game (e.g. I.E. freeze the game or set timeScale to zero)
    /// </remarks>
    /// <example>
    /// <code>
    /// void Awake()
    /// {
    ///     FB.Init(this.OnInitComplete, this.OnHideUnity);
    /// }
    ///
    /// private void OnHideUnity(bool isUnityShown)
    /// {
    ///     if (isUnityShown) {
    ///         Time.timeScale = 1;
    ///     } else {
    ///         Time.timeScale = 0;
    ///     }
    /// }
    /// </code>
    /// </example>
    /// <param name="isUnityShown">Will be true if Unity is shown</param>
    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// Method signature for a callback from our dialog and API calls
    /// </summary>
    /// <example>
    /// <code>
    /// public void CalledFromUI()
    /// {
    ///     FB.FeedShare(
    ///         string.Empty,
    ///         new System.Uri("http://connect.facebook.net/en_US/fbsdk/logo.png"),
    ///         "Unity SDK",
    ///         new System.Uri("http://u3d.as/6N"),
    ///         "Awesome Unity Game",
    ///         "Unity Rocks!",
    ///         "Join to play Awesome Unity Game",
    ///         this.HandleResult);
    /// }
    ///
    /// void HandleResult(IResult result)
    /// {
    ///     if (result == null)
    ///     {
    ///         LogView.AddLog("Null Response");
    ///         return;
    ///     }
    ///
    ///     LogView.AddLog(result.ToString());
    ///
    ///     if (!string.IsNullOrEmpty(result.Error))
    ///     {
    ///         status = "Error - Check log for details";
    ///     }
    ///     else if (result.Cancelled)
    ///     {
    ///         status = "Cancelled - Check log for details";
    ///     }
    ///     else if (!string.IsNullOrEmpty(result.RawResult))
    ///     {
    ///         status = "Success - Check log for details";
    ///     }
    ///     else
    ///     {
    ///         status = "Empty Response\n";
    ///     }
    /// }
    /// </code>
    /// </example>
    /// <seealso cref="IResult"/>
    /// <seealso cref="IGraphResult"/>
    public delegate void FacebookDelegate<T>(T result)
        where T : IResult;
}
