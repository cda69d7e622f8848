/*
 * Text link ad data. Last_DateTime starts at the UTC creation time, which Textview's age check
 * reads.
 */
using System;

namespace PrivaLix.ads
{
    class VM_Textlink
    {
        public string Hash { get; set; }
        public string Text { get; set; }
        public string Click_Url { get; set; }
        public DateTime Last_DateTime { get; set; } = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
    }
}
