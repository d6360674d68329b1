/*
 * Frequent-route reply: ITB_O_0113R wraps a list of ITB_O_0113R_Data, each one route with its
 * operator, stations, time, weekdays and reminder, all kept as strings.
 */
using System.Collections.Generic;

namespace TorlaZa.Models
{
    public class ITB_O_0113R : ITB_O_0000R
    {
        /// <summary>
        /// The list starts empty rather than null.
        /// </summary>
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //常用路線列表
        public List<ITB_O_0113R_Data> list { get; set; } = new List<ITB_O_0113R_Data>();
    }

    /// <summary>
    /// Station names arrive as "Area&amp;Station".
    /// </summary>
    public class ITB_O_0113R_Data
    {
        /// <summary>
        /// id names the route, the value ITB_O_0114 sends.
        /// </summary>
        public string id { get; set; } = "";
        //業者代碼, 空字串為所有業者
        public string compId { get; set; } = "";
        public string compName { get; set; } = "";
        public string compLogo { get; set; } = "";
        //起站
        public string begStnName { get; set; } = "";
        //迄站
        public string endStnName { get; set; } = "";
        //出發時間
        public string schTime { get; set; } = "";
        //重複 MON~SUN
        public string week { get; set; } = "";
        //提醒
        public string remind { get; set; } = "";
    }
}
