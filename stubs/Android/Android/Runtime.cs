// Stand-in for Mono.Android's Android.Runtime: the resource id hook the Resource designers call.
using System;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        static bool updated;

        /// <summary>
        /// On a phone this copies the app's resource ids into the libraries' Resource classes. The
        /// stand-in keeps the ids as the designers write them, so there is nothing to copy: it only
        /// records that the update ran.
        /// </summary>
        public static void UpdateIdValues()
        {
            updated = true;
        }
    }

    /// <summary>Marks a bound int parameter as an enum (MainActivity's OnRequestPermissionsResult).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
