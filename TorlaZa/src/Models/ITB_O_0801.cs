/*
 * Request with no members beyond those inherited from RequestBase.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0801 : RequestBase
    {
    }
}
