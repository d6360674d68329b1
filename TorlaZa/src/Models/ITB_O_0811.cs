/*
 * Request adding a page string next to the overridden memberToken.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0811 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";

        public string page { get; set; } = "";
    }
}
