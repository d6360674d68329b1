namespace TorlaZa.Models
{
    /// <summary>
    /// 推播開關
    /// </summary>
    public class ITB_O_0118 : ITB_O_0000
    {
        //1:開 0:關
        public string notice_status { get; set; } = "";
    }
}
