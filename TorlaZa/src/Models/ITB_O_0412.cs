/*
 * Defines a request with no fields. Its response returns status, content and separate iOS and
 * Android links.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0412 : RequestBase
    {

    }

    public class ITB_O_0412R : ITB_O_0000R
    {
        public string status { get; set; } = "";

        public string content { get; set; } = "";

        public string link_ios { get; set; } = "";

        public string link_android { get; set; } = "";
    }
}
