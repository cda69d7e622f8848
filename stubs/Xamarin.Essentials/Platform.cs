// Stand-in for Xamarin.Essentials' Platform (Android): the activity and context the phone hands
// over at start.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// The activity given to Init (the one on screen), or null before it.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// The app's context: the started activity, else the application's.
        /// </summary>
        public static Context AppContext
        {
            get
            {
                return (Context)CurrentActivity ?? Application.Context;
            }
        }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// The phone answers permission requests at once (Permissions.RequestAsync), so there is
        /// nothing pending to complete here.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
