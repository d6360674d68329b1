/*
 * Request that names a ticket by shareTktCode alone, plus a format type. memberToken forwards to
 * the base.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0506 : ITB_O_0000
    {
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        public string shareTktCode { get; set; } = "";
		public string type { get; set; } = ""; //憑證格式, 預設為 PDF 格式回傳 JPG
    }
}
