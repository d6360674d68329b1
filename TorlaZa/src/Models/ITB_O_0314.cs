/*
 * Defines a request for one ticket, by company, sale record, ticket number, schedule number and
 * time. The response returns a note and a status.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0314 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string compId { get; set; } = "";
        public string saleRecNo { get; set; } = "";
        public string tktNo { get; set; } = "";
        public string schNo { get; set; } = "";
        public string schTime { get; set; } = "";
    }

    public class ITB_O_0314R : ITB_O_0000R
    {
        public string note { get; set; } = "";
        public string status { get; set; } = "";
    }
}
