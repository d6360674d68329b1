// Stand-in for Android.Net.Uri (Mono.Android), parsed as Android does: the authority kept as written
// (null when absent), path segments percent-decoded with empty ones dropped, the query decoded
// (null when absent). System.Uri would lowercase the host and keep trailing slashes.
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            var rest = text;
            var hash = rest.IndexOf('#');
            if (hash >= 0)
                rest = rest.Substring(0, hash);
            var colon = rest.IndexOf(':');
            if (colon > 0 && rest.IndexOfAny(new[] { '/', '?' }, 0, colon) < 0)
                rest = rest.Substring(colon + 1);
            var question = rest.IndexOf('?');
            if (question >= 0)
            {
                Query = System.Uri.UnescapeDataString(rest.Substring(question + 1));
                rest = rest.Substring(0, question);
            }
            if (rest.StartsWith("//"))
            {
                var slash = rest.IndexOf('/', 2);
                EncodedAuthority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            PathSegments = rest.Split('/').Where(s => s.Length > 0).Select(System.Uri.UnescapeDataString).ToList();
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string EncodedAuthority { get; }

        public IList<string> PathSegments { get; }

        public string Query { get; }

        public override string ToString() => text;
    }
}
