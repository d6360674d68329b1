/*
 * Pairs a city name with its area strings, both non-null by default.
 */
namespace TorlaZa.Models
{
    using System.Collections.Generic;

    public class AddressModel
    {
        public string City { get; set; } = "";

        public List<string> Area { get; set; } = new List<string>();
    }
}
