namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The gender is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The user is male.
        /// </summary>
        Male = 1,

        /// <summary>
        /// The user is female.
        /// </summary>
        Female = 2
    }

    /// <summary>
    /// Native ad built-in template types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A template defined by the client.
        /// </summary>
        CustomTemplate
    }
}
