using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// 刪除常用路線
    /// </summary>
    public class ITB_O_0116 : ITB_O_0000
    {
        //常用路線編號列表
        public List<string> ids { get; set; } = new List<string>();
    }
}
