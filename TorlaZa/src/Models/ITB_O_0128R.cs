namespace TorlaZa.Models
{
    /// <summary>
    /// popupMsg is shown in a dialog when present, otherwise message.
    /// </summary>
    public class ITB_O_0128R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //彈窗訊息
        public string popupMsg { get; set; } = "";
    }
}
