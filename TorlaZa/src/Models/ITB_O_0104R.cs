/*
 * Adds memberToken and Phone to the base response. The JsonProperty attribute binds Phone to the
 * JSON key phone under Newtonsoft.Json, and all four strings default to empty.
 */
using Newtonsoft.Json;

namespace TorlaZa.Models
{
    public class ITB_O_0104R : ITB_O_0000R
    {
        public override string result { get; set; } = "";
        public override string message { get; set; } = "";
        //token
        public string memberToken { get; set; } = "";
        //phone
        [JsonProperty("phone")]
        public string Phone { get; set; } = "";
    }
}
