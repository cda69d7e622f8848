using System;
using System.IO;
using System.Threading.Tasks;
using PrivaLix.debug;
using PrivaLix.DorroVo;
using PrivaLix.interfaces;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Processing;
using Xamarin.Essentials;

namespace PrivaLix
{
    /// <summary>
    /// The phone's picture service behind PictureService: crop to the settings' aspect ratio
    /// (the largest centred area) and fit or resize image data, with ImageSharp. A cropped picture
    /// is written beside the cache folder as crop_&lt;name&gt;; the image format is kept.
    /// </summary>
    public class PictureServiceImplementation : IPictureService
    {
        public Task<string> Crop(CropSettings settings, string imageFilePath)
        {
            // The crop's result comes back through CropperEvents, as the cropper activity's result
            // does on a phone (Droid.OnActivityResult); here ImageSharp does the cropper's work.
            Task<string> Crop_Result = CropperEvents.Instance.Wait_For_Result();
            Task.Run(() =>
            {
              try
              {
                using (Image Picture = Image.Load(imageFilePath, out IImageFormat Format))
                {
                    int Ratio_X = settings.AspectRatioX > 0 ? settings.AspectRatioX : Picture.Width;
                    int Ratio_Y = settings.AspectRatioY > 0 ? settings.AspectRatioY : Picture.Height;
                    int Width = Picture.Width;
                    int Height = (int)((long)Width * Ratio_Y / Ratio_X);
                    if (Height > Picture.Height)
                    {
                        Height = Picture.Height;
                        Width = (int)((long)Height * Ratio_X / Ratio_Y);
                    }
                    var Area = new Rectangle((Picture.Width - Width) / 2, (Picture.Height - Height) / 2, Width, Height);
                    Picture.Mutate(x => x.Crop(Area));

                    string Cropped_Path = Path.Combine(FileSystem.CacheDirectory, "crop_" + Path.GetFileName(imageFilePath));
                    using (FileStream Cropped_File = File.Create(Cropped_Path))
                    {
                        Picture.Save(Cropped_File, Format);
                    }
                    CoreLog.debug("PictureServiceImplementation Crop " + imageFilePath + " to " + Width + "x" + Height);
                    CropperEvents.Instance.SetSuccess(Cropped_Path);
                }
              }
              catch (Exception ex)
              {
                  CropperEvents.Instance.SetFailure(ex);
              }
            });
            return Crop_Result;
        }

        /// <summary>
        /// Shrinks the picture to fit max_width x max_height, keeping its proportions; a picture
        /// that already fits comes back unchanged.
        /// </summary>
        public byte[] Best_Fit(byte[] imageData, float max_width, float max_height)
        {
            using (Image Picture = Image.Load(imageData, out IImageFormat Format))
            {
                double Scale = Math.Min(max_width / Picture.Width, max_height / Picture.Height);
                if (Scale >= 1)
                {
                    return imageData;
                }
                Picture.Mutate(x => x.Resize(Math.Max(1, (int)Math.Round(Picture.Width * Scale)), Math.Max(1, (int)Math.Round(Picture.Height * Scale))));
                return Save(Picture, Format);
            }
        }

        public byte[] Resize(byte[] imageData, float width, float height)
        {
            using (Image Picture = Image.Load(imageData, out IImageFormat Format))
            {
                Picture.Mutate(x => x.Resize((int)width, (int)height));
                return Save(Picture, Format);
            }
        }

        private static byte[] Save(Image Picture, IImageFormat Format)
        {
            using (var Stream_Out = new MemoryStream())
            {
                Picture.Save(Stream_Out, Format);
                return Stream_Out.ToArray();
            }
        }
    }
}
