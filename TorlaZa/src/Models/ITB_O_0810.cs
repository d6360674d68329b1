/*
 * Request adding a saleRecNo string next to the overridden memberToken.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0810 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";

        public string saleRecNo { get; set; } = "";
    }
}
