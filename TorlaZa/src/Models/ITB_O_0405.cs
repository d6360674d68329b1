/*
 * Defines a request with a category, a description, the sender's name, mobile and email, and the
 * device model, OS and version. The response adds no fields.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0405 : RequestBase
    {
        public string categoryId { get; set; } = "";
        public string description { get; set; } = "";
        public string name { get; set; } = "";
        public string mobile { get; set; } = "";
        public string email { get; set; } = "";
        public string deviceModel { get; set; } = "";
        public string deviceOs { get; set; } = "";
        public string deviceVersion { get; set; } = "";
    }

    public class ITB_O_0405R : ITB_O_0000R
    {
    }
}
