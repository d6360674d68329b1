namespace TorlaZa.Models
{
    /// <summary>
    /// 取得點數紀錄
    /// </summary>
    public class ITB_O_0117 : ITB_O_0000
    {
        //查詢起始日(yyyy-MM-dd HH:mm)
        public string searchTimeS { get; set; } = "";
        //查詢截止日(yyyy-MM-dd HH:mm)
        public string searchTimeE { get; set; } = "";
    }
}
