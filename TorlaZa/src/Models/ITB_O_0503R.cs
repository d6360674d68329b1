/*
 * Response that adds certificateUrl, an empty string until set, to ITB_O_0000R.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0503R : ITB_O_0000R
    {
        public string certificateUrl { get; set; } = "";
    }
}
