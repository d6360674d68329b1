namespace TorlaZa.Models
{
    /// <summary>
    /// 取得「從哪得知這個APP」選項, asked before registering.
    /// </summary>
    public class ITB_O_0121 : RequestBase
    {
    }
}
