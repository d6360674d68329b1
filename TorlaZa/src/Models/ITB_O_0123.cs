/*
 * QR-code check-in request; companions and qrCode are both sent as strings.
 */
namespace TorlaZa.Models
{
    /// <summary>
    /// 掃描QRCode登記
    /// </summary>
    public class ITB_O_0123 : ITB_O_0000
    {
        //同行人數
        public string companions { get; set; } = "";
        public string qrCode { get; set; } = "";
    }
}
