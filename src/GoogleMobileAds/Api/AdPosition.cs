namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Describes the positioning used to render an AdView.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Positioned at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Positioned at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// Positioned at the top left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Positioned at the top right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// Positioned at the bottom left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Positioned at the bottom right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Positioned horizontally centered, and at the vertical center of the
        /// screen.
        /// </summary>
        Center,
    };
}
