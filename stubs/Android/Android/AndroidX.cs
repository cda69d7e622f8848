// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat): the activity base the head's
// SplashActivity and Xamarin.Forms' FormsAppCompatActivity derive from.
namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
