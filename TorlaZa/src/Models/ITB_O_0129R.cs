namespace TorlaZa.Models
{
    /// <summary>
    /// list is an array: the caller reads Length and indexes it.
    /// </summary>
    public class ITB_O_0129R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //原因列表
        public string[] list { get; set; } = new string[0];
    }
}
