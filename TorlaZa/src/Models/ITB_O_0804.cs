/*
 * Request adding one item id string to RequestBase.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0804 : RequestBase
    {
        public string id { get; set; } = "";
    }
}
