namespace Member.NativeApp.Models
{
    /// <summary>
    /// Tooltip position enum.
    /// </summary>
    public enum TooltipPosition
    {
        /// <summary>
        /// left.
        /// </summary>
        Left,

        /// <summary>
        /// top.
        /// </summary>
        Top,

        /// <summary>
        /// right.
        /// </summary>
        Right,

        /// <summary>
        /// bottom.
        /// </summary>
        Bottom,
    }
}
