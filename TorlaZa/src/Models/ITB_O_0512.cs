/*
 * Request naming one ticket. memberToken overrides with its own storage and starts empty.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0512 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string tktNo { get; set; } = "";
    }
}
