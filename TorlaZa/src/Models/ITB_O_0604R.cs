/*
 * Response holding SaleRecNo, saleTime, billId, billDate and note, plus productList entries. Each
 * entry has productName, ecCost, count, amount and pNote. Every value is a string that starts as
 * string.Empty, so amounts and counts arrive unparsed.
 */
using System.Collections.Generic;
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0604R : ITB_O_0000R
    {
        public string SaleRecNo { get; set; } = string.Empty;
        public string saleTime { get; set; } = string.Empty;
        public string billId { get; set; } = string.Empty;
        public string billDate { get; set; } = string.Empty;
        public string note { get; set; } = string.Empty;
        public List<ITB_O_0604R_Data> productList { get; set; } = new List<ITB_O_0604R_Data>();
    }
    public class ITB_O_0604R_Data : BaseBindableClass
    {
        public string productName { get; set; } = string.Empty;
        public string ecCost { get; set; } = string.Empty;
        public string count { get; set; } = string.Empty;
        public string amount { get; set; } = string.Empty;
        public string pNote { get; set; } = string.Empty;
    }
}
