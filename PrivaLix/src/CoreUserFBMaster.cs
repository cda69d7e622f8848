/*
 * Holds Facebook sign-in state for binding: the requested permission names, a busy flag with its
 * computed inverse, the loaded profile and a logged-in flag.
 */
using System.Threading.Tasks;

using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.viewmodel;

using Newtonsoft.Json.Linq;
/*
** ########
** DESCRIPTION: Model for the Facebook user
** ########
*/
namespace PrivaLix
{
    public class CoreUserFBMaster
    {
        readonly string[] permisions = new[] { "email", "public_profile", "user_posts" };

        public bool IsBusy { get; set; }
        public bool IsNotBusy
        {
            // Computed from IsBusy on each read and has no setter.
            get { return !IsBusy; }
        }

        public FacebookProfile Profile { get; set; }
        public bool IsLoggedIn { get; set; }

        public async Task LoginAsync()
        {
        }

        public async Task LoadData()
        {
        }
    }
}
