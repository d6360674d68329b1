/*
 * Request that overrides memberToken with its own property starting as "" and adds nothing else.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0805 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
    }
}
