/*
 * Request and answer types that add no members to their bases.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0301 : RequestBase
    {
    }

    public class ITB_O_0301R : ITB_O_0000R
    {
    }
}
