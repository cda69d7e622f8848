/*
 * Routes the image-cropping activity's result into the shared CropperEvents instance. A success
 * passes the cropped file's path, and a cancel and the cropper's error code are each reported. Any
 * other request code or result code is ignored.
 */
using Android.App;
using Android.Content;
using System;
using System.IO;
using TheArtOfDev.Edmodo.Cropper;


namespace PrivaLix.DorroVo.Droid
{
    public class Droid
    {
        public static void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            if (requestCode == CropImage.CropImageActivityRequestCode)
            {
                var result = CropImage.GetActivityResult(intent);
                if (resultCode == Result.Ok)
                {
                    CropperEvents.Instance.SetSuccess(result.Uri.Path);
                }
                else if (resultCode == Result.Canceled)
                {
                    CropperEvents.Instance.SetCancel();
                }
                else if (resultCode == (Result)CropImage.CropImageActivityResultErrorCode)
                {
                    CropperEvents.Instance.SetFailure(new Exception("Something went wrong while cropping an image"));
                }
            }
        }
    }

}
