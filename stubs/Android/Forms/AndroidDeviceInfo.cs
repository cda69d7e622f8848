// Stand-in for the DeviceInfo that Xamarin.Forms' Android platform sets in Device.Info: the
// screen of the stand-in phone, 1080 x 1920 pixels at density 3 (360 x 640 dp), portrait.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize
        {
            get { return new Size(1080, 1920); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }
}
