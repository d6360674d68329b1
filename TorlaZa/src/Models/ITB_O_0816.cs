/*
 * Request adding a page number string to RequestBase.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0816 : RequestBase
    {
        public string page { get; set; } = "";
    }
}
