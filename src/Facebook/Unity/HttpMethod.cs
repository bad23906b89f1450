namespace Facebook.Unity
{
    /// <summary>
    /// HTTP method to use for an API call
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Use GET when you are requesting information from the API
        /// </summary>
        GET,

        /// <summary>
        /// Use POST when you are needing to provide data to the API
        /// </summary>
        POST,

        /// <summary>
        /// Use DELETE when you are wanting to remove data the API
        /// </summary>
        DELETE,
    }
}
