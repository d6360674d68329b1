using Android.App;
using Android.Provider;
using Toolbox.Interface;
using Xamarin.Forms;
using Xunit;

namespace TorlaZa.Tests
{
    [Collection("App")]
    public class AndroidDeviceTests
    {
        // The stand-in device: 1080 x 2340 px at density 2.75 with a 66 px status bar.
        [Fact]
        public void DeviceIsRegisteredAndMeasuresTheScreenAndFontScale()
        {
            using var app = new AppSession();
            var activity = (Activity)Xamarin.Forms.Forms.Context;
            var device = DependencyService.Get<IDevice>();

            Assert.IsType<Toolbox.Droid.Device>(device);
            Assert.Equal(1080 / 2.75, device.Width, 3);
            Assert.Equal((2340 - 66) / 2.75, device.Height, 3);
            Assert.Equal("1.0", device.Version);
            // Android keeps no font_scale until the user changes the font size.
            Assert.Equal(1.0, device.FontScale);
            try
            {
                Settings.System.PutFloat(activity.ContentResolver, Settings.System.FontScale, 1.3f);
                Assert.Equal(1.3, device.FontScale, 3);
            }
            finally
            {
                Settings.System.PutFloat(activity.ContentResolver, Settings.System.FontScale, 1f);
            }
        }
    }
}
