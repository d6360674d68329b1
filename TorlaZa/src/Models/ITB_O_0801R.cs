using System.Collections.Generic;

namespace TorlaZa.Models
{
    /// <summary>
    /// list is empty by default when the response omits it.
    /// </summary>
    public class ITB_O_0801R : ITB_O_0000R
    {
		/// <summary>
		/// 預設為　　空字串 ： 無需更新
		/// soft：軟更新。Action顯示 值為　「更新」
		/// hard：硬更新。Action顯示 值為　「離開」
		/// </summary>
		public List<ITB_O_0801R_Data> list { get; set; } = new List<ITB_O_0801R_Data>();
    }
}
