namespace PrivaLix
{
    /// <summary>
    /// Options for loading Rewarded Ads.
    /// </summary>
    public class MTRewardedAdOptions
    {
        /// <summary>
        /// Optional. Overrides custom data values defined in ad unit.
        /// </summary>
        public string CustomData { get; set; }

        /// <summary>
        /// optional unique user id if such information is available.
        /// </summary>
        public string UserId { get; set; }
    }
}
