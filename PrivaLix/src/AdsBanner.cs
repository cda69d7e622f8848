/*
 * A bare Xamarin.Forms view whose constructor only makes its background transparent.
 */
using Xamarin.Forms;

namespace PrivaLix
{
    public class AdsBanner : View
    {
        public AdsBanner()
        {
			BackgroundColor = Color.Transparent;
        }
    }
}
