/*
 * Request whose memberToken is copied from DataCentre's current login when the object is
 * constructed, not when it is sent.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0701 : RequestBase
    {
        /// <summary>
        /// 會員token
        /// </summary>
        public string memberToken { get; set; } = PRISALIN.Support.DataCentre.Instance.LoginInfo.MemberToken;
    }
}
