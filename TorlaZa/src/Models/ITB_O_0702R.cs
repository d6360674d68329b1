/*
 * Response carrying cardAuthUrl, which is empty until set.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0702R : ITB_O_0000R
    {
        public string cardAuthUrl { get; set; } = "";
    }
}
