namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the position of an ad when it is shown on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The banner is positioned at the top of the screen, horizontally centered.
        /// </summary>
        Top,

        /// <summary>
        /// The banner is positioned at the bottom of the screen, horizontally centered.
        /// </summary>
        Bottom,

        /// <summary>
        /// The banner is positioned in the top-left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// The banner is positioned in the top-right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// The banner is positioned in the bottom-left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// The banner is positioned in the bottom-right of the screen.
        /// </summary>
        BottomRight,
    }
}
