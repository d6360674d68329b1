namespace TorlaZa.Models
{
    /// <summary>
    /// 更新會員資料
    /// </summary>
    public class ITB_O_0111 : ITB_O_0000
    {
        public string email { get; set; } = "";
        //姓名
        public string name { get; set; } = "";
        //性別 1:男 2:女
        public string sex { get; set; } = "";
        //生日(yyyy/MM/dd)
        public string birthday { get; set; } = "";
        //縣市
        public string city { get; set; } = "";
        //鄉鎮區
        public string district { get; set; } = "";
        //地址
        public string address { get; set; } = "";
        //大頭照(base64)
        public string photo { get; set; } = "";
        //證件類型
        public string idKind { get; set; } = "";
        //證件號碼
        public string idNum { get; set; } = "";
    }
}
