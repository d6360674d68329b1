/*
 * Request that sends a scanned QR code to claim a reward.
 */
namespace TorlaZa.Models
{
    /// <summary>
    /// 掃描QRCode領取獎勵
    /// </summary>
    public class ITB_O_0128 : ITB_O_0000
    {
        public string qrCode { get; set; } = "";
    }
}
