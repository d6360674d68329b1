/*
 * Request adding no members to RequestBase.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0813 : RequestBase
    {
    }
}
