/*
 * Request naming one ticket by compId, saleRecNo and tktNo, plus a format type. memberToken reads
 * and writes the base property.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0503 : ITB_O_0000
    {
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string tktNo { get; set; } = "";
		public string type { get; set; } = ""; //憑證格式, 預設為 PDF 格式回傳 JPG
    }
}
