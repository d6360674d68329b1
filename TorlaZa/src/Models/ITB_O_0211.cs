namespace TorlaZa.Models
{
    /// <summary>
    /// 公告設為已讀, one request per bulletin.
    /// </summary>
    public class ITB_O_0211 : ITB_O_0000
    {
        public string id { get; set; } = "";
    }

    public class ITB_O_0211R : ITB_O_0000R
    {
    }
}
