/*
 * Request base that copies the member token from DataCentre's login info at construction, so later
 * logins don't update an existing request.
 */
using PRISALIN.Support;

namespace TorlaZa.Models
{
    public class ITB_O_0000 : RequestBase
    {
        public virtual string memberToken { get; set; } = "";

        public ITB_O_0000()
        {
            memberToken = DataCentre.Instance.LoginInfo.MemberToken;
        }
    }
}
