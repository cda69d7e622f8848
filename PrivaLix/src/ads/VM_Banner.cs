/*
 * Data holder for one banner ad: image, colours, text and button fields, optional WebView HTML and
 * a click URL. Last_DateTime starts at the UTC creation time, which a deserialized instance keeps
 * if its JSON lacks the field.
 */
using System;

namespace PrivaLix.ads
{
    class VM_Banner
    {
        public string Hash { get; set; }
        public string Type { get; set; }
        public string Image_Url { get; set; }
        public string Full_BackgroundColor { get; set; }
        public string Full_BorderColor { get; set; }
        //Turn recirect and webview
        public string Text { get; set; }
        public string TextColor { get; set; }
        public string ButtonColor { get; set; }
        public string Button_Text { get; set; }
        public string Button_TextColor { get; set; }
        public string WebView_Html { get; set; }
        public string Click_Url { get; set; }
        public DateTime Last_DateTime { get; set; } = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
    }
}
