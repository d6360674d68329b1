/*
 * Response returning shareTktCode and shareTktUrl. ITB_O_0506 sends a shareTktCode field.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0504R : ITB_O_0000R
    {
        public string shareTktCode { get; set; } = "";
        public string shareTktUrl { get; set; } = "";
    }
}
