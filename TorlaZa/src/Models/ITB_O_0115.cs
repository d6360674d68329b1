namespace TorlaZa.Models
{
    /// <summary>
    /// 新增/修改常用路線. An empty Id adds a new route.
    /// </summary>
    public class ITB_O_0115 : ITB_O_0000
    {
        //業者代碼
        public string compId { get; set; } = "";
        //出發時間
        public string schTime { get; set; } = "";
        //起站
        public string begStnName { get; set; } = "";
        //迄站
        public string endStnName { get; set; } = "";
        //重複 MON~SUN
        public string week { get; set; } = "";
        //提醒
        public string remind { get; set; } = "";
        //常用路線編號
        public string Id { get; set; } = "";
    }
}
