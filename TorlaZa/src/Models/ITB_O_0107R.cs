namespace TorlaZa.Models
{
    /// <summary>
    /// message is shown to the user on success as well.
    /// </summary>
    public class ITB_O_0107R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
    }
}
