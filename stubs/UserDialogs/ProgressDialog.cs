// Stand-in for Acr.UserDialogs.IProgressDialog: a loading dialog showing until it is disposed.
using System;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
        string Title { get; }

        bool IsShowing { get; }
    }

    class ProgressDialog : IProgressDialog
    {
        public ProgressDialog(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public bool IsShowing { get; private set; } = true;

        /// <summary>
        /// Also clears UserDialogs.CurrentLoading if it still names this dialog.
        /// </summary>
        public void Dispose()
        {
            IsShowing = false;
            if (UserDialogs.CurrentLoading == this)
                UserDialogs.CurrentLoading = null;
        }
    }
}
