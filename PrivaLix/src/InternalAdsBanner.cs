/*
 * Forms view whose only setup is an accent-colored background.
 */
using PrivaLix.ads;
using Xamarin.Forms;

namespace PrivaLix
{
    public class InternalAdsBanner : View
    {
        public InternalAdsBanner()
        {
            this.BackgroundColor = Color.Accent;
        }
    }
}
