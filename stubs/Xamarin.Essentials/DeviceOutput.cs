// Stand-in helper for the device actions of Xamarin.Essentials (open a URL, compose a mail,
// share, dial): on the phone stand-in they show as lines on its screen output (the console).
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class DeviceOutput
    {
        /// <summary>
        /// Every device action performed so far, in order.
        /// </summary>
        public static List<string> Lines { get; } = new List<string>();

        /// <summary>
        /// Raised with the line of each device action.
        /// </summary>
        public static event Action<string> Performed;

        internal static void Show(string Line)
        {
            lock (Lines)
            {
                Lines.Add(Line);
            }
            Console.WriteLine(Line);
            Performed?.Invoke(Line);
        }
    }
}
