/*
 * Response adding a refund result code and its message text, both as strings.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0815R : ITB_O_0000R
    {
        public string refundResult { get; set; } = "";

        public string refundResultMsg { get; set; } = "";
    }
}
