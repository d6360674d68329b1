/*
 * Request adding a category id and a page number, both kept as strings.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0803 : RequestBase
    {
        public string categoryId { get; set; } = "";

        public string page { get; set; } = "";
    }
}
