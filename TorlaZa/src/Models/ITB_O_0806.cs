/*
 * Request carrying one entry's company, product, detail, type, quantity, pickup and return times
 * and shopCartId, every value a string, with memberToken overridden to start as "".
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0806 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";

        public string compId { get; set; } = "";

        public string productId { get; set; } = "";

        public string detailId { get; set; } = "";

        public string type { get; set; } = "";

        public string qty { get; set; } = "";

        public string pickupTime { get; set; } = "";

        public string returnTime { get; set; } = "";

        public string shopCartId { get; set; } = "";
    }
}
