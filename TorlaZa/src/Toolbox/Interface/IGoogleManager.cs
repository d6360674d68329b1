/*
 * Google login contract; Login reports its outcome through a callback taking a GoogleUser and a
 * string.
 */
using System;
using TorlaZa.Models;

namespace Toolbox.Interface
{
    public interface IGoogleManager
    {
        void Login(Action<GoogleUser, string> OnLoginComplete);

        void Logout();
    }
}
