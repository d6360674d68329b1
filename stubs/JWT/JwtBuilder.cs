// Stand-in for JWT's JwtBuilder: Decode gives the payload of a header.payload.signature token as
// its JSON text (base64url decoded); the signature is not verified, as the builder does unless
// MustVerifySignature is called.
using System;
using System.Text;

namespace JWT.Builder
{
    public sealed class JwtBuilder
    {
        public JwtBuilder WithSecret(params string[] secrets)
        {
            return this;
        }

        public string Decode(string token)
        {
            if (string.IsNullOrEmpty(token))
                throw new ArgumentException("The token is empty.", nameof(token));

            var parts = token.Split('.');
            if (parts.Length != 3)
                throw new FormatException("A token must consist of three parts delimited by dots.");

            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            switch (payload.Length % 4)
            {
                case 2: payload += "=="; break;
                case 3: payload += "="; break;
                case 1: throw new FormatException("The payload is not base64url.");
            }
            return Encoding.UTF8.GetString(Convert.FromBase64String(payload));
        }
    }
}
