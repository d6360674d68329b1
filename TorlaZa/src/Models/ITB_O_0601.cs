/*
 * Paged request. pageIndex starts at "1", the two search-time strings start empty, and memberToken
 * forwards to the base.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0601 : ITB_O_0000
    {
        public override string memberToken { get => base.memberToken; set => base.memberToken = value; }
        public string pageIndex { get; set; } = "1";
        public string searchTimeS { get; set; } = "";
        public string searchTimeE { get; set; } = "";
    }
}
