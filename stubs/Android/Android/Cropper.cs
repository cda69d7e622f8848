// Stand-in for the Edmodo image cropper (TheArtOfDev.Edmodo.Cropper, Xamarin.Android binding): the
// request/result codes and reading a crop result from the intent the cropper activity returns.
using Android.Content;

namespace TheArtOfDev.Edmodo.Cropper
{
    public static class CropImage
    {
        public const int CropImageActivityRequestCode = 203;
        public const int CropImageActivityResultErrorCode = 204;

        /// <summary>The intent extra in which the cropper activity returns the cropped image's Uri.</summary>
        public const string CropImageExtraResult = "CROP_IMAGE_EXTRA_RESULT";

        /// <summary>The result the cropper put into its result intent, or null when there is none.</summary>
        public static ActivityResult GetActivityResult(Intent data)
        {
            string uri = data?.GetStringExtra(CropImageExtraResult);
            if (uri == null)
                return null;
            return new ActivityResult(Android.Net.Uri.Parse(uri));
        }

        public sealed class ActivityResult : Java.Lang.Object
        {
            public ActivityResult(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public Android.Net.Uri Uri { get; }
        }
    }
}
