/*
 * Holds a push message's title, body, type and link; all four default to null.
 */
namespace TorlaZa.Models
{
    public class FCMCloudMessage
    {
        public string title { get; set; }
        public string body { get; set; }
        public string type { get; set; }
        public string link { get; set; }
    }
}
