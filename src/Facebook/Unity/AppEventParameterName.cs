namespace Facebook.Unity
{
    /// <summary>
    /// Abstract representation of Facebook App Event parameter names
    /// </summary>
    /// <remarks>
    /// Use these if you're not using the Facebook SDK for Unity prefab to initialize the SDK.
    /// </remarks>
    /// <seealso cref="Facebook.Unity.FB"/>
    public static class AppEventParameterName
    {
        /// <summary>
        /// Parameter key used to specify an ID for the specific piece of content being logged about.
        /// </summary>
        /// <remarks>
        /// Could be an EAN, article identifier, etc., depending on the nature
        /// of the app.
        /// </remarks>
        public const string ContentID = "fb_content_id";

        /// <summary>
        /// Parameter key used to specify a generic content type/family for the logged event, e.g.
        /// "music", "photo", "video".  Options are app-specific.
        /// </summary>
        /// <remarks>
        /// Options are app-specific
        /// </remarks>
        public const string ContentType = "fb_content_type";

        /// <summary>
        /// Parameter key used to specify currency used with logged event
        /// </summary>
        /// <remarks>
        /// E.g. "USD", "EUR", "GBP".  See ISO-4217 for specific values.
        /// </remarks>
        public const string Currency = "fb_currency";

        /// <summary>
        /// Parameter key used to specify a description appropriate for the logged event
        /// </summary>
        /// <remarks>
        /// E.g. the name of the specific level achieved in a game.
        /// </remarks>
        public const string Description = "fb_description";

        /// <summary>
        /// Parameter key used to specify the level achieved in a game, in cases where the level is
        /// not necessarily part of the content identifier.
        /// </summary>
        public const string Level = "fb_level";

        /// <summary>
        /// Parameter key used to specify the maximum rating available on the rating scale
        /// </summary>
        /// <remarks>
        /// E.g. 1, 5, 10.
        /// </remarks>
        public const string MaxRatingValue = "fb_max_rating_value";

        /// <summary>
        /// Parameter key used to specify how many items are being processed for an
        /// <see cref="Facebook.Unity.AppEventName"/>.AddedToCart or InitiateCheckout event.
        /// </summary>
        public const string NumItems = "fb_num_items";

        /// <summary>
        /// Parameter key used to specify whether the user has indicated a willingness to have their
        /// payment information accessible for a given action. Used in conjunction with
        /// AppEvent.PaymentInfoAvailable()
        /// </summary>
        public const string PaymentInfoAvailable = "fb_payment_info_available";

        /// <summary>
        /// Parameter key used to specify the method the user has used to register
        /// </summary>
        /// <remarks>
        /// E.g. "Facebook", "email", "Twitter".
        /// </remarks>
        public const string RegistrationMethod = "fb_registration_method";

        /// <summary>
        /// Parameter key used to specify the string provided by the user for a search operation.
        /// </summary>
        public const string SearchString = "fb_search_string";

        /// <summary>
        /// Parameter key used to specify whether the activity being measured succeeded or not.
        /// </summary>
        public const string Success = "fb_success";
    }
}
