namespace SELREBEX.Foundation.Member.DataContracts.Content
{
    /// <summary>
    /// This interface is then used by the CarouselView to bind.
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// Member names contain underscores, so bindings must use these exact names.
        /// </summary>
        string Title { get; set; }
        string Page_Name { get; set; }
        string Image_Name { get; set; }
    }
}
