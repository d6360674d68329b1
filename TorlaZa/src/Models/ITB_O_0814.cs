/*
 * Request adding a companyId and a page number, both as strings.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0814 : RequestBase
    {
        public string companyId { get; set; } = "";

        public string page { get; set; } = "";
        
    }
}
