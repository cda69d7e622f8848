using System;
using System.IO;
using PrivaLix.debug;
using PrivaLix.interfaces;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Essentials;

namespace PrivaLix
{
    /// <summary>
    /// The phone's screenshot behind CrossScreenshot. The stand-in phone draws no pixels, so a
    /// screenshot is a blank (white) PNG of the captured size: the whole display, or the given
    /// rectangle of a view.
    /// </summary>
    public class ScreenshotImplementation : IScreenshot
    {
        public byte[] CaptureAsync()
        {
            DisplayInfo Display = DeviceDisplay.MainDisplayInfo;
            return Blank_Png((int)Display.Width, (int)Display.Height);
        }

        /// <summary>
        /// The rectangle is in device-independent units of the view; the picture has the display's
        /// pixel density.
        /// </summary>
        public byte[] CaptureFromViewAsync(Xamarin.Forms.VisualElement element, Xamarin.Forms.Rectangle rectangle)
        {
            double Density = DeviceDisplay.MainDisplayInfo.Density > 0 ? DeviceDisplay.MainDisplayInfo.Density : 1;
            return Blank_Png((int)Math.Round(rectangle.Width * Density), (int)Math.Round(rectangle.Height * Density));
        }

        private static byte[] Blank_Png(int Width, int Height)
        {
            CoreLog.debug("ScreenshotImplementation " + Width + "x" + Height);
            using (var Picture = new Image<Rgba32>(Math.Max(1, Width), Math.Max(1, Height), new Rgba32(255, 255, 255)))
            using (var Stream_Out = new MemoryStream())
            {
                Picture.SaveAsPng(Stream_Out);
                return Stream_Out.ToArray();
            }
        }
    }
}
