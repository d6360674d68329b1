/*
 * Request naming one ticket. memberToken is an auto-property with its own empty default, so it
 * does not use the base storage.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0510 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string tktNo { get; set; } = "";
    }
}
