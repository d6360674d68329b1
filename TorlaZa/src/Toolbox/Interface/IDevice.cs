/*
 * Platform contract for device and app details (identifier, versions, model, OS, language, IP,
 * screen size, font scale, root flag). It also covers device actions such as opening URLs, showing
 * toasts, resizing images, setting screen brightness and exiting. Push messages arrive through the
 * Notification event as FCMCloudMessage.
 */
using System;
using Xamarin.Forms;
using TorlaZa.Models;

namespace Toolbox.Interface
{
	public interface IDevice
	{
		string Identifier { get; }
		string VersionCode { get; }
		string VersionName { get; }
		string Version { get; }
        string Model { get; }
        string PackageName { get; }
        string AppName { get; }

		bool IsRoot { get; }

        string OSVersion { get; }
        string Language { get; }

        string Manufacturer { get; }

        string IP { get; }

        double Width { get; }
        double Height { get; }

        double FontScale { get; }

		bool OpenUrl(string url);

        void ToastMessage(string message, bool IsShowShortTime = false);

        void ToastMessage(TorlaZa.Models.ResponseBase result);

        event EventHandler<FCMCloudMessage> Notification;

        byte[] ResizeImage(byte[] imageData, float width, float height);

		void SetScreenBrightness(float value);

		float GetScreenBrightness();

        void Exit();
	}
}
