/*
 * Request with memberToken and one shopCartId, both starting as empty strings.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0807 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";

        public string shopCartId { get; set; } = "";
    }
}
