/*
 * Request carrying phone and pwd, each an empty string until set.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0102 : RequestBase
    {
        public string phone { get; set; } = "";
        public string pwd { get; set; } = "";
    }
}
