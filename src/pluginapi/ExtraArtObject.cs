/*
 * Groups four artwork strings (logo, background, banner and disc image) for one media item.
 */
namespace MediaPlayerInterface
{
    public class ExtraArtObject
    {
        public string logo { get; set; }
        public string backgroundImage { get; set; }
        public string bannerImage { get; set; }
        public string discImage { get; set; }
    }
}
