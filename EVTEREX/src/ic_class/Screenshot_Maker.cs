/*
 * Declares two static methods, Do and Fake_Child_List, whose bodies hold no statements, so calling
 * either returns at once with no effect.
 */
using SQLite;
using Xamarin.Forms;
using PrivaLix.debug;
using PrivaLix;
using Newtonsoft.Json;
using PrivaLix.config;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Forms9Patch;
using EVTEREX.ic_viewmodel;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Serialization;

namespace EVTEREX.ic_class
{
    class Screenshot_Maker
    {
        public static async void Do()
        {
        }
        public static void Fake_Child_List() {
        }
    }
}
