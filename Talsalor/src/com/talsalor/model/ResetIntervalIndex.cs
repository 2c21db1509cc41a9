namespace com.talsalor.model
{
    /// <summary>
    /// Contains  all types the limit can reset.
    /// </summary>
    public enum ResetIntervalIndex
    {
        /// <summary>
        /// The limit is reset weekly.
        /// </summary>
        Weekly,

        /// <summary>
        /// The limit is reset monthly.
        /// </summary>
        Monthly,

        /// <summary>
        /// The limit is reset daily.
        /// </summary>
        Daily
    }
}
