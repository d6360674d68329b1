/*
 * Request adding type and orderId; memberToken here forwards to the base property instead of
 * declaring its own storage, so its default comes from the base.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0815 : ITB_O_0000
    {
        public override string memberToken
        {
            get => base.memberToken;
            set => base.memberToken = value;
        }

        public string type { get; set; } = "";

        public string orderId { get; set; } = "";
    }
}
