/*
 * Plain key, value and icon strings with no change notification.
 */
using System;

namespace PrivaLix.viewmodel
{
    public class viewmodelKVI
    {
        public String Key { get; set; }
        public String Value { get; set; }
        public String Icon { get; set; }
    }
}
