/*
 * Defines a request sending a category and an id. The response adds no fields.
 */
using TorlaZa.ViewModels;

namespace TorlaZa.Models
{
    public class ITB_O_0411 : RequestBase
    {
        public string category { get; set; } = "";
        public string id { get; set; } = "";
    }

    public class ITB_O_0411R : ITB_O_0000R
    {
    }
}
