/*
 * Defines a request by deviceOs that returns status, version and review strings.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0406 : RequestBase
    {
        public string deviceOs { get; set; } = "";
    }

    public class ITB_O_0406R : ITB_O_0000R
    {
        public string status { get; set; } = "";
        public string version { get; set; } = "";
        /// <summary>
        /// Holds the literal text "Nan", not a number, until something assigns it.
        /// </summary>
        public string review { get; set; } = "Nan";
    }
}
