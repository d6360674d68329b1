/*
 * Request pairing one card's cardToken with a memberToken copied from the current login when the
 * object is constructed.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0703 : RequestBase
    {
        /// <summary>
        /// 會員token
        /// </summary>
        public string memberToken { get; set; } = PRISALIN.Support.DataCentre.Instance.LoginInfo.MemberToken;
        public string cardToken { get; set; } = "";
    }
}
