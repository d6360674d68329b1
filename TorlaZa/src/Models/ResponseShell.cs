/*
 * Wraps a response whose payload arrives as one string in response_data.
 */
namespace TorlaZa.Models {
    public class ResponseShell {
        public string response_data { get; set; }
    }
}
