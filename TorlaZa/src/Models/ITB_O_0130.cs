using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// 刪除帳號
    /// </summary>
    public class ITB_O_0130 : ITB_O_0000
    {
        //刪除原因
        public List<string> reason { get; set; } = new List<string>();
    }
}
