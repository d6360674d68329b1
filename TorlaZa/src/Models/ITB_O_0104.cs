/*
 * Request carrying only openType and openId, both empty strings by default.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0104 : RequestBase
    {
        //登入類型
        public string openType { get; set; } = "";
        //使用者唯一ID
        public string openId { get; set; } = "";
    }
}
