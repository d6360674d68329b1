/*
 * Request for a single frequent route, picked by id.
 */
namespace TorlaZa.Models
{
    /// <summary>
    /// 取得單筆常用路線
    /// </summary>
    public class ITB_O_0114 : ITB_O_0000
    {
        public string id { get; set; } = "";
    }
}
