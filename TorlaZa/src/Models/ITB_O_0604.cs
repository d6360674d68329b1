/*
 * Request naming compId and saleRecNo. memberToken has its own storage and starts empty.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0604 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
    }
}
