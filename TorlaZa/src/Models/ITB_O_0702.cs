/*
 * Request with only memberToken, which is copied from the current DataCentre login when the object
 * is constructed.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0702 : RequestBase
    {
        /// <summary>
        /// 會員token
        /// </summary>
        public string memberToken { get; set; } = PRISALIN.Support.DataCentre.Instance.LoginInfo.MemberToken;
    }
}
