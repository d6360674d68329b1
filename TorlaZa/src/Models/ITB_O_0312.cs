/*
 * Defines a status query for one sale record. The response returns isPay, a status string and a
 * popup message.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0312 : ITB_O_0000
    {
        public override string memberToken { get; set; } = "";
        public string saleRecNo { get; set; } = "";
    }

    public class ITB_O_0312R : ITB_O_0000R
    {
        public bool isPay { get; set; }
        public string status { get; set; } = "";
        public string popupMsg { get; set; } = "";
    }
}
