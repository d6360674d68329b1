/*
 * Nested profile shape: id, name and email, plus picture.data holding size, a silhouette flag and
 * a URL, all as strings. Each level defaults to an object or an empty string, so picture.data.url
 * reads without null checks unless null is assigned.
 */
namespace TorlaZa.Models
{
    public class FacebookResponse
    {
        public string id { get; set; } = "";
        public string name { get; set; } = "";
        public string email { get; set; } = "";
        public FacebookPicture picture { get; set; } = new FacebookPicture();
    }

    public class FacebookPicture
    {
        public FacebookPictureData data { get; set; } = new FacebookPictureData();
    }

    public class FacebookPictureData
    {
        public string height { get; set; } = "";
        public string width { get; set; } = "";
        public string is_silhouette { get; set; } = "";
        public string url { get; set; } = "";
    }
}
