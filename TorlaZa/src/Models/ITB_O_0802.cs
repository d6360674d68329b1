/*
 * Request model adding one categoryId string to RequestBase.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0802 : RequestBase
    {
        public string categoryId { get; set; } = "";
    }
}
