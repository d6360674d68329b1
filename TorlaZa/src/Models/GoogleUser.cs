/*
 * Holder for a Google account's name, email, picture Uri, ID token and id; properties left unset
 * stay null.
 */
using System;

namespace TorlaZa.Models
{
    public class GoogleUser
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public Uri Picture { get; set; }
        public string IdToken { get; set; }
        public string id { get; set; }
    }
}
