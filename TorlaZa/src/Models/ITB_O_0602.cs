/*
 * Paged request like ITB_O_0601, but memberToken has its own storage and no initializer, so it is
 * null until set.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0602 : ITB_O_0000
    {
        public override string memberToken { get; set; }
        public string pageIndex { get; set; } = "1";
        public string searchTimeS { get; set; } = "";
        public string searchTimeE { get; set; } = "";
    }
}
