/*
 * Request naming one ticket by compId, saleRecNo and tktNo. memberToken reads and writes the base
 * class property.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0505 : ITB_O_0000
    {
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string tktNo { get; set; } = "";
    }
}
