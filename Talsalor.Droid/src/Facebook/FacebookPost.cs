namespace Talsalor.Droid.Facebook
{
    /// <summary>
    /// A link post to share: its title, description and the link.
    /// </summary>
    public class FacebookPost
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ContentUrl { get; set; }
    }
}
